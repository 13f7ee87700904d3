using DevExpress.XtraReports.UI;
using System.Windows.Forms;


namespace BralaTix
{
    public class XtraReportFenvibex : XtraReport
    {
        /// <summary>
        /// Public version string of the report class.
        /// </summary>
        public string ReportVersionNo = "1.0.21";

        /// <summary>
        /// Metoda odczytuje z pliku parametryXML ścieżkę pliku danych raportu i ustawia ją jako źródło danych XML raportu.
        /// </summary>
        public void ReadReportParametersFromFile(string parametryXml)
        {
            var plikXML = Narzedzia.DajWartoscKontroli("PlikDaneRaportuXML", parametryXml);
            this.XmlDataPath = plikXML;
        }
    }
}
