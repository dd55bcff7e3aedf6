/*
 * A narrower storage interface than the FileStorage one: its action and parameter enums come from
 * HttpServeDirAndFileUtils, and storing text yields an int.
 */
using System.Threading.Tasks;

namespace EvtaDor.Server
{
    public interface IFileStorage
    {
        // ------------------------------------- speciální funkce 
        Task<string> ActionSpecial(HttpServeDirAndFileUtils.EnumServerAction action);

        // ------------------------------------- funkce pro tyty soubory
        Task<int> StoreFileAsText(string path, string name, string data, bool apend = false, HttpServeDirAndFileUtils.EnumOtherParams paramsOthers = HttpServeDirAndFileUtils.EnumOtherParams.None);
    }
}
