/*
 * Drives the output stage of a report run: connecting to SQL Server from the XML parameter file,
 * sending an XtraReport to a preview window, a printer or a PDF file, and deleting the parameter
 * and data files afterwards. The two public fields are settings shared by the methods: TrybCichy
 * suppresses Info message boxes and the DevExpress print dialogs, and PokazPDF decides whether an
 * exported PDF is opened. TworzPolaczenie, UruchomRaport and UsunPlikParametrow are independent
 * calls, and none relies on state left by another.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Linq;
using DevExpress.XtraReports.UI;

namespace BralaTix
{
    public class RaportStarter
    {
        public bool TrybCichy = false;
        public bool PokazPDF = true;
        public void Info(string komunikat)
        {
            if (!TrybCichy)
                MessageBox.Show(komunikat);
        }
        /// <summary>
        /// nazwaDrukarki selects the output. Any text containing ".pdf" in any case is a PDF path,
        /// so "C:\out\r.pdf" exports a PDF; an empty string opens a preview, "?" shows the print
        /// dialog, and any other text is a printer name. In designer mode nothing is printed, and
        /// nazwaRaportu only labels the dialog title.
        /// </summary>
        public void UruchomRaport(XtraReport raport, string nazwaRaportu, string nazwaDrukarki, bool uruchomDesigner)
        {
            string rozszerzenieRaportu = ".REPX";
            string nazwaPlikuRaportu = nazwaRaportu + rozszerzenieRaportu;

            if (uruchomDesigner)
            {
                string tytul = "Projektant raportów: raport " + nazwaPlikuRaportu + " (wersja BETA)";
                string tresc = "Prosimy mieć na uwadze, że producent zastrzega sobie prawo do zmian w programie Fenvibex bez informowania kogokolwiek o ich zakresie i rodzaju."
                + " Na skutek takich zmian, raport dostosowany może przestać działać lub działać niepoprawnie. W takiej sytuacji będzie należało ponownie go utworzyć "
                + "lub usnąć raport dostosowany i korzystać ze standardowego raportu";
                string dodatkoweInformacje = "Dodatkowa ważna informacja:";
                string informacje = "Raporty dostosowane nie są objęte bezpłatną pomocą udzielaną w ramach subskrypcji. Jest to dodatkowa funkcjonalność "
                + "przygotowywana przez zewnętrzne podmioty którą program może wywołać. W związku z podmiot dostarczający raport dostosowany przejmuje na siebie "
                + "wszystkie obowiązki związane z utrzymaniem poprawnego działania tego raportu.";
                string zgoda = "Zgadzam się i chcę przejść do projektanta raportów";
                string newparagraph = System.Environment.NewLine;
                // The designer opens only when the user answers Yes to this warning; No ends the
                // method with nothing produced.
                if (MessageBox.Show(tresc + newparagraph + newparagraph + dodatkoweInformacje + newparagraph + informacje + newparagraph + newparagraph + zgoda, tytul,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    raport.ShowDesignerDialog();
            }
            else
            {
                string spec = "";
                if (nazwaDrukarki.ToUpper().Contains(".PDF"))
                    spec = "PDF";
                else
                    spec = (nazwaDrukarki == "" ? "OKNO" : "DRUK");

                if (TrybCichy)
                {
                    raport.ShowPrintMarginsWarning  = false;
                    raport.ShowPrintStatusDialog = false;
                }
                // Parameter prompts are switched off, so the report runs with the values already
                // set on its parameters.
                raport.RequestParameters = false;
                switch (spec)
                {
                    case "OKNO" :
                        using (ReportPrintTool printTool = new ReportPrintTool(raport))
                        {
                            printTool.AutoShowParametersPanel = false;
                            raport.CreateDocument();
                            printTool.ShowPreviewDialog();
                        }
                        break;
                    case "DRUK":
                        using (ReportPrintTool printTool = new ReportPrintTool(raport))
                        {
                            raport.CreateDocument();
                            if (nazwaDrukarki == "?")
                                printTool.PrintDialog();
                            else
                                printTool.Print(nazwaDrukarki);
                        }
                        break;
                    case "PDF":
                        string plikZbiorczyPDF = nazwaDrukarki;
                        // An existing file is deleted first and then checked again, so a file
                        // found after the export can only be the one just written; if the delete
                        // fails, nothing is exported.
                        if (File.Exists(plikZbiorczyPDF))
                            File.Delete(plikZbiorczyPDF);
                        if (File.Exists(plikZbiorczyPDF))
                        {
                            Info("Wystąpił problem z usunięciem pliku " + plikZbiorczyPDF);
                            break;
                        }
                        raport.ExportToPdf(plikZbiorczyPDF);
                        if (File.Exists(plikZbiorczyPDF))
                        {
                            if (PokazPDF)
                            {
                                // Starts a process for the PDF path; the using block disposes only
                                // the Process object, not the program that was started.
                                using (var process = new System.Diagnostics.Process())
                                {
                                    process.StartInfo.FileName = plikZbiorczyPDF;
                                    process.Start();
                                }
                            }
                        }
                        else
                        {
                            Info("Wystąpił problem z utworzeniem pliku " + plikZbiorczyPDF);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// An empty connection string makes the method take everything from the XML file.
        /// APP.SETAPPROLE is stripped of the "{", "Encrypt N" and "},'odbc'" pieces, leaving the
        /// command run after connecting, and the connection string itself comes from APP.SQLCLIENT
        /// or APP.ODBC. A passed string skips the app role. The method returns true with an open
        /// connection, or false with polaczenieSQL null after an Info notice.
        /// </summary>
        public bool TworzPolaczenie(string SqlConnectionString, string parametryXML, out SqlConnection polaczenieSQL)
        {
            bool wynik = false;
            string SetAppRole = "";
            if (SqlConnectionString == "")
            {
                SetAppRole = Narzedzia.DajWartoscKontroli("APP.SETAPPROLE", parametryXML);
                SetAppRole = SetAppRole.Replace("{", "");
                SetAppRole = SetAppRole.Replace("Encrypt N", "");
                SetAppRole = SetAppRole.Replace("},'odbc'", "");
                SqlConnectionString = Narzedzia.DajSqlConnectionString(parametryXML);
            }
            polaczenieSQL = Narzedzia.DajPolaczenieSql(SqlConnectionString);
            
            if (polaczenieSQL != null)
            {
                wynik = true;
                // The app role is set only on the newly opened connection and only when the file
                // supplied one; its errors reach the caller.
                if (SetAppRole != "")
                    Narzedzia.SetAppRole(SetAppRole, polaczenieSQL);
            }
            else
                Info("Wystąpił problem z połaczeniem się z SQL serverem " );

            return wynik;
        }
        /// <summary>
        /// Unlike Narzedzia.DajSqlConnectionString, this reads only APP.ODBC and ignores
        /// APP.SQLCLIENT; a missing file gives "".
        /// </summary>
        public string DajSqlConnectionString(string daneXml)
        {
            string ConnectionString = Narzedzia.DajWartoscKontroli("APP.ODBC", daneXml);
            return Narzedzia.OdbcToSqlConnectionString(ConnectionString);
        }
        public void UsunPlikParametrow(string plikParametryXml)
        {
            try
            {
                if (File.Exists(plikParametryXml))
                {
                    // The data file path is read first because it is stored inside the parameter
                    // file that is deleted next.
                    string plikDaneRaportu = Narzedzia.DajWartoscKontroli("PlikDaneRaportuXML", plikParametryXml);
                    //usunąć plik parametrów
                    File.Delete(plikParametryXml);
                    //usunąć plik danych
                    if (File.Exists(plikDaneRaportu)) File.Delete(plikDaneRaportu);
                }
            }
            catch (Exception)
            {
                // Any failure is reduced to this one notice, and the data file may remain if the
                // parameter file was already removed.
                Info("Wystąpił problem z usunięciem pliku parametrów");
            }
        }
    }
}
