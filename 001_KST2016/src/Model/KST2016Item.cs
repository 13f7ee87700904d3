/*
 * Models one row of the 2016 classification next to its earlier symbol, name and rate, plus fields
 * describing the change between them. Only TypZmiany raises PropertyChanged, so a bound view
 * refreshes that value alone when it is set in code.
 */
using System.ComponentModel;

namespace KST2016.Model
{
    public class KST2016Item : INotifyPropertyChanged
    {
        /// <summary>
        /// The string properties start as empty strings rather than null, so they can be trimmed or
        /// compared without null checks.
        /// </summary>
        public string Symbkst2016 { get; set; } = ""; //symbol
        public string Nazwa2016 { get; set; } = ""; //nazwa
        public string Symbkst { get; set; } = "";
        public string Nazwa { get; set; } = "";
        public string PowiazanieKST2010 { get; set; } = "";
        public string ZmianaZnaczenia { get; set; } = "";
        public string ZmianaSrodkiAutomat { get; set; } = "";
        public decimal Stopa2016 { get; set; }
        public decimal Stopa { get; set; }
        private string typZmiany;
        public string TypZmiany { 
            get{
                return typZmiany;
            }
            set {
                typZmiany = value;
                // Raised on every assignment, even when the new value equals the old one.
                OnPropertyChanged("TypZmiany");
            }
        }

        /// <summary>
        /// Unlike the strings above, Blokada defaults to null.
        /// </summary>
        public string Blokada { get; set; }
         
        /// <summary>
        /// Własność dziedziczona po interfejsie INotifyPropertyChanged 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
