// Stand-in for the app's server: googleMapApiLog (src/Services/GoogleMapApiLog.cs), the log of route searches and
// guidance starts.
namespace CyvoBex.Server.Handlers;

/// <summary>Fields: userId (a login ID), operatingStatus (0: route search, 1: guidance start). Keeps a row in DataStore.MapApiLog.</summary>
public static class GoogleMapApiLog
{
    public static object Handle(Req r)
    {
        var user = r.Store.FindUser(r.Get("userId"));
        var status = r.Int("operatingStatus");
        if (user == null || status is not (0 or 1))
            return Codes.Reply(Codes.ServerError);
        r.Store.MapApiLog.Add(new MapApiLogRow(user.LoginId, status.Value, DateTime.Now));
        return Codes.Reply(Codes.OK);
    }
}

/// <summary>One row of the map API log.</summary>
public sealed record MapApiLogRow(string UserId, int OperatingStatus, DateTime Time);
