namespace EvtaDor.Graph
{
    public class UtilsSimpleGraph
    {
        // Je okno nastavení grafu (DlgShowSet) zobrazeno
        public static bool dlgShowSetVisible;
    }

    /// <summary>
    /// Položka tabulky nastavení grafu (DlgShowSet)
    /// </summary>
    public class UtilsSimpleGraphItem
    {
    }
}
