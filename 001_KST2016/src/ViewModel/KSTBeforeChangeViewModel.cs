/*
 * Reads every row of the KST2010 table from the Lider EST database over OLE DB, ordered by symbol,
 * into KST2010List when the view model is built. The same method stores the list and returns it.
 * Any failure is logged and shown in a message box, and the list then keeps whatever rows were
 * read before the error.
 */
using KST2016.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows;


namespace KST2016.ViewModel
{
    public class KSTBeforeChangeViewModel
    {
        public List<KSTLiderESTItem> KST2010List = new List<KSTLiderESTItem>();

        /// <summary>
        /// Loading here means the list is already filled when a window binds to it right after
        /// construction.
        /// </summary>
        public KSTBeforeChangeViewModel()
        {
            GetKST2010FromLiderEST();
        }

        public List<KSTLiderESTItem> GetKST2010FromLiderEST()
        {
            List<KSTLiderESTItem> items = new List<KSTLiderESTItem>();
        
            try
            {
                using (OleDbConnection conn = new OleDbConnection(Helpers.Variables.ConnectionString))
                {
                    OleDbCommand cmd = new OleDbCommand(@"SELECT idkst, symbkst, nazwa, stopa FROM KST2010 order by symbkst", conn);

                    conn.Open();

                    // Runs on the already opened connection and before the SELECT, so the setting
                    // applies to the session that reads the table.
                    OleDbCommand cmdSetNullOff = new OleDbCommand("set null off", conn);
                    cmdSetNullOff.ExecuteNonQuery();

                    DataTable dt = new DataTable();
                    dt.Load(cmd.ExecuteReader());

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            KSTLiderESTItem item = new KSTLiderESTItem();

                            item.idkst = row["idkst"].ToString().Trim();
                            // DataRow column lookup ignores case, so "Symbkst" matches the symbkst
                            // column.
                            item.Symbkst = row["Symbkst"].ToString().Trim();
                            item.Nazwa = row["nazwa"].ToString().Trim();
                            // The rate goes through a string and is parsed with the current
                            // culture; an empty or non-numeric value throws, which ends the loop
                            // and keeps only earlier rows.
                            item.Stopa = Convert.ToDecimal(row["stopa"].ToString().Trim());
                           
                            items.Add(item);
                        }
                    }
                    conn.Close();
                }
            }

            catch (Exception e)
            {
                string CompleteMessage = "Wystąpił problem podczas pobierania listy kst 2010 z programu LiderEST: " + e.Message.Trim();

                Logger.ErrorLog(CompleteMessage);
                MessageBox.Show(CompleteMessage);
            }

            // Assigned even after an exception, so a failure on the third row leaves two items
            // here.
            KST2010List = items;

            return items;
        }
    }
}
