/*
 * Static helpers that each append one line, prefixed with DateTime.Now in the current culture's
 * format, to a fixed text file. The file names are relative, so they resolve against the current
 * directory that App sets to the executable's folder. LogPrzetwarzania can also mark a line as the
 * start or end of a block.
 */
using System;
using System.IO;

namespace KST2016
{
    public class Logger
    {
        public static void CommunicationLog(string message)
        {
            DateTime timenow = DateTime.Now;
            String strTimeNow = timenow.ToString();

            String fileName = "CommunicationLog.txt";
            String lineToSave = strTimeNow + " " + message + Environment.NewLine;
            // AppendAllText creates the file if it does not exist. Each call opens and closes the
            // file, so entries are written as soon as they are logged.
            File.AppendAllText(fileName, lineToSave);
        }
        public static void ErrorLog(string message)
        {
            DateTime timenow = DateTime.Now;
            String strTimeNow = timenow.ToString();

            String fileName = "ErrorLog.txt";
            String lineToSave = strTimeNow + " " + message + Environment.NewLine;
            File.AppendAllText(fileName, lineToSave);
        }

        public static void StepLog(string message)
        {
            DateTime timenow = DateTime.Now;
            String strTimeNow = timenow.ToString();

            String fileName = "StepLog.txt";
            String lineToSave = strTimeNow + " " + message + Environment.NewLine;
            File.AppendAllText(fileName, lineToSave);
        }


        public static void ProgramLog(string message)
        {
            DateTime timenow = DateTime.Now;
            String strTimeNow = timenow.ToString();

            String fileName = "ProgramLog.txt";
            String lineToSave = strTimeNow + " " + message + Environment.NewLine;
            File.AppendAllText(fileName, lineToSave);
        }

        /// <summary>
        /// dodatkowyZnacznik "START" adds a blank line before the entry and " - START" after it,
        /// and "KONIEC" adds " - KONIEC". Any other value, including the default empty string,
        /// writes a plain timestamped line.
        /// </summary>
        public static void LogPrzetwarzania(string message, string dodatkowyZnacznik = "")
        {
            DateTime timenow = DateTime.Now;
            String strTimeNow = timenow.ToString();

            String fileName = "ProcessingLog.txt";

            string lineToSave = "";
            switch (dodatkowyZnacznik)
            {
                case "START":
                    lineToSave += Environment.NewLine + strTimeNow + " " + message + $" - START {Environment.NewLine}";
                    break;
                case "KONIEC":
                    lineToSave += strTimeNow + " " + message + $" - KONIEC {Environment.NewLine}";
                    break;
                default:
                    lineToSave = strTimeNow + " " + message + Environment.NewLine;
                    break;
            }
            
            File.AppendAllText(fileName, lineToSave);
        }
    }
}
