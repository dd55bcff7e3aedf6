/*
 * Distinguishes text from binary data; Text is the default zero value.
 */
namespace EvtaDor.Server
{
    // ------------------------------
    public enum EnumDataType
    {
        Text,
        Binary
    }
}
