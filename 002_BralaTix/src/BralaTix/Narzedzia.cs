/*
 * Static helpers used across the program: opening SQL Server connections and running commands on
 * them, building a connection string from a parameter file, reading named values from that file,
 * formatting text, showing error boxes, and a reversible character cipher. The parameter file is
 * an XML document on disk with VFPData/ckontrole records, each holding nazwa and wartosc.
 * DajSqlConnectionString reads APP.SQLCLIENT or APP.ODBC from it through DajWartoscKontroli, and
 * DajPolaczenieSql opens the resulting string. Failures surface in three ways: a logged error with
 * a null connection, a message box with a false result, or exceptions left to the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Linq;

namespace BralaTix
{
    public class Narzedzia
    {
        #region SQL
        /// <summary>
        /// Returns a connection that is already open; when Open fails, the exception goes to
        /// ErrorLog and the method returns null, so callers must test for null rather than catch.
        /// </summary>
        public static SqlConnection DajPolaczenieSql(string ConnectionString)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConnectionString;
            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                Logger.ErrorLog("Brak połączenia z serwerem baz danych", ex);
                conn = null;
            }
            return conn;
        }

        public static bool TrustedConnection(string SqlConnectionString)
        {
            // The check ignores case, but it matches only the exact text "Trusted_Connection=yes"
            // with no spaces around the equals sign.
            return SqlConnectionString.ToUpper().Contains("TRUSTED_CONNECTION=YES");
        }

        public static int SetAppRole(string setAppRoleCommand, SqlConnection conn)
        {
            // Runs the given text as a command on the already open connection; exceptions pass to
            // the caller, and a row count of 0 also shows a message box.
            SqlCommand cmd = new SqlCommand(setAppRoleCommand, conn);
            int res = cmd.ExecuteNonQuery();
            if (res == 0)
                MessageBox.Show("Nie ustawiono roli aplikacji");

            return res;
        }

        /// <summary>
        /// Each Replace is case-sensitive, so keys spelled differently stay unchanged; for example
        /// "Driver=SQL SERVER;Server=S;UID=u;" becomes "Server=S;User id=u;".
        /// </summary>
        public static string OdbcToSqlConnectionString(string OdbcConnectionString)
        {
            return OdbcConnectionString.Replace("Driver=SQL SERVER;", "").Replace("TRUSTED CONNECTION=", "Trusted_Connection=")
                .Replace("UID=", "User id=").Replace("PWD=", "Password=").Replace("NETWORK=DBMSSOCN;", "").Trim();
        }

        public static string DajSqlConnectionString(string parametryXml)
        {
            return DajSqlConnectionString(parametryXml, "");
        }

        /// <summary>
        /// parametryXml is a file path. An empty path returns the default unchanged; otherwise a
        /// non-empty APP.SQLCLIENT value wins, and APP.ODBC is converted only when APP.SQLCLIENT is
        /// empty. A missing file yields "" for both keys, so the result is then an empty string.
        /// </summary>
        public static string DajSqlConnectionString(string parametryXml, string DefaultSqlConnectionString)
        {
            string ConnectionString = "";
            if (parametryXml == "")
                ConnectionString = DefaultSqlConnectionString;
            else
            {
                string ODBC = DajWartoscKontroli("APP.ODBC", parametryXml);
                string SQLCLIENT = DajWartoscKontroli("APP.SQLCLIENT", parametryXml);
                if (SQLCLIENT.Equals(""))
                    ConnectionString = OdbcToSqlConnectionString(ODBC);
                else
                    ConnectionString = SQLCLIENT;
            }
            return ConnectionString;
        }

        /// <summary>
        /// Wykonanie nonQueryCommand, a w sytuacji wyjątkowej komunikat z treścią operacji
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="commandString"></param>
        /// <returns></returns>
        public static bool SqlWykonajNonQuery(SqlConnection conn, string commandString)
        {
            bool wp = false;
            // Any exception is caught here and reported only by an error box that shows the
            // command text; nothing is logged or rethrown, so the false return is the caller's
            // only signal.
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.ExecuteNonQuery();
                wp = true;
            }
            catch
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Błąd przy wykonywaniu operacji na bazie SQL");
                sb.AppendLine("Treść operacji : ");
                sb.AppendLine(commandString);
                Narzedzia.KomBlad("Operacje na danych", sb.ToString());
            }
            return wp;
        }

        public static int przykladKomendSql(SqlConnection conn)
        {
            //przykład 1
            SqlCommand cmd1 = new SqlCommand("SELECT count(*) from etapyprodukcji", conn);
            // COUNT(*) comes back boxed as Int32, which allows the direct cast.
            int iloscetapow = (int)cmd1.ExecuteScalar();
            //przykład2 - insert,update , delete lub inna która nie zwraca wierszy
            SqlCommand cmd = new SqlCommand("delete from  etapyprodukcji where symbetapu = 'XXX'", conn);
            // For a delete, ExecuteNonQuery gives the number of rows removed, and that count is
            // what the method returns.
            int result = cmd.ExecuteNonQuery();
            return result;
        }
        #endregion


        #region obsługa plików danych
        /// <summary>
        /// The wanted name is uppercased but compared with nazwa exactly, so only entries stored in
        /// uppercase can match. The first match wins, and a missing file or no match gives "". Each
        /// ckontrole record needs both nazwa and wartosc children, because a missing child makes
        /// the indexer return null.
        /// </summary>
        public static string  DajWartoscKontroli(string nazwakontroli, string plik)
        {
            //wynicie lukiem VFP XMLa
            string wartosc = "";
            nazwakontroli = nazwakontroli.ToUpper();
            if (!File.Exists(plik))
                return wartosc;
            XmlDocument vfpFile = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external DTDs or entities while it
            // loads the file.
            vfpFile.XmlResolver = null;
            vfpFile.Load(plik);
            XmlNodeList ckontrole = vfpFile.SelectNodes("/VFPData/ckontrole");
            foreach (XmlNode kontrola in ckontrole)
            {
                string nazwa = kontrola["nazwa"].InnerText;
                string wartosc2 = kontrola["wartosc"].InnerText;
                if (nazwa == nazwakontroli)
                {
                    wartosc = wartosc2;
                    break;
                }
            }
            return wartosc;

        }

        /// <summary>
        /// Same lookup, but the name is compared as passed, without uppercasing. Null instead of ""
        /// means the file or the entry is absent, which lets callers tell a missing entry from an
        /// empty value.
        /// </summary>
        public static string DajWartoscKontroli(string nazwakontroli, string plik, bool zwrocNullGdyNieUstalona)
        {
            //wynicie lukiem VFP XMLa
            string wartosc = null;
            if (!File.Exists(plik))
                return wartosc;
            XmlDocument vfpFile = new XmlDocument();
            vfpFile.XmlResolver = null;
            vfpFile.Load(plik);
            XmlNodeList ckontrole = vfpFile.SelectNodes("/VFPData/ckontrole");
            foreach (XmlNode kontrola in ckontrole)
            {
                string nazwa = kontrola["nazwa"].InnerText;
                string wartosc2 = kontrola["wartosc"].InnerText;
                if (nazwa == nazwakontroli)
                {
                    wartosc = wartosc2;
                    break;
                }
            }
            return wartosc;

        }

        #endregion

        public static string DajParametr(string NazwaParametru, SqlConnection conn)
        {
            // OBIEKT is uppercased in SQL but the argument is not, so callers must pass the name
            // in uppercase; a null name is sent as empty text.
            string SQLstring = "select WARTOSC	from dbo.SEJF where upper(OBIEKT) = @obiekt and upper( KLASA ) =  'PARAMETR' ";
            SqlCommand cmd = new SqlCommand(SQLstring, conn);
            cmd.Parameters.AddWithValue("@obiekt", NazwaParametru ?? "");
            // ExecuteScalar yields null when no row matches, and that null passes through as the
            // result.
            string wartosc = (string)cmd.ExecuteScalar();
            // When the second character is an apostrophe, the first two characters are dropped, so
            // "C'abc" becomes "abc".
            if (wartosc != null && wartosc.Length > 1 && wartosc.Substring(1, 1) == "'")
                wartosc = wartosc.Substring(2, wartosc.Length - 2);
            return wartosc;
        }

        public static string DajNazweFirmy(SqlConnection conn)
        {
            // Joins the two name columns of the first returned row of firma with one space; the
            // final Trim removes that space when nazwa2 is empty.
            string SQLstring = "SELECT rtrim(nazwa1) + space(1) + rtrim(nazwa2)  from firma";
            SqlCommand cmd = new SqlCommand(SQLstring, conn);
            string wartosc = (string)cmd.ExecuteScalar();
            return wartosc.Trim();
        }

        /// <summary>
        /// For example ("Polna ", "12", " 4") gives "Polna 12/4", while an empty or blank flat
        /// number gives "Polna 12" with no slash.
        /// </summary>
        public static string  SklejUliceDomLokal(string ulica, string nrdomu, string nrlokalu)
        {
            if (nrlokalu.Trim() != "")
                nrlokalu = "/" + nrlokalu.Trim();

            return ulica.Trim() + " " + nrdomu.Trim() + nrlokalu;
        }

        public static string ZostawTylkoCyfryWLancuchu(string lancuch)
        {
            // Keeps only the ASCII digits 0-9, so "12-34 a" gives "1234", and an empty input
            // returns "".
            string wynik = "";
            if (lancuch.Length > 0)
            {
                foreach (char c in lancuch.ToCharArray())
                {
                    if ((c >= '0') && (c <= '9') )
                        wynik = wynik + c;
                }
            }
            return wynik;
        }

        public static void KomBlad(string tytul, string txt)
        {
            MessageBox.Show(txt, tytul,  MessageBoxButtons.OK,MessageBoxIcon.Error);
        }

        public static void KomBlad(string txt)
        {
            Narzedzia.KomBlad("Błąd:", txt);
        }

        /// <summary>
        /// With szyfrowanie true, it picks a random key byte from 1 to 255 and pads the text with
        /// spaces to word_lngth; only the first word_lngth characters are used. The output is the
        /// key followed by word_lngth chained characters, each (source + previous output) mod 256.
        /// With false, it reads the first character as the key and undoes the chain, so the result
        /// omits the key and keeps any padding spaces.
        /// </summary>
        public static string Szyfruj(string pass_str, int word_lngth, bool szyfrowanie)
        {
            string src_str = "", key_str = "";

            byte key_byte;

            char src_char, rslt_char;

            if (szyfrowanie)

            {

                // Next(0, 10000) % 255 lies in 0..254, so adding 1 keeps the key between 1 and
                // 255.
                key_byte = (byte)(new Random().Next(0, 10000) % 255 + 1);

                src_str = pass_str.PadRight(word_lngth);

                rslt_char = Convert.ToChar(key_byte);

                key_str = key_str + rslt_char.ToString();

                for (int i = 1; i <= word_lngth; i++)

                {

                    src_char = src_str[i - 1];

                    // For example, key 10 and source 'A' (65) give 75, and that 75 becomes the key
                    // for the next character; a character above 255 makes Convert.ToByte throw.
                    rslt_char = Convert.ToChar((Convert.ToByte(src_char) + key_byte) % 256);

                    key_str = key_str + rslt_char.ToString();

                    key_byte = Convert.ToByte(rslt_char);

                }

            }

            else

            {

                // Decoding needs at least one character, because index 0 is read as the starting
                // key.
                word_lngth = pass_str.Length;

                rslt_char = pass_str[0];
                key_byte = Convert.ToByte(rslt_char);

                for (int i = 2; i <= word_lngth; i++)

                {

                    src_char = pass_str[i - 1];

                    // Adding 256 when the stored byte is below the key reverses the mod 256
                    // wraparound; for example, key 200 and stored 10 give back 66.
                    if (Convert.ToByte(src_char) < key_byte)

                    {

                        rslt_char = Convert.ToChar(256 + Convert.ToByte(src_char) - key_byte);

                        key_str = key_str + rslt_char.ToString();

                    }

                    else

                    {

                        rslt_char = Convert.ToChar(Convert.ToByte(src_char) - key_byte);

                        key_str = key_str + rslt_char.ToString();

                    }

                    // The next key is this stored character, which matches the encoder chaining on
                    // each output byte.
                    key_byte = Convert.ToByte(src_char);

                }

            }

            return key_str;

        }
    }
}
