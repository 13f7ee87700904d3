/*
 * Checks the report side using the example report. It covers reading DataSet fields, filling typed
 * parameters from a parameters file and setting the data file path. It runs the report to a PDF
 * file, a preview, the designer, a printer and in quiet mode, and checks deleting the parameters
 * file with its data file. Modal windows are answered by Okna.Zamykaj, and every file lands in the
 * test's working folder.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraReports.Parameters;
using Example;
using Extensions;
using Xunit;

namespace BralaTix.Tests
{
    public class RaportTests : TestWFolderze
    {
        /// <summary>
        /// The PDF bytes are read as Latin-1, so each byte is one character and the text objects
        /// can be searched.
        /// </summary>
        private static string TekstPdf(string plik) => Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(plik));

        /// <summary>The example's report, filled from a parameters file as the example fills it.</summary>
        private RaportPrzykladowy Raport(out string plikParametrow)
        {
            // One record with two fields, which the document shows as FV/7/2026 | 99.90.
            File.WriteAllText(Path.Combine(Folder, "dane.xml"),
                "<VFPData><faktury><numer>FV/7/2026</numer><kwota>99.90</kwota></faktury></VFPData>");
            // The names are upper-case while the report's parameters are mixed case, so the match
            // ignores case. The title's spaces are trimmed on reading, and .T. gives true.
            plikParametrow = PlikParametrow("PLIKDANERAPORTUXML", Path.Combine(Folder, "dane.xml"),
                "TYTUL", " Zestawienie ", "ILOSCKOPII", "3", "KWOTA", "12.50", "POKAZSZCZEGOLY", ".T.");
            var raport = new RaportPrzykladowy();
            NarzedziaXtra.OdczytajParametry(raport.Parameters, plikParametrow);
            raport.ReadReportParametersFromFile(plikParametrow);
            return raport;
        }

        [Fact]
        public void DajPole_ZDataSet()
        {
            var ds = new DataSet();
            DataTable t = ds.Tables.Add("pozycje");
            t.Columns.Add("nazwa", typeof(string));
            t.Columns.Add("ilosc", typeof(int));
            t.Rows.Add(" Śruba  ", 7);
            // The null row checks the fallbacks: "" for a string, 0 for an int, and DBNull from
            // DajPole; strings also come back trimmed.
            t.Rows.Add(DBNull.Value, DBNull.Value);

            Assert.Equal("Śruba", NarzedziaXtra.DajPoleString(ds, "pozycje", "nazwa", 0));
            Assert.Equal(7, NarzedziaXtra.DajPoleInt(ds, "pozycje", "ilosc", 0));
            Assert.Equal("", NarzedziaXtra.DajPoleString(ds, "pozycje", "nazwa", 1));
            Assert.Equal(0, NarzedziaXtra.DajPoleInt(ds, "pozycje", "ilosc", 1));
            Assert.Equal(DBNull.Value, NarzedziaXtra.DajPole(ds, "pozycje", "ilosc", 1));
        }

        [Fact]
        public void OdczytajParametry_KazdyTypIBrakujacy()
        {
            var raport = Raport(out _);

            Assert.Equal("Zestawienie", raport.Parameters[0].Value);
            Assert.Equal(3, raport.Parameters[1].Value);
            Assert.Equal(12.50m, raport.Parameters[2].Value);
            Assert.Equal(true, raport.Parameters[3].Value);
            // Firma is not in the file, so it keeps its default.
            Assert.Equal("", raport.Parameters[4].Value);

            var parametry = new ParameterCollection();
            parametry.Add(new Parameter { Name = "Ilosc", Type = typeof(int), Value = 5 });
            parametry.Add(new Parameter { Name = "Data", Type = typeof(DateTime), Value = null });
            // ILOSC is empty, so the int parameter becomes 0. DateTime has no handling, so exactly
            // one window reports it and is answered OK.
            string[] okna = Okna.Zamykaj(() => NarzedziaXtra.OdczytajParametry(parametry, PlikParametrow("ILOSC", "", "DATA", "2026-12-13")), DialogResult.OK);
            Assert.Equal(0, parametry[0].Value);
            Assert.Contains("Typ do obsłużenia DATETIME DATA", Assert.Single(okna));
        }

        [Fact]
        public void ReadReportParametersFromFile_UstawiaPlikDanych()
        {
            var raport = Raport(out _);

            Assert.Equal(Path.Combine(Folder, "dane.xml"), raport.XmlDataPath);
        }

        [Fact]
        public void UruchomRaport_DoPdf_ZastepujeIstniejacyPlik()
        {
            var raport = Raport(out _);
            string pdf = Path.Combine(Folder, "wynik.PDF");
            File.WriteAllText(pdf, "stary");

            // PokazPDF is off, so the file is only written, replacing the old text.
            new RaportStarter { PokazPDF = false }.UruchomRaport(raport, "Zestawienie", pdf, false);

            string tekst = TekstPdf(pdf);
            Assert.StartsWith("%PDF-", tekst);
            // Each parameter and each record is one PDF text string in parentheses.
            Assert.Contains("(Tytul: Zestawienie)", tekst);
            Assert.Contains("(Kwota: 12.50)", tekst);
            Assert.Contains("(FV/7/2026 | 99.90)", tekst);
        }

        [Fact]
        public void UruchomRaport_OknoPodgladu()
        {
            var raport = Raport(out _);

            // An empty printer with no designer opens one preview window listing the parameters;
            // afterwards the report no longer requests parameters.
            string[] okna = Okna.Zamykaj(() => new RaportStarter().UruchomRaport(raport, "Zestawienie", "", false), DialogResult.Cancel);

            Assert.Contains("IloscKopii: 3", Assert.Single(okna));
            Assert.False(raport.RequestParameters);
        }

        [Fact]
        public void UruchomRaport_ProjektantPoOstrzezeniu()
        {
            var raport = Raport(out _);

            // With the designer asked for, a warning naming the .REPX file comes first. Yes goes
            // on to the designer window, while No stops after the warning.
            string[] okna = Okna.Zamykaj(() => new RaportStarter().UruchomRaport(raport, "Zestawienie", "", true), DialogResult.Yes, DialogResult.Cancel);
            Assert.Equal(2, okna.Length);
            Assert.Contains("raport Zestawienie.REPX", okna[0]);
            Assert.Contains("PokazSzczegoly (Boolean) = True", okna[1]);

            okna = Okna.Zamykaj(() => new RaportStarter().UruchomRaport(raport, "Zestawienie", "", true), DialogResult.No, DialogResult.Cancel);
            Assert.Single(okna);
        }

        [Fact]
        public void UruchomRaport_NaDrukarke()
        {
            var raport = Raport(out _);

            // A printer name prints to a text file of that name in the working folder.
            new RaportStarter().UruchomRaport(raport, "Zestawienie", "Biuro HP", false);
            Assert.Contains("FV/7/2026 | 99.90", File.ReadAllLines("Biuro HP.txt"));

            // A ? asks for the printer in a dialog; Magazyn typed into it sends the output to
            // Magazyn.txt.
            string[] okna = Okna.Zamykaj(() => new RaportStarter().UruchomRaport(raport, "Zestawienie", "?", false), "Magazyn", DialogResult.OK);
            Assert.Single(okna);
            Assert.Contains("Tytul: Zestawienie", File.ReadAllLines("Magazyn.txt"));
        }

        [Fact]
        public void TrybCichy_BezKomunikatowIOstrzezen()
        {
            var raport = Raport(out _);
            var starter = new RaportStarter { TrybCichy = true };

            // In quiet mode neither printing nor Info opens a window, and the report's print
            // warnings are turned off.
            string[] okna = Okna.Zamykaj(() =>
            {
                starter.UruchomRaport(raport, "Zestawienie", "Biuro", false);
                starter.Info("komunikat");
            });

            Assert.Empty(okna);
            Assert.False(raport.ShowPrintMarginsWarning);
            Assert.False(raport.ShowPrintStatusDialog);
            Assert.Contains("komunikat", Assert.Single(Okna.Zamykaj(() => new RaportStarter().Info("komunikat"), DialogResult.OK)));
        }

        [Fact]
        public void UsunPlikParametrow_UsuwaTezPlikDanych()
        {
            Raport(out string plikParametrow);

            // Deleting the parameters file also deletes the data file it names.
            new RaportStarter().UsunPlikParametrow(plikParametrow);

            Assert.False(File.Exists(plikParametrow));
            Assert.False(File.Exists(Path.Combine(Folder, "dane.xml")));
        }

        [Fact]
        public void Rozszerzenia_InListIPdf()
        {
            Assert.True("PDF".InList("XLS", "PDF"));
            Assert.False(3.InList(1, 2));
            // A null list throws instead of returning false.
            Assert.Throws<ArgumentNullException>(() => "A".InList(null));

            var raport = Raport(out _);
            raport.UruchomRaport2(raport, Path.Combine(Folder, "r2.PDF"));
            Assert.Contains("(IloscKopii: 3)", TekstPdf(Path.Combine(Folder, "r2.PDF")));

            // The desktop's PDF viewer cannot be started here; the file is written before.
            try { raport.DrukujDoPDF(Path.Combine(Folder, "r3.pdf")); } catch (System.ComponentModel.Win32Exception) { }
            Assert.Contains("(PokazSzczegoly: True)", TekstPdf(Path.Combine(Folder, "r3.pdf")));
        }
    }
}
