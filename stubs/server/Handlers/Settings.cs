// Stand-in for the app's server: displayUpdate (the user's display settings; src/Services/DisplayUpdateService.cs)
// and appLogList (the app's operation and error logs; src/Services/AppLogListService.cs).
using System.Globalization;

namespace CyvoBex.Server.Handlers;

public static class Settings
{
    /// <summary>
    /// Fields: userId (login ID), unitSelect, kibanSelect, customerNamePriority, searchRangeDistance, autoSearchFlg.
    /// The sent settings are stored on the user, so the next userStatus answers them; one not sent stays.
    /// </summary>
    public static object DisplayUpdate(Req r)
    {
        var user = r.Store.FindUser(r.Get("userId"));
        if (user == null)
            return Codes.Reply(Codes.ServerError);
        if (r.Int("kibanSelect") is int kibanSelect)
            user.KibanSelect = kibanSelect;
        if (r.Int("customerNamePriority") is int customerNamePriority)
            user.CustomerNamePriority = customerNamePriority;
        if (double.TryParse(r.Get("searchRangeDistance"), NumberStyles.Float, CultureInfo.InvariantCulture, out var distance))
            user.SearchRangeDistance = distance;
        if (r.Int("autoSearchFlg") is int autoSearchFlg)
            user.AutoSearchFlg = autoSearchFlg;
        return Codes.Reply(Codes.OK);
    }

    /// <summary>Fields: appOperatingLog, appErrorLog, userId (login ID). The logs are kept as received.</summary>
    public static object AppLogList(Req r)
    {
        var user = r.Store.FindUser(r.Get("userId"));
        if (user == null)
            return Codes.Reply(Codes.ServerError);
        r.Store.AppLogs.Add(new AppLog
        {
            LoginId = user.LoginId,
            OperatingLog = r.Get("appOperatingLog"),
            ErrorLog = r.Get("appErrorLog"),
            Received = DateTime.Now,
        });
        return Codes.Reply(Codes.OK);
    }
}

/// <summary>One upload of appLogList.</summary>
public sealed class AppLog
{
    public string LoginId { get; set; }
    public string OperatingLog { get; set; }
    public string ErrorLog { get; set; }
    public DateTime Received { get; set; }
}
