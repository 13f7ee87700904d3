/*
 * Checks the two logs written to the working folder. ErrorLog returns text holding the description
 * and the name of the method that threw, and writes the exception message to ErrorLog.txt.
 * ProcessingLog writes lines that start with the event word, end with the text, and carry the
 * library name and version.
 */
using System;
using System.IO;
using Xunit;

namespace BralaTix.Tests
{
    public class LoggerTests : TestWFolderze
    {
        [Fact]
        public void ErrorLog_NazywaMetode()
        {
            Exception blad;
            // The exception is really thrown and caught so its stack trace names this test method.
            try { throw new InvalidOperationException("zły stan"); } catch (Exception ex) { blad = ex; }

            string tekst = Logger.ErrorLog("Opis błędu", blad);

            Assert.Contains("Opis błędu", tekst);
            Assert.Contains("metoda:ErrorLog_NazywaMetode", tekst);
            Assert.Contains("zły stan", File.ReadAllText("ErrorLog.txt"));
        }

        [Fact]
        public void ProcessingLog_StartIKoniec()
        {
            Logger.ProcessingLog("raport A", "START");
            Logger.ProcessingLog("raport A", "KONIEC");

            string[] linie = File.ReadAllLines("ProcessingLog.txt");
            Assert.Contains(linie, l => l.StartsWith("START ") && l.EndsWith(" raport A"));
            Assert.Contains(linie, l => l.StartsWith("KONIEC ") && l.EndsWith(" raport A"));
            Assert.Contains(linie, l => l.Contains("( " + Logger.NazwaWersjaDll() + " )"));
            Assert.Equal("BralaTix " + CoreAssembly.Version, Logger.NazwaWersjaDll());
        }
    }
}
