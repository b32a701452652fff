/*
 * Carries a login ID and a user ID as two settable strings.
 */
namespace CyvoBex.Models
{
    public class ChangePassInputModel
    {
        public string loginId { get; set; }
        public string mstUserId { get; set; }
    }
}
