namespace KST2016.Model
{
    /// <summary>
    /// One row of the KST table, or of its KST2010 backup; Blokada is set only when read from KST.
    /// </summary>
    public class KSTLiderESTItem
    {
        public string Symbkst { get; set; } = "";
        public string Nazwa { get; set; } = "";
        public decimal Stopa { get; set; }
        public string Blokada { get; set; }
        public string idkst { get; set; } = "";
    }
}
