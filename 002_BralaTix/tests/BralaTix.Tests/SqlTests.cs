/*
 * Runs the connection and query helpers against a local SQL Server database and its sample rows.
 * It covers opening and failing connections, and a connection with an application role from a
 * parameters file. It also checks reading parameters and the company name, running commands with
 * an error window, the sample command, and filling a data source.
 */
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using DevExpress.DataAccess.Sql;
using Xunit;

namespace BralaTix.Tests
{
    /// <summary>Against the SQL Server stand-in (stubs/sqlserver) and its sample database on localhost.</summary>
    public class SqlTests : TestWFolderze
    {
        /// <summary>
        /// The SqlClient form of the same login as the ODBC string below.
        /// </summary>
        private const string Polaczenie = "Server=localhost;Database=bralatix;User id=bralatix;Password=bralatix";
        private const string Odbc = "Driver=SQL SERVER;SERVER=localhost;DATABASE=bralatix;UID=bralatix;PWD=bralatix;NETWORK=DBMSSOCN;";

        private SqlConnection Polacz()
        {
            SqlConnection polaczenie;
            // TworzPolaczenie converts APP.ODBC, opens the connection with the APP.SETAPPROLE role
            // set, and hands it out through the out argument.
            Assert.True(new RaportStarter().TworzPolaczenie("", PlikParametrow("APP.ODBC", Odbc,
                "APP.SETAPPROLE", "EXEC sp_setapprole 'raporty', {Encrypt N 'raporty'},'odbc'"), out polaczenie));
            return polaczenie;
        }

        [Fact]
        public void DajPolaczenieSql_OtwieraAPrzyBledzieLogujeINull()
        {
            using (SqlConnection polaczenie = Narzedzia.DajPolaczenieSql(Polaczenie))
                Assert.Equal(ConnectionState.Open, polaczenie.State);

            // A wrong login gives null instead of an exception, and the failure is logged to
            // ErrorLog.txt.
            Assert.Null(Narzedzia.DajPolaczenieSql(Polaczenie.Replace("Password=bralatix", "Password=zle")));
            Assert.Contains("Brak połączenia z serwerem baz danych", File.ReadAllText("ErrorLog.txt"));
        }

        [Fact]
        public void TworzPolaczenie_ZRolaAplikacji()
        {
            using (SqlConnection polaczenie = Polacz())
                Assert.Equal("PLN", Narzedzia.DajParametr("WALUTA", polaczenie));

            // Without the role SEJF cannot be read; with a wrong role password the role fails.
            using (SqlConnection polaczenie = Narzedzia.DajPolaczenieSql(Polaczenie))
                Assert.Throws<SqlException>(() => Narzedzia.DajParametr("WALUTA", polaczenie));
            SqlConnection zlaRola;
            // A wrong role password surfaces as a SqlException from TworzPolaczenie itself, not as
            // a false result.
            Assert.Throws<SqlException>(() => new RaportStarter().TworzPolaczenie("", PlikParametrow("APP.ODBC", Odbc,
                "APP.SETAPPROLE", "EXEC sp_setapprole 'raporty', {Encrypt N 'zle'},'odbc'"), out zlaRola));
        }

        [Fact]
        public void DajParametr_ZCudzyslowemNaDrugimZnakuIBez()
        {
            using (SqlConnection polaczenie = Polacz())
            {
                // Three stored parameters come back as plain text, and a missing name gives null.
                Assert.Equal("13100", Narzedzia.DajParametr("KONTO", polaczenie));
                Assert.Equal("PLN", Narzedzia.DajParametr("WALUTA", polaczenie));
                Assert.Equal("2", Narzedzia.DajParametr("MIEJSCA", polaczenie));
                Assert.Null(Narzedzia.DajParametr("BRAK", polaczenie));
            }
        }

        [Fact]
        public void DajNazweFirmy()
        {
            using (SqlConnection polaczenie = Narzedzia.DajPolaczenieSql(Polaczenie))
                Assert.Equal("Przedsiębiorstwo Handlowe Brala sp. z o.o.", Narzedzia.DajNazweFirmy(polaczenie));
        }

        [Fact]
        public void SqlWykonajNonQuery_SukcesIBladZKomunikatem()
        {
            using (SqlConnection polaczenie = Narzedzia.DajPolaczenieSql(Polaczenie))
            {
                // An update that changes no values still counts as success.
                Assert.True(Narzedzia.SqlWykonajNonQuery(polaczenie, "update etapyprodukcji set nazwa = nazwa where symbetapu = 'PAK'"));

                bool wynik = true;
                // On failure, one window starting with Operacje na danych shows the failed
                // command, and the result is false.
                string[] okna = Okna.Zamykaj(() => wynik = Narzedzia.SqlWykonajNonQuery(polaczenie, "update brak_tabeli set x = 1"), DialogResult.OK);
                Assert.False(wynik);
                Assert.StartsWith("Operacje na danych", Assert.Single(okna));
                Assert.Contains("update brak_tabeli set x = 1", okna[0]);
            }
        }

        [Fact]
        public void PrzykladKomendSql_UsuwaEtapXXX()
        {
            using (SqlConnection polaczenie = Narzedzia.DajPolaczenieSql(Polaczenie))
            {
                // XXX is inserted only when absent, so the test can run again against the same
                // database.
                var dodaj = new SqlCommand("insert into etapyprodukcji (symbetapu, nazwa) select @symbol, @nazwa " +
                    "where not exists (select 1 from etapyprodukcji where symbetapu = @symbol)", polaczenie);
                dodaj.Parameters.AddWithValue("@symbol", "XXX");
                dodaj.Parameters.AddWithValue("@nazwa", "Etap testowy");
                dodaj.ExecuteNonQuery();

                // The first call removes the one XXX row and returns 1; the second finds none and
                // returns 0.
                Assert.Equal(1, Narzedzia.przykladKomendSql(polaczenie));
                Assert.Equal(0, Narzedzia.przykladKomendSql(polaczenie));
            }
        }

        [Fact]
        public void PoleTabeli_ZSqlDataSource()
        {
            var zrodlo = new SqlDataSource(Polaczenie);
            // The rows are ordered by symbol, so row 0 is the first symbol in that order.
            zrodlo.Fill("etapy", "SELECT symbetapu, nazwa FROM etapyprodukcji ORDER BY symbetapu");

            Assert.Equal("Cięcie", NarzedziaXtra.PoleTabeli(zrodlo, "etapy", "nazwa", 0));
        }
    }
}
