// Stand-in for the app's server: ssoParameterCheck, the check of an app link's code (src/Services/SSoCheckInputParamService.cs).
namespace CyvoBex.Server.Handlers;

/// <summary>
/// Fields: loginInfo (the link's code), apName (CYVOBEX or SW2). A code issued for a user (User.SsoCode) who has an
/// account in that app answers the user's loginId and lets userStatus log that user in without a password
/// (DataStore.SsoGranted); any other code gets 1201.
/// </summary>
public static class SsoParameterCheck
{
    public static object Handle(Req r)
    {
        var code = r.Get("loginInfo");
        var user = string.IsNullOrEmpty(code) ? null : r.Store.Users.FirstOrDefault(u => u.SsoCode == code);
        var app = r.Get("apName")?.ToUpperInvariant();
        var hasAccount = app == "CYVOBEX" ? user?.CyvobexUserId != null : app == "SW2" && user?.Sw2UserId != null;
        if (!hasAccount)
            return Codes.Reply(Codes.WrongIdOrPassword);

        r.Store.SsoGranted.Add(user.LoginId);
        var reply = Codes.Reply(Codes.OK);
        reply["loginId"] = user.LoginId;
        return reply;
    }
}
