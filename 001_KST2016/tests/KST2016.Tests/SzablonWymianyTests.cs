/*
 * Deserializes the embedded XML template into KstList rows and checks two things. First, every row
 * carries all five 2016 attributes. Second, the rows cover every branch. Skipped rows have an
 * empty or X 2016 symbol. Taken rows include ones with the same symbol and name, a changed name,
 * an empty symbol, a changed rate, a changed meaning, and an automatic row.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

namespace KST2016.Tests
{
    public class SzablonWymianyTests
    {
        // kstReader shows a WPF message box on failure, which Mono cannot load, so the test
        // deserializes the embedded template the way it does.
        private static KstListKst[] Wiersze()
        {
            XmlSerializer ser = new XmlSerializer(typeof(KstList));
            using (TextReader reader = new StringReader(Properties.Resources.SzablonWymiany))
                return ((KstList)ser.Deserialize(reader)).kst;
        }

        [Fact]
        public void SzablonMaWszystkieAtrybutyIWierszeKazdejGalezi()
        {
            KstListKst[] wiersze = Wiersze();

            Assert.NotEmpty(wiersze);
            Assert.All(wiersze, w =>
            {
                Assert.NotNull(w.symbkst_2016);
                Assert.NotNull(w.nazwa_2016);
                Assert.NotNull(w.powiazanie_kst_2010);
                Assert.NotNull(w.zmiana_znaczenia);
                Assert.NotNull(w.automat);
            });

            // A row counts as skipped when its 2016 symbol, after trimming, is blank or X in any
            // case. The two Contains checks below need both an exact "" row and an exact
            // upper-case "X" row.
            var pominiete = wiersze.Where(w => w.symbkst_2016.Trim().Length == 0 || w.symbkst_2016.Trim().ToUpper() == "X").ToList();
            Assert.Contains(pominiete, w => w.symbkst_2016 == "");
            Assert.Contains(pominiete, w => w.symbkst_2016 == "X");

            var brane = wiersze.Except(pominiete).ToList();
            Assert.Contains(brane, w => w.symbkst == w.symbkst_2016 && w.nazwa == w.nazwa_2016 && w.stopa_2016 == 0);
            Assert.Contains(brane, w => w.symbkst == w.symbkst_2016 && w.nazwa != w.nazwa_2016);
            Assert.Contains(brane, w => w.symbkst == "");
            Assert.Contains(brane, w => w.stopa_2016 > 0 && w.stopa_2016 != w.stopa);
            Assert.Contains(brane, w => w.zmiana_znaczenia == "TAK");
            // Splitting on commas into 2 parts means the automatic row lists exactly two
            // comma-separated entries in powiazanie_kst_2010, such as "A,B".
            Assert.Contains(brane, w => w.automat == "TAK" && w.powiazanie_kst_2010.Split(',').Length == 2);
        }
    }
}
