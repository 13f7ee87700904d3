using BralaTix;
using DevExpress.XtraReports.Parameters;
using Extensions;

namespace Example
{
    /// <summary>
    /// The example's report: its parameters are filled from the parameters file, its records come
    /// from the data file that the parameters file names.
    /// </summary>
    public class RaportPrzykladowy : XtraReportFenvibex, IRunReport
    {
        public RaportPrzykladowy()
        {
            Parameters.Add(new Parameter { Name = "Tytul", Type = typeof(string), Value = "" });
            Parameters.Add(new Parameter { Name = "IloscKopii", Type = typeof(int), Value = 1 });
            Parameters.Add(new Parameter { Name = "Kwota", Type = typeof(decimal), Value = 0m });
            Parameters.Add(new Parameter { Name = "PokazSzczegoly", Type = typeof(bool), Value = false });
            Parameters.Add(new Parameter { Name = "Firma", Type = typeof(string), Value = "" });
            Parameters.Add(new Parameter { Name = "Waluta", Type = typeof(string), Value = "" });
        }
    }
}
