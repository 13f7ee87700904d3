namespace KST2016.Model
{
    /// <summary>
    /// Holds an asset symbol and name, both defaulting to empty.
    /// </summary>
    public class Srodek
    {
        public string symbsrodka { get; set; } = "";
        public string nazwa { get; set; } = "";
    }
}
