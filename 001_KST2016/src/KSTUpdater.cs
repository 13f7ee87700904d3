/*
 * Applies a classification update to the KST table over OLE DB, driven by the items of a
 * KST2016ViewModel list. Each public update method filters that list by one marker and loops over
 * the matching items, opening and closing one connection per statement. Each one logs a line per
 * item plus a summary. Every failure is written to the error log, shown in a message box and then
 * swallowed, so callers see only the returned count, 0, false or an empty list. The asset
 * reassignment depends on order: the KST2010 copy must exist and new symbols must already be in
 * KST, or its id lookups return 0 and those assets are skipped.
 */
using KST2016.Helpers;
using KST2016.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Windows;

namespace KST2016
{
    public class KSTUpdater
    {
        /// <summary>
        /// Read once, when the instance is built, from Variables.ConnectionString; every method
        /// creates a fresh OleDbConnection from it, so a later change to the shared value does not
        /// reach an existing instance.
        /// </summary>
        private string connectionString = Variables.ConnectionString;

        /// <summary>
        /// Copies every KST row into KST2010 as a snapshot taken before the changes; GetIdKST2010
        /// and UpdateSrodkiKST later read old ids from that snapshot. Returns the number of rows
        /// inserted, or 0 when a copy already exists or the insert fails.
        /// </summary>
        public int copyKSTList()
        {
            int RowNumber = 0;

            // Any row in KST2010 counts as an existing copy, so the copy can't be repeated or
            // topped up. IsKST2010CopyExist returns false when its own query fails, and in that
            // case the insert is still attempted.
            if (IsKST2010CopyExist())
            {
                Logger.LogPrzetwarzania(
                    "Kopia klasyfikacji przed zmianami została już wykonana i nie można wykonać jej ponownie!",
                    "");
                MessageBox.Show("Kopia klasyfikacji przed zmianami została już wykonana i nie można wykonać jej ponownie!");
            }
            else
            {
                try
                {
                    using (OleDbConnection con = new OleDbConnection(connectionString))
                    {
                        // INSERT ... SELECT copies all rows in one statement; both column lists
                        // must stay in the same order, because the values are matched by position,
                        // not by name.
                        OleDbCommand cmd =
                            new OleDbCommand(
                                "INSERT INTO KST2010(idkst, symbkst, nazwa, stopa, opis, stempel, krst91, kst2010, Roznestawki, Blokada, Zaznaczone) SELECT idkst, symbkst, nazwa, stopa, opis, stempel, krst91, kst2010, Roznestawki, Blokada, Zaznaczone FROM KST"
                                , con);
                        con.Open();
                        // Sent on the freshly opened connection just before the main statement, so
                        // the setting is in force when that statement runs; the same pair of calls
                        // follows every Open in this class.
                        OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                        cmdSetNullOff.ExecuteNonQuery();
                        RowNumber = cmd.ExecuteNonQuery();
                        con.Close();
                    }
                }
                catch (Exception ex)
                {
                    String err =
                        "Wystąpił problem podczas wykonywania kopi danych KST przed zmianami do tabeli KST2010: " +
                        ex.Message.Trim();
                    Logger.ErrorLog(err);
                    MessageBox.Show(err);
                }
            }

            return RowNumber;
        }

