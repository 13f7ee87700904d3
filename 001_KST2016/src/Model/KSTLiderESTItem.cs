using KST2016.Model;

namespace KST2016.Model
{
    /// <summary>
    /// One row of the KST2010 table; Blokada is never set by the loader.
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
