/*
 * Declares an item state enum and an interface that hands out key/value pairs through ref
 * parameters, one per NextInfoItem call.
 */
namespace EvtaDor.Infos
{
    public enum EnumItemState
    {
        None,
        Valid,
        InValid,
        NoMore
    }

    public interface IInfoItems
    {
        string Header { get; set; }

        InfoItemsConst.EnumShowType ShowType { get; set; }

        EnumItemState NextInfoItem(ref string key, ref string value, bool first = false);
    }
}