        /// <summary>
        /// Renames the KST rows of items marked ZMIANANAZWY, matching on the current symbol
        /// Symbkst, and writes the trimmed PowiazanieKST2010 into the kst2010 column. Returns the
        /// total rows updated. An exception stops the loop, so earlier updates stay in place and
        /// the count covers only them.
        /// </summary>
        public int UpdateKSTNazwa(KST2016ViewModel viewModel)
        {
            int RowNumber = 0;
            // The marker comparison is exact and case-sensitive, so a value such as 'zmiananazwy'
            // or one with trailing spaces is not picked up.
            List<KST2016Item> lista =
                viewModel.KST2016List
                    .Where(n => n.TypZmiany == "ZMIANANAZWY")
                    .ToList();

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    foreach (KST2016Item item in lista)
                    {
                        // Trim throws on a null Nazwa2016, as it does on a null field below; the
                        // exception is caught outside the loop and ends processing of all later
                        // items.
                        String nowanazwa = item.Nazwa2016.Trim();
                        Encoding win1250 = Encoding.GetEncoding(1250);
                        Encoding unicode = Encoding.Unicode;
                        byte[] unicodebytes = unicode.GetBytes(nowanazwa);
                        Encoding.Convert(unicode, win1250, unicodebytes);

                        String staranazwa = item.Nazwa.Trim();
                        String kst2016 = item.Symbkst.Trim();
                        String powiazaniekst2010 = item.PowiazanieKST2010.Trim();
                        String zmianaZnaczenia = item.ZmianaZnaczenia.Trim();
                        String NowyOpis = "";

                        String CmdString =
                            "UPDATE KST set nazwa = ?, kst2010 = ? ";
                        // When ZmianaZnaczenia is exactly TAK, the description column is also
                        // overwritten with an empty string.
                        if (zmianaZnaczenia == "TAK")
                        {
                            CmdString += ", opis = ?  ";
                        }

                        CmdString += " where symbkst = ? ";
                        // OleDb binds the ? placeholders by position and ignores parameter names,
                        // so the AddWithValue calls below must follow the placeholder order:
                        // nazwa, kst2010, then opis if present, then symbkst.
                        OleDbCommand cmd = new OleDbCommand(CmdString, con);
                        cmd.Parameters.AddWithValue("@nazwa", nowanazwa);
                        cmd.Parameters.AddWithValue("@powiazanieKST2010", powiazaniekst2010);
                        if (zmianaZnaczenia == "TAK")
                        {
                            cmd.Parameters.AddWithValue("@opis", NowyOpis);
                        }

                        cmd.Parameters.AddWithValue("@symbkst", kst2016);
                        // The one connection object is opened and closed for every item, and no
                        // transaction is used, so each update stands on its own and stays in place
                        // if a later item fails.
                        con.Open();
                        OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                        cmdSetNullOff.ExecuteNonQuery();
                        // Zero rows means no KST row has that symbol; the item goes to both the
                        // processing log and the error log, and the loop carries on.
                        int responce = cmd.ExecuteNonQuery();
                        RowNumber += responce;
                        if (responce > 0)
                        {
                            Logger.LogPrzetwarzania(
                                "ZMIENIONO NAZWĘ klasyfikacji o symbolu " + kst2016 + " z '" + staranazwa + "'  na '" +
                                nowanazwa + "'.",
                                "");
                        }
                        else
                        {
                            String errmsg = "NIE ZMIENIONO klasyfikacji " + kst2016 + " " + staranazwa;
                            Logger.LogPrzetwarzania(errmsg, "");
                            Logger.ErrorLog(errmsg);
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                String err =
                    "Wystąpił problem podczas aktualizacji nazw klasyfikacji KST: " +
                    ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            // The summary and a 100-dash separator are logged even after an exception, carrying
            // the count reached so far.
            Logger.LogPrzetwarzania("Ilość pozycji dla których zmieniono nazwę: " + RowNumber.ToString().Trim(), "");
            Logger.LogPrzetwarzania(Environment.NewLine + String.Concat(Enumerable.Repeat("-", 100)), "");


            return RowNumber;
        }

        /// <summary>
        /// Sets the default depreciation rate for items with a positive Stopa2016, whatever their
        /// TypZmiany, matching KST rows on the new symbol Symbkst2016. A Stopa2016 of 0 or below
        /// leaves that item's rate untouched.
        /// </summary>
        public int UpdateKSTStopa(KST2016ViewModel viewModel)
        {
            int RowNumber = 0;
            List<KST2016Item> lista =
                viewModel.KST2016List
                    .Where(n => n.Stopa2016 > 0)
                    .ToList();

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    foreach (KST2016Item item in lista)
                    {
                        // Because the match is on Symbkst2016, an item whose new symbol is not yet
                        // in KST updates nothing and is logged as not changed; for new symbols
                        // that holds until InsertKSTNowe has added them.
                        String symbkst = item.Symbkst2016.Trim();
                        // The name is used only in log text and is not trimmed; a null name prints
                        // as empty in String.Format.
                        String nazwa = item.Nazwa2016;
                        Decimal newstopa = item.Stopa2016;
                        Decimal stopa = item.Stopa;

                        OleDbCommand cmd = new OleDbCommand("UPDATE KST set stopa = ? where symbkst = ?", con);
                        cmd.Parameters.AddWithValue("@stopa2016", newstopa);
                        cmd.Parameters.AddWithValue("@symbkst2016", symbkst);

                        con.Open();
                        OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                        cmdSetNullOff.ExecuteNonQuery();
                        int responce = cmd.ExecuteNonQuery();
                        RowNumber += responce;
                        if (responce > 0)
                        {
                            // Rates are printed with Decimal.ToString, so the decimal separator
                            // follows the current culture; 2.5 may be logged as 2,5.
                            Logger.LogPrzetwarzania(
                                String.Format("Zmieniono stopę klasyfikacji : {0} {1} z {2} na {3}", symbkst, nazwa,
                                    stopa.ToString().Trim(), newstopa.ToString().Trim()), "");
                        }
                        else
                        {
                            String errmsg = String.Format("NIE zmieniono stopy klasyfikacji : {0} {1} z {2} na {3}",
                                symbkst, nazwa,
                                stopa.ToString().Trim(), newstopa.ToString().Trim());
                            Logger.LogPrzetwarzania(errmsg, "");
                            Logger.ErrorLog(errmsg);
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                String err =
                    "Wystąpił problem podczas aktualizacji domyślnej stopy amortyzacji : " +
                    ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            Logger.LogPrzetwarzania("Ilość pozycji dla których zmieniono stopę amortyzacji: " + RowNumber.ToString().Trim(), "");
            Logger.LogPrzetwarzania(Environment.NewLine + String.Concat(Enumerable.Repeat("-", 100)), "");

            return RowNumber;
        }

        /// <summary>
        /// Adds a KST row for each item marked NOWA under its Symbkst2016, with an empty
        /// description and the kst2010 link taken untrimmed from PowiazanieKST2010; columns not
        /// named in the INSERT get whatever the table supplies. Returns the rows inserted.
        /// </summary>
        public int InsertKSTNowe(KST2016ViewModel viewModel)
        {
            int RowNumber = 0;
            List<KST2016Item> lista =
                viewModel.KST2016List
                    .Where(n => n.TypZmiany == "NOWA")
                    .ToList();

            // The highest id is read once, before the loop, and then raised in memory without
            // re-reading the table: with a maximum of 250 and three new items they get 251, 252
            // and 253. If the read fails or finds no id, it returns 0 and numbering starts at 1.
            int idkst = GetLastIdKST();

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    foreach (KST2016Item item in lista)
                    {
                        // The id is raised before the existence check, so a skipped item still
                        // uses up a number: if the second of three items already exists, the
                        // others get 251 and 253.
                        idkst += 1;
                        String nowanazwa = item.Nazwa2016.Trim();
                        Encoding win1250 = Encoding.GetEncoding(1250);
                        Encoding unicode = Encoding.Unicode;
                        byte[] unicodebytes = unicode.GetBytes(nowanazwa);
                        Encoding.Convert(unicode, win1250, unicodebytes);

                        String kst2016 = item.Symbkst2016.Trim();
                        Decimal stopa = item.Stopa2016;
                        String opis = "";
                        String kst2010 = item.PowiazanieKST2010;


                        // KSTExist runs on its own connection and returns false when its query
                        // fails, so the insert is then attempted anyway. An existing symbol is
                        // only noted in the processing log; it is not counted and not written to
                        // the error log.
                        if (KSTExist(kst2016))
                        {
                            Logger.LogPrzetwarzania(
                                "Nie dodano klasyfikacji o symbolu: " + kst2016 + ". Klasyfikacja o tym symbolu już istnieje. ",
                                "");
                        }
                        else
                        {
                            // Six positional placeholders, filled in the order of the AddWithValue
                            // calls that follow.
                            OleDbCommand cmd = new OleDbCommand(@"INSERT INTO KST(idkst, symbkst, nazwa, opis, kst2010, stopa) 
                                       values(?, ?, ?, ?, ?, ?)", con);
                            cmd.Parameters.AddWithValue("@idkst", idkst);
                            cmd.Parameters.AddWithValue("@symbkst2016", kst2016);
                            cmd.Parameters.AddWithValue("@nazwa", nowanazwa);
                            cmd.Parameters.AddWithValue("@opis", opis);
                            cmd.Parameters.AddWithValue("@kst2010", kst2010);
                            cmd.Parameters.AddWithValue("@stopa", stopa);
                            con.Open();
                            OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                            cmdSetNullOff.ExecuteNonQuery();
                            int responce = cmd.ExecuteNonQuery();
                            RowNumber += responce;
                            if (responce > 0)
                            {
                                Logger.LogPrzetwarzania("DODANO klasyfikację: " + kst2016 + " " + nowanazwa, "");
                            }
                            else
                            {
                                String errmsg = "NIE DODANO klasyfikacji: " + kst2016 + " " + nowanazwa;
                                Logger.LogPrzetwarzania(errmsg, "");
                                Logger.ErrorLog(errmsg);
                            }
                            con.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String err =
                    "Wystąpił problem podczas wstawiania nowych pozycji KST: " +
                    ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            Logger.LogPrzetwarzania("Ilość dodanych pozycji: " + RowNumber.ToString().Trim(), "");
            Logger.LogPrzetwarzania(Environment.NewLine + String.Concat(Enumerable.Repeat("-", 100)), "");

            return RowNumber;
        }

        /// <summary>
        /// Sets blokada to 1 on the KST row of each item marked DOZABLOKOWANIA, found by its
        /// current symbol Symbkst; the row itself stays in the table. Returns the rows updated.
        /// </summary>
        public int UpdateKSTBlokada(KST2016ViewModel viewModel)
        {
            int RowNumber = 0;
            List<KST2016Item> lista =
                viewModel.KST2016List
                    .Where(n => n.TypZmiany == "DOZABLOKOWANIA")
                    .ToList();

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    foreach (KST2016Item item in lista)
                    {
                        String symbkst = item.Symbkst.Trim();
                        String nazwa = item.Nazwa.Trim();
                        // The flag is always written as 1; no statement in this class sets it back
                        // to 0.
                        int blokada = 1;

                        OleDbCommand cmd = new OleDbCommand("UPDATE KST set blokada = ? where symbkst = ?", con);
                        cmd.Parameters.AddWithValue("@blokada", blokada);
                        cmd.Parameters.AddWithValue("@symbkst", symbkst);

                        con.Open();
                        OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                        cmdSetNullOff.ExecuteNonQuery();
                        int responce = cmd.ExecuteNonQuery();
                        RowNumber += responce;
                        if (responce > 0)
                        {
                            Logger.LogPrzetwarzania("Zablokowano klasyfikację: " + symbkst + " " + nazwa, "");
                        }
                        else
                        {
                            String errmsg = "NIE zablokowano klasyfikacji: " + symbkst + " " + nazwa;
                            Logger.LogPrzetwarzania(errmsg, "");
                            Logger.ErrorLog(errmsg);
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                String err =
                    "Wystąpił problem podczas ustawiania znacznika blokada w danych KST: " +
                    ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            Logger.LogPrzetwarzania("Ilość zablokowanych pozycji: " + RowNumber.ToString().Trim(), "");
            Logger.LogPrzetwarzania(Environment.NewLine + String.Concat(Enumerable.Repeat("-", 100)), "");

            return RowNumber;
        }

        /// <summary>
        /// Returns the highest idkst in KST, which InsertKSTNowe uses as the base for new ids.
        /// </summary>
        public int GetLastIdKST()
        {
            int result = 0;

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    OleDbCommand cmd = new OleDbCommand("SELECT MAX(idkst) as idkstmax FROM KST", con);
                    con.Open();
                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                    cmdSetNullOff.ExecuteNonQuery();
                    DataTable dt = new DataTable();
                    dt.Load(cmd.ExecuteReader());
                    // A NULL maximum, as on an empty table, converts to empty text, so TryParse
                    // fails and sets result to 0; any value that is not plain integer text also
                    // gives 0.
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            int.TryParse(dr["idkstmax"].ToString().Trim(), out result);
                        }
                    }

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                String err = "Wystąpił problem podczas pobierania ostatniego identyfikatora kst: " + ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            return result;
        }

        /// <summary>
        /// True when at least one KST row has this symbol; false when none does, or when the query
        /// fails after the error has been logged and shown.
        /// </summary>
        public bool KSTExist(String symbkst)
        {
            bool result = false;

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    OleDbCommand cmd = new OleDbCommand("SELECT symbkst FROM KST where symbkst = ?", con);
                    cmd.Parameters.AddWithValue("@symbkst", symbkst);

                    con.Open();
                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                    cmdSetNullOff.ExecuteNonQuery();
                    DataTable dt = new DataTable();
                    dt.Load(cmd.ExecuteReader());
                    if (dt.Rows.Count > 0)
                    {
                        result = true;
                    }

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                String err = "Wystąpił problem podczas sprawdzania, czy istnieje klasyfikacja o symbolu: " + symbkst + "; " +
                             ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            return result;
        }

        /// <summary>
        /// Treats any row in KST2010 as proof that copyKSTList has already run, reading every
        /// symbkst only to test for a row. Returns false on error, which copyKSTList takes to mean
        /// there is no copy yet.
        /// </summary>
        public bool IsKST2010CopyExist()
        {
            bool result = false;

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    OleDbCommand cmd = new OleDbCommand("SELECT symbkst FROM KST2010", con);

                    con.Open();
                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                    cmdSetNullOff.ExecuteNonQuery();
                    DataTable dt = new DataTable();
                    dt.Load(cmd.ExecuteReader());
                    if (dt.Rows.Count > 0)
                    {
                        result = true;
                    }

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                String err = "Wystąpił problem podczas sprawdzania, czy istnieje kopia klasyfikacji KST2010: " +
                             ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            return result;
        }

        /// <summary>
        /// Looks up the id a symbol had in the KST2010 snapshot; returns 0 when the symbol is
        /// absent, when the copy is empty or when the query fails.
        /// </summary>
        public int GetIdKST2010(String symbkst)
        {
            int result = 0;

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    OleDbCommand cmd = new OleDbCommand("SELECT idkst FROM KST2010 where symbkst = ?", con);
                    cmd.Parameters.AddWithValue("@symbkst", symbkst);
                    con.Open();
                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                    cmdSetNullOff.ExecuteNonQuery();
                    DataTable dt = new DataTable();
                    dt.Load(cmd.ExecuteReader());
                    if (dt.Rows.Count > 0)
                    {
                        // With several matching rows the last one wins; since TryParse sets result
                        // to 0 on failure, an unparsable last value resets the result to 0 even if
                        // an earlier row parsed.
                        foreach (DataRow dr in dt.Rows)
                        {
                            int.TryParse(dr["idkst"].ToString().Trim(), out result);
                        }
                    }

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                String err = "Wystąpił problem podczas pobierania identyfikatora kst 2010: " + ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            return result;
        }

        /// <summary>
        /// The same lookup against the live KST table, so it finds a new symbol only after
        /// InsertKSTNowe has added it; 0 means not found or failed, and the last-row rule above
        /// applies here too.
        /// </summary>
        public int GetIdKST(String symbkst)
        {
            int result = 0;

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    OleDbCommand cmd = new OleDbCommand("SELECT idkst FROM KST where symbkst = ?", con);
                    cmd.Parameters.AddWithValue("@symbkst", symbkst);
                    con.Open();
                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                    cmdSetNullOff.ExecuteNonQuery();
                    DataTable dt = new DataTable();
                    dt.Load(cmd.ExecuteReader());
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            int.TryParse(dr["idkst"].ToString().Trim(), out result);
                        }
                    }

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                String err = "Wystąpił problem podczas pobierania identyfikatora kst 2010: " + ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            return result;
        }

        /// <summary>
        /// Lists the Srodki rows whose idkst equals the given id, with symbol and name trimmed; a
        /// NULL column becomes an empty string. Returns an empty list when nothing matches or the
        /// query fails.
        /// </summary>
        public List<Srodek> GetSrodkiIdKST(int idkst)
        {
            List<Srodek> result = new List<Srodek>();

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    OleDbCommand cmd = new OleDbCommand("SELECT symbsrodka, nazwa FROM Srodki where idkst = ?", con);
                    cmd.Parameters.AddWithValue("@idkst", idkst);
                    con.Open();
                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                    cmdSetNullOff.ExecuteNonQuery();
                    DataTable dt = new DataTable();
                    dt.Load(cmd.ExecuteReader());
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            Srodek item = new Srodek();
                            item.symbsrodka = dr["symbsrodka"].ToString().Trim();
                            item.nazwa = dr["nazwa"].ToString().Trim();
                            result.Add(item);
                        }
                    }

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                String err = "Wystąpił problem podczas pobierania identyfikatora kst 2010: " + ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            return result;
        }

        /// <summary>
        /// Moves Srodki rows from old classifications to new ones for items whose
        /// ZmianaSrodkiAutomat is exactly TAK. Each old symbol in PowiazanieKST2010 is resolved to
        /// its id in KST2010, and the new symbol Symbkst2016 to its id in KST. Each Srodki row with
        /// the old id then gets the new one. Returns the Srodki rows updated.
        /// </summary>
        public int UpdateSrodkiKST(KST2016ViewModel viewModel)
        {
            int RowNumber = 0;
            List<KST2016Item> lista =
                viewModel.KST2016List
                    .Where(n => n.ZmianaSrodkiAutomat == "TAK")
                    .ToList();
            // Both ids are reassigned for each old symbol before they are checked, so a value left
            // from the previous item never reaches an update.
            int idkst2010 = 0;
            int idkst = 0;

            try
            {
                using (OleDbConnection con = new OleDbConnection(connectionString))
                {
                    foreach (KST2016Item item in lista)
                    {
                        // The link may list several old symbols separated by commas: ' 010, 011 ,'
                        // gives 010 and 011 after trimming, and the empty piece after the trailing
                        // comma is skipped by the length test below.
                        String[] powiazaniekst2010 = item.PowiazanieKST2010.Trim().Split(',');
                        String kst2010 = "";
                        foreach (String kst2010single in powiazaniekst2010)
                        {
                            kst2010 = kst2010single.Trim();
                            String kst2016 = item.Symbkst2016.Trim();

                            // An old symbol equal to the new one is skipped, so only links to a
                            // different symbol cause a move.
                            if (kst2010.Length > 0 && kst2010 != kst2016)
                            {
                                // pobranie id starych i nowch kst
                                idkst2010 = GetIdKST2010(kst2010);
                                // Both lookups return 0 when the symbol is absent. Then no asset is
                                // moved: an old id of 0 would pick the unassigned assets, and a new
                                // id of 0 would be written to them.
                                idkst = GetIdKST(kst2016);
                                if (idkst2010 == 0 || idkst == 0)
                                    continue;

                                // wykonujemy aktualizację tabel srodkow
                                // pobieramy srodki dla ktorych trzeba zaktualizować idkst
                                List<Srodek> srodki = GetSrodkiIdKST(idkst2010);
                                // Each asset is updated through its own symbol instead of one
                                // statement by id, so that every move can be logged; an update
                                // that affects no row adds 0 and writes no log line.
                                foreach (Srodek srodek in srodki)
                                {
                                    String symbsrodka = srodek.symbsrodka.Trim();
                                    String nazwas = srodek.nazwa;
                                    OleDbCommand cmd = new OleDbCommand("UPDATE SRODKI set idkst = ? where symbsrodka = ?", con);
                                    cmd.Parameters.AddWithValue("@idkst", idkst);
                                    cmd.Parameters.AddWithValue("@symbsrodka", symbsrodka);

                                    // The shared connection is closed between assets, while the
                                    // lookup helpers above open connections of their own; an
                                    // exception anywhere ends the whole run with the count reached
                                    // so far.
                                    con.Open();
                                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", con);
                                    cmdSetNullOff.ExecuteNonQuery();
                                    int responce = cmd.ExecuteNonQuery();
                                    RowNumber += responce;
                                    if (responce > 0)
                                    {
                                        Logger.LogPrzetwarzania(String.Format("Zmieniono przypisanie środka {0} '{1}' z klasyfikacji {2} na {3}",
                                                symbsrodka, nazwas, kst2010, kst2016),
                                            "");
                                    }
                                    con.Close();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String err = "Wystąpił problem podczas wprowadzania zmian przypisań klasyfikacji w środkach trwałych: " +
                             ex.Message.Trim();
                Logger.ErrorLog(err);
                MessageBox.Show(err);
            }

            Logger.LogPrzetwarzania(
                "Ilość środków, dla których zmienionio przypisanie do KST2016: " + RowNumber.ToString().Trim(),
                "");

            return RowNumber;
        }


    }
}
