/*
 * Nests an enum of operating system kinds; None is its default zero value.
 */
namespace EvtaDor.Constants
{
    public class ConstantsSystem
    {
        public enum EnumTypeOS
        {
            None,
            Windows,
            Android,
            iOS
        }

    }
}
