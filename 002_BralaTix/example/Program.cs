/*
 * Runs one report from a parameters file. It reads the report name and the quiet and show-PDF
 * flags from the file, then fills the report's parameters and its data file path from the same
 * file. When a connection can be made, it adds the company name and currency from the database. It
 * then runs the report to a printer, a PDF file or a preview, and deletes the parameters file.
 * With no file argument it only prints usage and returns 1.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using BralaTix;

namespace Example
{
    /// <summary>
    /// Does what a report program does when the host starts it with a parameters file:
    /// Example.exe &lt;parameters.xml&gt; [printer name | file.PDF | ""] [designer]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Example.exe <parameters.xml> [printer name | file.PDF | \"\"] [designer]");
                return 1;
            }
            string parametryXml = Path.GetFullPath(args[0]);
            string drukarka = args.Length > 1 ? args[1] : "";
            // Only a third argument equal to DESIGNER, in any case, turns on the designer; a
            // missing second argument leaves the printer empty.
            bool designer = args.Length > 2 && args[2].ToUpper() == "DESIGNER";

            string nazwaRaportu = Narzedzia.DajWartoscKontroli("NazwaRaportu", parametryXml);
            RaportStarter starter = new RaportStarter();
            starter.TrybCichy = NarzedziaXtra.LancuchXML2Boolean(Narzedzia.DajWartoscKontroli("TrybCichy", parametryXml).ToUpper());
            starter.PokazPDF = NarzedziaXtra.LancuchXML2Boolean(Narzedzia.DajWartoscKontroli("PokazPDF", parametryXml).ToUpper());
            Logger.ProcessingLog(nazwaRaportu + " " + parametryXml, "START");

            RaportPrzykladowy raport = new RaportPrzykladowy();
            // Parameter values are read first, then ReadReportParametersFromFile reads the
            // report's own settings, such as its data file path, from the same file.
            NarzedziaXtra.OdczytajParametry(raport.Parameters, parametryXml);
            raport.ReadReportParametersFromFile(parametryXml);

            SqlConnection polaczenie;
            // When no connection comes back, Firma and Waluta keep their empty defaults and the
            // report still runs.
            if (starter.TworzPolaczenie("", parametryXml, out polaczenie))
            {
                using (polaczenie)
                {
                    UstawParametr(raport, "Firma", Narzedzia.DajNazweFirmy(polaczenie));
                    UstawParametr(raport, "Waluta", Narzedzia.DajParametr("WALUTA", polaczenie));
                }
            }

            starter.UruchomRaport(raport, nazwaRaportu, drukarka, designer);
            starter.UsunPlikParametrow(parametryXml);
            Logger.ProcessingLog(nazwaRaportu, "KONIEC");
            return 0;
        }

        /// <summary>
        /// Sets every parameter with that name; a name not in the list changes nothing.
        /// </summary>
        private static void UstawParametr(RaportPrzykladowy raport, string nazwa, object wartosc)
        {
            for (int i = 0; i < raport.Parameters.Count; i++)
                if (raport.Parameters[i].Name == nazwa)
                    raport.Parameters[i].Value = wartosc;
        }
    }
}
