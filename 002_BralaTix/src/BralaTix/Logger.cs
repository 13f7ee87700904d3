/*
 * Appends diagnostic text to five separate text files, one per kind of event. Each file is named
 * by a relative path, so it lands in the process's current working directory. Every writer builds
 * its whole entry as one string and passes it to File.AppendAllText inside a try block whose empty
 * catch drops any write error, so logging never throws to the caller. ErrorLog, ProgramLog and
 * ProcessingLog stamp entries with the name-version strings from the two helper methods, and every
 * writer except SQLLog adds the local time.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Data.SqlClient;

namespace BralaTix
{
    public static class Logger
    {
        #region Logi zdarzeń.
        /// <summary>
        /// Writes the message as it is, with a trailing newline and no timestamp, so an entry
        /// carries only what the caller passes.
        /// </summary>
        public static void SQLLog(string message)
        {
            string nazwaPliku = "SQLLog.txt";
            string Linia = message + Environment.NewLine;
            try
            {
                System.IO.File.AppendAllText(nazwaPliku, Linia);
            }
            catch
            {
            }
        }

        public static string NazwaWersjaProgramu()
        {
            // Keeps the process's friendly name up to its first dot and appends the product
            // version, so "BralaTix.exe" becomes "BralaTix" followed by that version; a name
            // without any dot makes IndexOf return -1 and Substring throw.
            string Naz = AppDomain.CurrentDomain.FriendlyName;
            Naz = Naz.Substring(0, Naz.IndexOf('.'));
            Naz = Naz + " " + Application.ProductVersion;
            return Naz;
        }

        public static string NazwaWersjaDll()
        {
            // Names the assembly that contains Logger, not the calling executable, together with
            // its four-part assembly version.
            return Assembly.GetExecutingAssembly().GetName().Name + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Expects an exception that has been thrown, because frame 0 of its trace supplies the
        /// source file, method, line and column; the file and position are filled only when debug
        /// symbols are available, otherwise the file part prints empty and line and column are 0.
        /// </summary>
        public static string  ErrorLog(string mainMessage, Exception ex)
        {
            //jeden ogólny plik, na dane o błędach, z miejsca ich wystąpienia 
            //i nazwy programu
            string nazwaPliku = "ErrorLog.txt";
            string Linia = ex.Message + Environment.NewLine + Environment.NewLine + ex.StackTrace;
            StackTrace st = new StackTrace(ex, true);
            StackFrame frame = st.GetFrame(0);
            string plikWKodzie = frame.GetFileName();
            plikWKodzie = Path.GetFileName(plikWKodzie);
            string metoda = frame.GetMethod().Name;
            int linia = frame.GetFileLineNumber();
            int kolumna = frame.GetFileColumnNumber();
            string nazwaWersja = NazwaWersjaDll();
            string nazwaWersjaApp = NazwaWersjaProgramu();
            string linia2 = "";
            // Builds the short summary (program, library, caller's message, exception message,
            // throw location) that is both written to the file and returned to the caller.
            linia2 = String.Format("Program {0} ", nazwaWersjaApp) + Environment.NewLine +
            String.Format("({0})", nazwaWersja) + Environment.NewLine +
            String.Format("{0}", mainMessage) + Environment.NewLine +
            String.Format("{0}", ex.Message) + Environment.NewLine;
            linia2 += String.Format("plik: {0}  metoda:{1}  linia:{2}  kolumna:{3}",
                plikWKodzie, metoda, linia, kolumna);

            DateTime czasbledu = DateTime.Now;
            string czasbleduTekst = czasbledu.ToString();
            // The file entry is a blank line, the timestamp, a blank line, the summary, then the
            // exception message, a blank line and the full stack trace, ending with blank lines
            // that separate entries.
            string linia3 = Environment.NewLine + czasbleduTekst + Environment.NewLine + Environment.NewLine + linia2 + Environment.NewLine + Linia + Environment.NewLine + Environment.NewLine;
            try
            {
                System.IO.File.AppendAllText(nazwaPliku, linia3);
            }
            catch
            {
            }
            return linia2;
        }


        public static void StepLog(string message)
        {
            //jeden ogólny plik na dane o tym co się właśnie robi w kolejnych krokach
            //dane uporządkowane w czasie. Dane pokazują ścieżkę działa programu
            string nazwaPliku = "StepLog.txt";
            DateTime Chwila = DateTime.Now;
            // One line per call: the local time, a space, then the message.
            string Linia = Chwila.ToString() + " " + message + Environment.NewLine;
            try
            {
                System.IO.File.AppendAllText(nazwaPliku, Linia);
            }
            catch
            {
            }
        }
    

        public static void ProgramLog(string message)
        {
            //jeden ogólny plik na informacje o tym co się właśnie w programie
            //wykonało, z nazwą i wersją programu.
            string nazwaPliku = "ProgramLog.txt";
            DateTime chwila = DateTime.Now;
            string chwilaTekst = chwila.ToString();
            string nazwaWersja = NazwaWersjaDll();
            string nazwaWersjaApp = NazwaWersjaProgramu();
            // Puts the time and both name-version strings on one line and the message on the next,
            // with a trailing newline after it.
            string linia3 = String.Format("{0} {1} {2} {3} {4}  {5}", chwilaTekst,  nazwaWersjaApp,  nazwaWersja, Environment.NewLine, message, Environment.NewLine);
            try
            {
                System.IO.File.AppendAllText(nazwaPliku, linia3);
            }
            catch
            {
            }
        }

        /// <summary>
        /// typZdarzenia picks the layout: START and ERROR open with a blank line and a
        /// program/library header so each run or failure stands out. KONIEC and any other value,
        /// including the empty default, write a single line that begins with the type text.
        /// </summary>
        public static void ProcessingLog(string message, string typZdarzenia="")
        {
            //plik pozwalający na śledzenie przetwarzania plików i faktów z nim związanych
            string nazwaPliku = "ProcessingLog.txt";
            // Common prefix for every layout: machine name, user name and local time.
            string liniaStart = String.Format("{0} {1} {2} ", Environment.MachineName, Environment.UserName, DateTime.Now.ToString());
            string nazwaWersjaProgramu = String.Format("{0} ( {1} ) ", NazwaWersjaProgramu(), NazwaWersjaDll());
            string linia = "";
            switch (typZdarzenia)
            {
                case "START":
                    linia = Environment.NewLine + nazwaWersjaProgramu + Environment.NewLine + String.Format("{0}  {1} {2}", typZdarzenia, liniaStart, message) + Environment.NewLine;
                    break;
                case "KONIEC":
                    linia = String.Format("{0} {1} {2}", typZdarzenia, liniaStart, message) + Environment.NewLine;
                    break;
                case "ERROR":
                    linia = Environment.NewLine + nazwaWersjaProgramu + Environment.NewLine + String.Format("{0} {1} {2}", typZdarzenia, liniaStart, message) + Environment.NewLine;
                    break;
                default:
                    linia = String.Format("{0} {1} {2}", typZdarzenia, liniaStart, message) + Environment.NewLine;
                    break;
            }
            try
            {
                System.IO.File.AppendAllText(nazwaPliku, linia);
            }
            catch
            {
            }
        }
        #endregion
    }
}
