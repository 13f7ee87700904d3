/*
 * Checks the static helpers: the two forms of reading a value from a parameters file, and building
 * a SqlClient connection string from the file's ODBC or SqlClient entry. It also covers the text
 * and number helpers, the XML boolean reading and the Szyfruj round trip.
 */
using System.Globalization;
using System.Threading;
using Xunit;

namespace BralaTix.Tests
{
    public class NarzedziaTests : TestWFolderze
    {
        [Fact]
        public void DajWartoscKontroli_ObieFormy()
        {
            string plik = PlikParametrow("TYTUL", "Faktury", "PUSTA", "");

            // The first form upper-cases the name; the second takes it as it is and gives null
            // where the first gives "".
            Assert.Equal("Faktury", Narzedzia.DajWartoscKontroli("tytul", plik));
            Assert.Equal("Faktury", Narzedzia.DajWartoscKontroli("TYTUL", plik, true));
            Assert.Null(Narzedzia.DajWartoscKontroli("tytul", plik, true));
            Assert.Equal("", Narzedzia.DajWartoscKontroli("PUSTA", plik, true));

            // A missing name or a missing file gives "" in the first form and null in the second.
            Assert.Equal("", Narzedzia.DajWartoscKontroli("BRAK", plik));
            Assert.Null(Narzedzia.DajWartoscKontroli("BRAK", plik, true));
            Assert.Equal("", Narzedzia.DajWartoscKontroli("TYTUL", "brak.xml"));
            Assert.Null(Narzedzia.DajWartoscKontroli("TYTUL", "brak.xml", true));
        }

        [Fact]
        public void DajSqlConnectionString_SqlClientOdbcIDomyslny()
        {
            string odbc = "Driver=SQL SERVER;SERVER=localhost;DATABASE=bralatix;UID=jan;PWD=tajne;NETWORK=DBMSSOCN;";
            // The expected conversion keeps SERVER and DATABASE, renames UID and PWD, and drops
            // Driver and NETWORK.
            string zOdbc = "SERVER=localhost;DATABASE=bralatix;User id=jan;Password=tajne;";

            Assert.Equal(zOdbc, Narzedzia.DajSqlConnectionString(PlikParametrow("APP.ODBC", odbc)));
            Assert.Equal(zOdbc, new RaportStarter().DajSqlConnectionString(PlikParametrow("APP.ODBC", odbc)));
            // An APP.SQLCLIENT entry wins over APP.ODBC and is returned as it stands.
            Assert.Equal("Server=inny;Trusted_Connection=yes",
                Narzedzia.DajSqlConnectionString(PlikParametrow("APP.ODBC", odbc, "APP.SQLCLIENT", "Server=inny;Trusted_Connection=yes")));
            // An empty file name falls back to the second argument.
            Assert.Equal("Server=domyslny", Narzedzia.DajSqlConnectionString("", "Server=domyslny"));
            // TRUSTED CONNECTION written with a space becomes Trusted_Connection, and
            // TrustedConnection matches it in any case.
            Assert.Equal("Server=x;Trusted_Connection=yes", Narzedzia.OdbcToSqlConnectionString("Driver=SQL SERVER;Server=x;TRUSTED CONNECTION=yes"));

            Assert.True(Narzedzia.TrustedConnection("Server=x;trusted_connection=Yes"));
            Assert.False(Narzedzia.TrustedConnection(zOdbc));
        }

        [Fact]
        public void PomocnikiTekstowe()
        {
            // The culture is fixed to invariant so the number checks below do not depend on the
            // machine's settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // Each part is trimmed; the flat number follows a slash, and when it is empty the
            // slash is left out too.
            Assert.Equal("Długa 5/12", Narzedzia.SklejUliceDomLokal(" Długa ", "5 ", " 12 "));
            Assert.Equal("Długa 5", Narzedzia.SklejUliceDomLokal("Długa", "5", ""));
            Assert.Equal("5260001234", Narzedzia.ZostawTylkoCyfryWLancuchu("PL 526-000-12-34"));
            Assert.Equal("", Narzedzia.ZostawTylkoCyfryWLancuchu(""));

            // Only zeros after the decimal point are cut, and the point too when nothing is left
            // after it: 12.000 gives 12, but 1200 stays.
            Assert.Equal("12.5", NarzedziaXtra.liczbaObciecieKoncowychZer("12.500"));
            Assert.Equal("12", NarzedziaXtra.liczbaObciecieKoncowychZer("12.000"));
            Assert.Equal("1200", NarzedziaXtra.liczbaObciecieKoncowychZer("1200"));
            Assert.Equal("12.05", NarzedziaXtra.liczbaObciecieKoncowychZer("12.05"));

            // Only .T. and 1 count as true, so tak is false.
            Assert.True(NarzedziaXtra.LancuchXML2Boolean(".T."));
            Assert.True(NarzedziaXtra.LancuchXML2Boolean("1"));
            Assert.False(NarzedziaXtra.LancuchXML2Boolean(".F."));
            Assert.False(NarzedziaXtra.LancuchXML2Boolean("tak"));
        }

        [Fact]
        public void Szyfruj_TamIZPowrotem()
        {
            // Encrypting to length 10 gives 11 characters; decrypting gives the text padded with
            // spaces to 10.
            string zaszyfrowane = Narzedzia.Szyfruj("haslo1", 10, true);

            Assert.Equal(11, zaszyfrowane.Length);
            Assert.DoesNotContain("haslo", zaszyfrowane);
            Assert.Equal("haslo1    ", Narzedzia.Szyfruj(zaszyfrowane, 0, false));
        }
    }
}
