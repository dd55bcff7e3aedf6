namespace EvtaDor.Collections
{
    /// <summary>
    /// Bit flags: each group owns one bit, so groups combine with OR.
    /// </summary>
    public enum EnumGroups : uint
    {
        None = 0x00,
        First = 0x01,               // Skupina I.
        Second = 0x02,              // Skupina II
        Third = 0x04,               // Skupina III
        Fourth = 0x08,              // Skupina IV.
        /// <summary>
        /// All is 0x0f, the four group bits 1|2|4|8 together.
        /// </summary>
        All = 0x0f,                 // Všechny skupiny
    }
}
