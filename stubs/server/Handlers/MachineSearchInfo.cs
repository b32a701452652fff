// Stand-in for the app's server: machineSearchInfo, the advanced search box's choices (src/Services/MachineSearchInfoService.cs).
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// Fields: userId, deviceLanguage, customerNamePriority, paverOnlyFlg. The models (of road machines
/// only with paverOnlyFlg 1), the parts that periodic service tracks, the customer names
/// (customer management names with customerNamePriority 1, else customer names), the display flags
/// and the organisation's code lists.
/// </summary>
public static class MachineSearchInfo
{
    public static object Handle(Req r)
    {
        var data = r.Store.Machines;
        var machines = data.Machines.Where(m => r.Get("paverOnlyFlg") != "1" || m.MachineType == 1);
        var byManagementName = r.Get("customerNamePriority") == "1";

        var reply = Codes.Reply(Codes.OK);
        reply["scmModelList"] = Strings(machines.Select(m => m.ScmModel).Distinct().OrderBy(s => s, StringComparer.Ordinal));
        reply["maintainecePartItemList"] = Strings(data.Machines.SelectMany(m => m.Parts).OrderBy(p => p.No).Select(p => p.Name).Distinct());
        reply["customerNameList"] = Strings(data.Machines.Select(m => byManagementName ? m.CustomerManagementName : m.CustomerName)
            .Where(n => !string.IsNullOrEmpty(n)).Distinct().OrderBy(s => s, StringComparer.Ordinal));
        reply["dealerNameFlg"] = data.DealerNameFlg;
        reply["customerNameFlg"] = data.CustomerNameFlg;
        reply["customerInfoFlg"] = data.CustomerInfoFlg;
        reply["toukatsubuList"] = CodeList(data.Toukatsubu, "toukatsubu");
        reply["kyotenList"] = CodeList(data.Kyoten, "kyoten");
        reply["dealerList"] = CodeList(data.Dealers, "dealer");
        reply["serviceKoujyouList"] = CodeList(data.ServiceKoujyou, "serviceKoujyou");
        return reply;
    }

    private static JsonArray Strings(IEnumerable<string> items) => new(items.Select(s => (JsonNode)s).ToArray());

    /// <summary>[{xCd, xName}] for prefix x.</summary>
    private static JsonArray CodeList(List<CodeName> list, string prefix) =>
        new(list.Select(c => (JsonNode)new JsonObject { [prefix + "Cd"] = c.Cd, [prefix + "Name"] = c.Name }).ToArray());
}
