// Stand-in for the app's server: machineFavoriteList and machineFavoriteRegister
// (src/Services/MachineFavoriteListService.cs, MachineFavoriteRegisterService.cs).
using System.Globalization;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>Each user's favourite machines, kept in memory (MachineData.Favorites) by the userId the app sends.</summary>
public static class MachineFavorites
{
    /// <summary>
    /// machineFavoriteList. Fields: userId, sortFlg (0 ascending, 1 descending by the machine number the user's
    /// display setting shows), startRecord (1-based). Reply: machineFavoriteCount and one page of machineList.
    /// </summary>
    public static object List(Req r)
    {
        var data = r.Store.Machines;
        var favorites = data.Machines.Where(m => data.IsFavorite(r.Get("userId"), m.SerialNumber));
        var kibanSelect = r.Store.FindUser(r.Get("userId"))?.KibanSelect ?? 0;
        favorites = r.Int("sortFlg") == 1
            ? favorites.OrderByDescending(m => m.Kiban(kibanSelect), StringComparer.Ordinal)
            : favorites.OrderBy(m => m.Kiban(kibanSelect), StringComparer.Ordinal);
        var all = favorites.ToList();

        var reply = Codes.Reply(Codes.OK);
        reply["machineFavoriteCount"] = all.Count;
        reply["machineList"] = new JsonArray(MachineSearch.Page(all, r.Int("startRecord")).Select(m => (JsonNode)new JsonObject
        {
            ["serialNumber"] = m.SerialNumber,
            ["manufacturerSerialNumber"] = m.ManufacturerSerialNumber,
            ["customerManagementNo"] = m.CustomerManagementNo,
            ["customerName"] = m.CustomerManagementName,
        }).ToArray());
        return reply;
    }

    /// <summary>
    /// machineFavoriteRegister. Fields: userId, addSerialNumber and removeSerialNumber (comma lists),
    /// deviceLanguage. Serial numbers of unknown machines are passed over; one that is not a number
    /// answers 1002 and changes nothing. Reply: the user's badge count after the change.
    /// </summary>
    public static object Register(Req r)
    {
        var data = r.Store.Machines;
        var add = Serials(r.Get("addSerialNumber"));
        var remove = Serials(r.Get("removeSerialNumber"));
        if (add == null || remove == null)
            return Codes.Reply(Codes.ServerError);

        var userId = r.Get("userId");
        var list = data.FavoritesOf(userId);
        list.RemoveAll(remove.Contains);
        foreach (var serial in add.Where(s => data.Find(s) != null && !list.Contains(s)))
            list.Add(serial);

        var reply = Codes.Reply(Codes.OK);
        reply["totalBadgeCount"] = data.DtcBadgeCount(userId);
        return reply;
    }

    /// <summary>The comma list's numbers (none when not sent), or null when one is not a number.</summary>
    internal static List<double> Serials(string csv)
    {
        var serials = new List<double>();
        foreach (var part in (csv ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (!double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out var serial))
                return null;
            serials.Add(serial);
        }
        return serials;
    }
}
