using Zenvilix.Libs.Controllers;
using System.Xml.Serialization;
using Newtonsoft.Json;
using CyvoBex.Services.Classes;
using CyvoBex.Services;
using CyvoBex.DataAccess;

namespace CyvoBex.Pages
{
    //-------------------------------------------------------------------
    public partial class DetailConstructionHistoryPage : Zenvilix.Libs.Controllers.PageBase
    {
        //-------------------------------------------------------------------
    }
}
