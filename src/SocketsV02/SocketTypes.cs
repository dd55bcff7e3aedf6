namespace EvtaDor.SocketsV02
{
    // ------------
    public enum EnumDataMode
    {
        /// <summary>
        /// Chooses which receive delegate gets the incoming data.
        /// </summary>
        Binary,                                 // Receiving 1 byte  (first bit is Start bit, second 1 is End bit
        BinaryField,                            // For receiving Field of Bytes
        /// <summary>
        /// Char and String differ in delivering single characters versus whole lines.
        /// </summary>
        Char,                                   // Zasobnik
        String,                                 // Radky
        Object                                  // Uzivatelsky objekt (mozna pole, nebo nco podobneho)
    }
}
