// Stand-in for the app's server: userStatus (login, resume, SSO and app version check; src/Services/UserStatusService.cs).
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// Fields: loginId, password, deviceToken, appVersion, mode, sw2Token, systemFlg, deviceType, deviceLanguage.
/// Modes as GlobalData.Mode numbers them: Login 0, Start 1, Active 2, SSO 3; Start without a login ID
/// is the app version check (UserStatusService.GetInfoType.CheckAppVersion).
/// </summary>
public static class UserStatus
{
    public const int Login = 0, Start = 1, Active = 2, SSO = 3;

    public static object Handle(Req r)
    {
        var store = r.Store;
        var mode = r.Int("mode");
        if (mode is null or < Login or > SSO)
            return Codes.Reply(Codes.ServerError);

        var appVersion = r.Get("appVersion");
        if (mode == Start && r.Get("loginId") == null)
            return Codes.Reply(IsAtLeast(appVersion, store.Settings.MinAppVersion) ? Codes.OK : Codes.AppVersionError);

        // Who: the password must match; without one, only an SSO login of a checked app link is let in.
        var user = store.FindUser(r.Get("loginId"));
        var password = r.Get("password");
        var known = user != null && (password != null
            ? password == user.Password
            : mode == SSO && store.SsoGranted.Contains(user.LoginId));
        if (!known)
            return Codes.Reply(Codes.WrongIdOrPassword);

        if (r.Get("deviceToken") is { Length: > 0 } deviceToken)
            user.DeviceToken = deviceToken;

        // Which accounts this login opens.
        var cyvobex = user.CyvobexUserId != null;
        var sw2 = user.Sw2UserId != null;
        var systemFlg = r.Int("systemFlg");
        // SSO_To_CyvoBex (2) and SSO_To_CyvoBex2 (3) choose CyvoBex (0) and Sw2 (1) for an app link
        if (systemFlg is 2 or 3)
            systemFlg -= 2;
        int status;
        if (!IsAtLeast(appVersion, store.Settings.MinAppVersion) || !IsAtLeast(appVersion, user.MinAppVersion))
            status = Codes.AppVersionError;
        else if (user.CyvobexAppDisabled)
            status = Codes.CyvobexAppDisabled;
        else if (user.AskSystem && systemFlg != 0 && systemFlg != 1)
            status = Codes.SelectSystem;
        else
        {
            if (user.AskSystem)
            {
                cyvobex = systemFlg == 0;
                sw2 = systemFlg == 1;
            }
            status = !cyvobex && user.Sw2AppDisabled ? Codes.Sw2AppDisabled : PasswordStatus(user);
        }

        var reply = Codes.Reply(status);
        reply["sw2StopFlg"] = user.Sw2AppDisabled ? "1" : "0";
        if (mode == Start || (status != Codes.OK && status != Codes.Expire3 && status != Codes.Expire7))
            return reply;

        // A login (or an SSO login) starts a new session; resume keeps the tokens unless the app sent another one.
        var newSession = mode == Login || mode == SSO;
        if (cyvobex && (newSession || user.CyvobexToken == null))
            user.CyvobexToken = NewToken();
        var sentSw2Token = r.Get("sw2Token");
        if (sw2 && (newSession || user.Sw2Token == null || (sentSw2Token != null && sentSw2Token != user.Sw2Token)))
            user.Sw2Token = NewToken();

        reply["kibanSelect"] = user.KibanSelect;
        reply["customerNamePriority"] = user.CustomerNamePriority;
        reply["pdfFlg"] = user.PdfFlg;
        reply["searchRangeDistance"] = user.SearchRangeDistance;
        reply["appLogFlg"] = user.AppLogFlg;
        reply["returnMachineFlg"] = user.ReturnMachineFlg;
        reply["surveyFlg"] = user.SurveyFlg;
        reply["constructionFlg"] = user.ConstructionFlg;
        reply["routeGuidanceLockSpeed"] = user.RouteGuidanceLockSpeed;
        reply["autoSearchFlg"] = user.AutoSearchFlg;
        reply["sw2ReportHistorySearchFlg"] = user.Sw2ReportHistorySearchFlg;
        reply["cyvobexUserNumber"] = cyvobex ? user.CyvobexUserNumber : "";
        reply["cyvobexUserId"] = cyvobex ? user.CyvobexUserId : "";
        reply["sw2UserNumber"] = sw2 ? user.Sw2UserNumber : "";
        reply["sw2UserId"] = sw2 ? user.Sw2UserId : "";
        reply["sw2UserAuthority"] = user.Sw2UserAuthority;
        reply["sw2AppLogFlg"] = user.Sw2AppLogFlg;
        reply["sw2ReportFlg"] = user.Sw2ReportFlg;
        reply["sw2SurveyStatisticsFlg"] = user.Sw2SurveyStatisticsFlg;
        if (cyvobex)
            reply["cyvobexToken"] = user.CyvobexToken;
        if (sw2)
            reply["sw2Token"] = user.Sw2Token;
        reply["machineIconList"] = Icons(store, "machine_", "iconType", "iconImage");
        reply["alertLevelIconList"] = Icons(store, "alert_", "alertLevel", "alertImage");
        return reply;
    }

    /// <summary>1101 when expired, 1001 within 3 days, 1501 within 7 days, else 1000.</summary>
    private static int PasswordStatus(User user)
    {
        if (user.PasswordExpires == null)
            return Codes.OK;
        var daysLeft = (user.PasswordExpires.Value.Date - DateTime.Today).Days;
        return daysLeft < 0 ? Codes.PasswordExpired
            : daysLeft <= 3 ? Codes.Expire3
            : daysLeft <= 7 ? Codes.Expire7
            : Codes.OK;
    }

    /// <summary>data/icons/{prefix}{key}.png, each as {keyName: key, imageName: base64 PNG}.</summary>
    private static JsonArray Icons(DataStore store, string prefix, string keyName, string imageName)
    {
        var list = new JsonArray();
        var dir = Path.Combine(store.DataDir, "icons");
        if (!Directory.Exists(dir))
            return list;
        foreach (var file in Directory.GetFiles(dir, prefix + "*.png").OrderBy(f => f, StringComparer.Ordinal))
        {
            list.Add(new JsonObject
            {
                [keyName] = Path.GetFileNameWithoutExtension(file).Substring(prefix.Length),
                [imageName] = Convert.ToBase64String(File.ReadAllBytes(file)),
            });
        }
        return list;
    }

    /// <summary>Compares dotted numbers part by part ("1.8" equals "1.8.0"); an unreadable version is too low.</summary>
    public static bool IsAtLeast(string version, string min)
    {
        if (string.IsNullOrEmpty(min))
            return true;
        var v = Parts(version);
        var m = Parts(min);
        if (v == null || m == null)
            return false;
        for (var i = 0; i < Math.Max(v.Length, m.Length); i++)
        {
            var a = i < v.Length ? v[i] : 0;
            var b = i < m.Length ? m[i] : 0;
            if (a != b)
                return a > b;
        }
        return true;
    }

    private static int[] Parts(string version)
    {
        if (string.IsNullOrWhiteSpace(version))
            return null;
        var parts = version.Trim().Split('.');
        var numbers = new int[parts.Length];
        for (var i = 0; i < parts.Length; i++)
            if (!int.TryParse(parts[i], out numbers[i]))
                return null;
        return numbers;
    }

    private static string NewToken() => Guid.NewGuid().ToString("N");
}
