using CyvoBex.Entities;
using CyvoBex.Websocket;
using Zenvilix.Libs.Controllers;
using System.Net.Http;

namespace CyvoBex.Pages
{
    public partial class TopPage : PageBase
    {
    }
}
