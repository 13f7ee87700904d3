/*
 * Moves values between report data and plain .NET types: it reads single cells from a DataSet or a
 * DevExpress SqlDataSource result, fills report parameters from the XML parameter file, and
 * converts text flags and numbers. OdczytajParametry is the main path: for each report parameter
 * it looks up a same-named entry through Narzedzia.DajWartoscKontroli and converts that text
 * according to the parameter's declared type.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Data.SqlClient;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;

namespace BralaTix
{
    public enum TypZrodlaDanychRaportu
    { 
        Xml,
        DataSet,
        SqlDataSource
    }

    public class NarzedziaXtra
    {
        public static string DajPoleString(System.Data.DataSet zrodloDanych, string nazwaTabeli, string nazwaKolumny,int nrWiersza) {
            string wynik = "";
            object wart = DajPole(zrodloDanych, nazwaTabeli, nazwaKolumny, nrWiersza);
            // Null and DBNull give an empty string; any cell that is not a string makes the cast
            // throw.
            if (wart != null && wart != DBNull.Value)
                wynik = (string)wart;

            return wynik.Trim();
        }

        public static int DajPoleInt(System.Data.DataSet zrodloDanych, string nazwaTabeli, string nazwaKolumny, int nrWiersza)
        {
            int wynik = 0;
            object wart = DajPole(zrodloDanych, nazwaTabeli, nazwaKolumny, nrWiersza);
            if (wart != null && wart != DBNull.Value)
                wynik = (int)wart;

            return wynik;
        }

        public static object DajPole(System.Data.DataSet zrodloDanych, string nazwaTabeli, string nazwaKolumny, int nrWiersza)
        {
            // Table and column are found by name and the row by zero-based index; a wrong name or
            // index throws rather than returning null.
            return zrodloDanych.Tables[nazwaTabeli].Rows[nrWiersza][nazwaKolumny];
        }
	
        public static object PoleTabeli(DevExpress.DataAccess.Sql.SqlDataSource sds, string nazwaTabeli, string nazwaKolumny, int nrWiersza)
        {
            // Reads from the result of a data source that has already been filled: table and
            // column by name, row by index.
            return sds.Result[nazwaTabeli][nrWiersza][nazwaKolumny];
        }

        public static void OdczytajParametry(ParameterCollection parametry, string daneXml)
        {
            int ileParametrow = parametry.Count;
            string Typ = "";
            string Nazwa = "";
            string Wartosc = "";
            decimal dVal = 0;
            int iVal =0;
            for (int i = 0; i <= ileParametrow - 1; i++)
            {
                Typ = parametry[i].Type.Name.ToUpper();
                Nazwa = parametry[i].Name.ToUpper();
                // Names are uppercased and the null-returning lookup is used, so a parameter with
                // no entry in the file keeps its current value.
                Wartosc = Narzedzia.DajWartoscKontroli(Nazwa, daneXml, true);
                if (Wartosc != null)
                {
                    switch (Typ)
                    {
                        case "STRING":
                            parametry[i].Value = Wartosc.Trim();
                            break;
                        // Empty text counts as 0; parsing uses the current culture's number
                        // format, and non-numeric text throws FormatException.
                        case "INT32":
                            if (Wartosc == "") Wartosc = "0";
                            iVal = Int32.Parse(Wartosc);
                            parametry[i].Value = iVal;
                            break;
                        case "DECIMAL":
                            if (Wartosc == "") Wartosc = "0";
                            dVal = decimal.Parse(Wartosc);
                            parametry[i].Value = dVal;
                            break;
                        case "BOOLEAN":
                            parametry[i].Value = LancuchXML2Boolean(Wartosc.ToUpper());
                            break;
                        // DateTime and unknown types are only reported in a message box, and their
                        // parameter values stay unchanged.
                        case "DATETIME":
                            MessageBox.Show("Typ do obsłużenia " + Typ + " " + Nazwa);
                            break;
                        default:
                            MessageBox.Show("Nieznany typ " + Typ + " " + Nazwa);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Matches the XML flags exactly: ".T." or "1" gives true, while ".F.", "0" and any other
        /// text, lowercase included, give false; OdczytajParametry uppercases the text first.
        /// </summary>
        public static bool LancuchXML2Boolean(string lancuchXML)
        {
            bool boolval = false;
            if (lancuchXML == ".F." || lancuchXML == "0")
            {
                boolval = false;
            }
            if (lancuchXML == ".T." || lancuchXML == "1")
            {
                boolval = true;
            }
            return boolval;
        }

        /// <summary>
        /// Strips trailing zeros after the current culture's decimal separator, and the separator
        /// too when nothing is left after it. Text without the separator, or not ending in 0, comes
        /// back unchanged, and empty text gives "".
        /// </summary>
        public static string liczbaObciecieKoncowychZer(string liczbaLancuch)
        {
            string wynik = "";
            string separator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (liczbaLancuch.Length > 0)
            {
                if (liczbaLancuch.IndexOf(separator) >= 0 && liczbaLancuch.Substring(liczbaLancuch.Length - 1, 1) == "0")
                {
                    //szukamy końca lancucha
                    for (int i = liczbaLancuch.Length - 1; i >= liczbaLancuch.IndexOf(separator); i--)
                    {
                        //szukamy pierwszego zera
                        if (liczbaLancuch.Substring(i, 1) == "0" || liczbaLancuch.Substring(i, 1) == separator)
                        {
                            // Each zero or separator scanned from the right shortens the result to
                            // end just before it; with separator ",", "12,500" becomes "12,50"
                            // then "12,5", and "12,00" ends as "12".
                            wynik = liczbaLancuch.Substring(0, i);
                        }
                        else
                        {
                            // Setting i to -1 ends the loop at the first other digit, keeping the
                            // last shortened value.
                            i = -1;
                        }
                    }
                }
                else
                {
                    wynik = liczbaLancuch;
                }
            }
            return wynik;
        }

    }
}
