/*
 * Builds the comparison between the KST 2016 template and the classification stored in the
 * database, and then applies it. LoadKSTItems reads the template entries from kstReader and the
 * database rows from GetKSTFromLiderEST. It merges them into KST2016List, tagging each item with a
 * change type, and publishes the counts through properties that raise PropertyChanged.
 * DostosujDoKST2016 asks twice for confirmation and checks that kst2010.dbf exists. It then copies
 * the current list through KSTUpdater and runs the update steps in a fixed order. Finally it calls
 * LoadKSTItems again, which replaces KST2016List with a new collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using System.Data.OleDb;
using System.Data;// DataTable ;
using KST2016.Model;
using System.Windows;
using KST2016.Helpers;
using System.Collections.ObjectModel;


namespace KST2016
{
    public class KST2016ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Change counts from the last LoadKSTItems run, exposed below for binding.
        /// </summary>
        private int iloscZmianNAZWA;
        private int iloscZmianNOWA;
        private int iloscZmianUSUNIETA;
        private int iloscZmianSTOPA;
        private int iloscZmianRAZEM;

        /// <summary>
        /// Status text shown while DostosujDoKST2016 is working. It is cleared when that method
        /// ends.
        /// </summary>
        private string stanPrzetwarzania = "";

        /// <summary>
        /// Each LoadKSTItems call replaces this with a new instance, so anything bound to the old
        /// collection has to be pointed at the new one.
        /// </summary>
        public ObservableCollection<KST2016Item> KST2016List;

        /// <summary>
        /// Each setter stores the value and then raises PropertyChanged under the property's name,
        /// so a bound view refreshes.
        /// </summary>
        public int IloscZmianNAZWA
        {
            get
            {
                return this.iloscZmianNAZWA;
            }
            set
            {
                this.iloscZmianNAZWA = value;
                OnPropertyChanged("IloscZmianNAZWA");
            }
        }

        public String StanPrzetwarzania
        {
            get
            {
                return this.stanPrzetwarzania;
            }
            set
            {
                this.stanPrzetwarzania = value;
                OnPropertyChanged("StanPrzetwarzania");
            }
        }
        
        public int IloscZmianNOWA
        {
            get
            {
                return this.iloscZmianNOWA;
            }
            set
            {
                this.iloscZmianNOWA = value;
                OnPropertyChanged("IloscZmianNOWA");
            }
        }

        public int IloscZmianUSUNIETA
        {
            get
            {
                return this.iloscZmianUSUNIETA;
            }
            set
            {
                this.iloscZmianUSUNIETA = value;
                OnPropertyChanged("IloscZmianUSUNIETA");
            }
        }

        public int IloscZmianSTOPA
        {
            get
            {
                return this.iloscZmianSTOPA;
            }
            set
            {
                this.iloscZmianSTOPA = value;
                OnPropertyChanged("IloscZmianSTOPA");
            }
        }

        public int IloscZmianRAZEM
        {
            get
            {
                return this.iloscZmianRAZEM;
            }
            set
            {
                this.iloscZmianRAZEM = value;
                OnPropertyChanged("IloscZmianRAZEM");
            }
        }

        /// <summary>
        /// Two passes fill KST2016List. The first adds every usable template entry and classifies
        /// it against the database row with the same symbol. The second adds database rows whose
        /// symbol is absent from the template as DOZABLOKOWANIA. The second pass depends on the
        /// first, because its filter searches KST2016List.
        /// </summary>
        public bool LoadKSTItems()
        {
            bool result = false;
            int iZmianaNazwy = 0;
            int iZmianaNowa = 0;
            int iZmianaUsunieta = 0;
            int iZmianaStopa = 0;
            int iZmianaRazem = 0;

            KST2016List = new ObservableCollection<KST2016Item>();
            kstReader pKstReader = new kstReader();
            KstList pList = new KstList();

            // Template entries with a blank symbol, or the symbol "X" in any case, are dropped.
            // For example, " x " is skipped and "01" is kept.
            List<KstListKst> pListaZmian = pKstReader.ReadKSTFromXMLFile().kst
                .Where(e => e.symbkst_2016.Trim().Length > 0 && e.symbkst_2016.Trim().ToUpper() != "X").ToList();

            // The database is read once here. If reading fails, GetKSTFromLiderEST has already
            // reported it, and whatever rows were read before the failure are used.
            List<KSTLiderESTItem> listaKSTzLiderEST = this.GetKSTFromLiderEST();

            //zmiany nazw, zmiany oznaczone jako buszne dodaj do listy KST
            foreach (KstListKst pKstItem in pListaZmian)
            {
                //pobierz dane z pliku szablonu
                KST2016Item pItemNowyKST = new KST2016Item();
                pItemNowyKST.Symbkst2016 = pKstItem.symbkst_2016.Trim();
                String symb2016 = pItemNowyKST.Symbkst2016;

                pItemNowyKST.Nazwa2016 = pKstItem.nazwa_2016.Trim();

                // Stopa2016 stays zero when the template rate is blank, "0" or unparsable. A parse
                // failure is logged and shown, but the item is still added.
                pItemNowyKST.Stopa2016 = decimal.Zero;
                String str_Stopa2016 = pKstItem.stopa_2016.ToString().Trim();
                decimal dStopa2016 = decimal.Zero;
                if (str_Stopa2016.Length > 0 && str_Stopa2016 != "0")
                {
                    if (decimal.TryParse(str_Stopa2016, out dStopa2016))
                    {
                        pItemNowyKST.Stopa2016 = dStopa2016;
                    }
                    else
                    {
                        String message = "Wystąpił problem z odczytaniem stopy dla klasyfikacji o symbolu: " + symb2016;
                        Logger.ErrorLog(message);
                        MessageBox.Show(message);
                    }
                }

                pItemNowyKST.PowiazanieKST2010 = pKstItem.powiazanie_kst_2010.Trim();
                pItemNowyKST.ZmianaZnaczenia = pKstItem.zmiana_znaczenia.Trim();

                pItemNowyKST.Symbkst = symb2016;
                // If several rows share the symbol, the last one wins. If none matches, Nazwa and
                // Stopa keep the values KST2016Item starts with.
                foreach (var item in listaKSTzLiderEST.Where(e => e.Symbkst == symb2016))
                {
                    pItemNowyKST.Nazwa = item.Nazwa.Trim();
                    pItemNowyKST.Stopa = item.Stopa;
                }

                pItemNowyKST.ZmianaSrodkiAutomat = pKstItem.automat.Trim();

                //jeśli zmiana oznaczena jako zmiana stopy to zwiększ ilość zmian stóp
                if (pItemNowyKST.Stopa2016 > decimal.Zero && pItemNowyKST.Stopa2016 != pItemNowyKST.Stopa)
                {
                    iZmianaStopa++;
                }

                // A stored name means the position exists: an equal trimmed name (case-sensitive)
                // is BRAKZMIAN and a different one is ZMIANANAZWY. No stored name means NOWA.
                if (pItemNowyKST.Nazwa.Trim().Length > 0)
                {
                    if (pItemNowyKST.Nazwa2016.Trim() == pItemNowyKST.Nazwa.Trim())
                    {
                        pItemNowyKST.TypZmiany = "BRAKZMIAN";
                    }
                    else
                    {
                        pItemNowyKST.TypZmiany = "ZMIANANAZWY";
                        iZmianaNazwy++;
                    }
                }
                else
                {
                    pItemNowyKST.TypZmiany = "NOWA";
                    iZmianaNowa++;
                }

                KST2016List.Add(pItemNowyKST);

            }
               
           //pozycje przeznaczone do zablokowania
            foreach (KSTLiderESTItem itemKSTLiderEST in listaKSTzLiderEST.Where(e => ZnajdzPozycjeDoZablokowania(e)).ToList())
            {
                string symbkst = itemKSTLiderEST.Symbkst.Trim();
                string nazwa = itemKSTLiderEST.Nazwa;
                string blokada = itemKSTLiderEST.Blokada;

                //dodaj tylko te pozycje, które są liczbowe
                if (symbkst.Length > 0 && symbkst != "W" && symbkst != "N")
                {
                    KST2016Item pItemNowyKST = new KST2016Item();
                    pItemNowyKST.Symbkst = symbkst;
                    pItemNowyKST.Nazwa = nazwa;
                    pItemNowyKST.TypZmiany = "DOZABLOKOWANIA";
                    pItemNowyKST.Blokada = blokada;

                    this.KST2016List.Add(pItemNowyKST);

                    // Rows that are already blocked are still listed, but only the unblocked ones
                    // count as removals.
                    if (pItemNowyKST.Blokada != "TAK")
                    {
                        iZmianaUsunieta++;
                    }
                }
            }

            // The total leaves out rate changes. For example, 3 name changes, 2 new items and 1
            // removal give 6, while IloscZmianSTOPA is reported on its own.
            iZmianaRazem = iZmianaNazwy + iZmianaNowa + iZmianaUsunieta;

            IloscZmianNAZWA = iZmianaNazwy;
            IloscZmianNOWA = iZmianaNowa;
            IloscZmianUSUNIETA = iZmianaUsunieta;
            IloscZmianRAZEM = iZmianaRazem;

            IloscZmianSTOPA = iZmianaStopa;

            return result;
        }

        /// <summary>
        /// Reads symbkst, nazwa, stopa and blokada from the KST table into items. The blokada value
        /// becomes "TAK" only when its text is "TRUE" in any case, and "NIE" for anything else,
        /// including an empty value.
        /// </summary>
        public List<KSTLiderESTItem> GetKSTFromLiderEST()
        {
            List<KSTLiderESTItem> result = new List<KSTLiderESTItem>();
            try
            {

                using (OleDbConnection cnn = new OleDbConnection(Variables.ConnectionString))
                {
                    // The command is created on the connection before it is opened and executed
                    // only after "set null off" has run on that same open connection.
                    OleDbCommand cnnCommSelect = new OleDbCommand("SELECT symbkst, nazwa, stopa, blokada FROM KST ", cnn);

                    cnn.Open();

                    //  Download Data
                    OleDbCommand cnnCommandSetOff = new OleDbCommand("set null off", cnn);
                    cnnCommandSetOff.ExecuteNonQuery();

                    DataTable _dtbl = new DataTable();
                    _dtbl.Load(cnnCommSelect.ExecuteReader());

                    if (_dtbl.Rows.Count > 0)
                    {
                        foreach (DataRow dtRow in _dtbl.Rows)
                        {
                            KSTLiderESTItem pKstItem = new KSTLiderESTItem();
                            pKstItem.Symbkst = dtRow["Symbkst"].ToString().Trim();
                            pKstItem.Nazwa = dtRow["nazwa"].ToString().Trim();
                            // A stopa that is empty or not a number throws here. The catch then
                            // returns only the rows added before that one.
                            pKstItem.Stopa = Convert.ToDecimal(dtRow["stopa"].ToString().Trim());
                            if (dtRow["blokada"].ToString().Trim().ToUpper() == "TRUE")
                            {
                                pKstItem.Blokada = "TAK";
                            }
                            else
                            {
                                pKstItem.Blokada = "NIE";
                            }

                            result.Add(pKstItem);
                        }
                    }
                    cnn.Close();
                }
            }
            catch (Exception ex)
            {
                string message = "Wystąpił problem podczas pobierania listy kst z programu LiderEST: " + ex.Message.Trim();
                Logger.ErrorLog(message);
                MessageBox.Show(message);
            }

            return result;
        }

        

        /// <summary>
        /// Runs the changes only if every gate passes in order: two confirmations, the kst2010.dbf
        /// check, and a non-zero copy count. Whatever the outcome, the status is cleared and the
        /// list is reloaded.
        /// </summary>
        public void DostosujDoKST2016()
        {
            KSTUpdater pKSTUpdater = new KSTUpdater();
            string message = "";
            string strKomunikat = "";
            int iIloscKopiipoZmianie = 0;
            bool czyDostosowac = true;

            message = $"Uwaga! { System.Environment.NewLine}" +
                    $"Czy wykonałeś kopię bazy danych?{ System.Environment.NewLine }" +
                    $"Przed wykonaniem zmian należy BEZWGLĘDNIE wykonać kopię bazy danych.{ System.Environment.NewLine}" +
                    $"Aby mieć możliwość wglądu w dane przed zmianami, należy wykonać również kopię całego programu z danymi i utworzyć skrót do kopii programu. { System.Environment.NewLine}" +
                    $"WPROWADZONE ZMIANY BĘDĄ NIEODWRACALNE!{ System.Environment.NewLine}" +
                    $"{ System.Environment.NewLine}" +
                    $"Czy wprowadzić zmiany?";
           if (MessageBox.Show(message, "Pytanie", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
             {
                //pasek stanu
                StanPrzetwarzania = "Trwa przetwarzanie...";

                message = $"Czy na pewno wykonałeś kopię bazy danych?{ System.Environment.NewLine}" +
                        $"WPROWADZONE ZMIANY BĘDĄ NIEODWRACALNE!{System.Environment.NewLine}" +
                        $"{System.Environment.NewLine}" +
                        $"Czy na pewno wprowadzić zmiany?";
                if (MessageBox.Show(message, "Pytanie", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    czyDostosowac = true;
                }
                else
                {
                    czyDostosowac = false;
                }

            }
            else
            {
                czyDostosowac = false;
            }

            
            if (czyDostosowac)
            {
                // The path is joined directly to the file name, so LiderESTPath must end with a
                // separator.
                if (!CzyMoznaDostosowac(Variables.LiderESTPath))
                {
                    czyDostosowac = false;
                }
            }

            if (czyDostosowac)
            {
                // Starts a processing-log block with a newline and a line of 100 dashes, followed
                // by the database path.
                message = $"{System.Environment.NewLine}{string.Concat(Enumerable.Repeat("-", 100))}Zmiany w bazie danych: {Variables.LiderESTPath.Trim()}";
                Logger.LogPrzetwarzania(message);

                // The pre-change copy is taken before any update, so the original classification
                // is kept.
                iIloscKopiipoZmianie = pKSTUpdater.copyKSTList();
                message = "Ilość skopiowanych pozycji klasyfikacji przed zmianami w programie LiderEST: " + iIloscKopiipoZmianie.ToString().Trim();
                strKomunikat += message + System.Environment.NewLine;

                // A count of zero is treated as the adjustment having already been done, and none
                // of the update steps run.
                if (iIloscKopiipoZmianie == 0)
                {
                    czyDostosowac = false;
                    message = "Wykonano już operację dostosowania klasyfikacji do  KST 2016 i nie można wykonać jej ponownie!";
                    Logger.LogPrzetwarzania(message);
                    MessageBox.Show(message);
                }
            }

            if (czyDostosowac)
            {
                // Each updater call receives this view model. The calls run in this fixed order,
                // and each returned count is added as a line to the summary that is logged and
                // shown at the end.
                message = "Ilość pozycji w których zmieniono nazwę: " + pKSTUpdater.UpdateKSTNazwa(this).ToString().Trim();
                strKomunikat += message + System.Environment.NewLine;

                message = "Ilość dodanych pozycji: " + pKSTUpdater.InsertKSTNowe(this).ToString().Trim();
                strKomunikat += message + System.Environment.NewLine;

                message = "Ilość pozycji zablokowanych: " + pKSTUpdater.UpdateKSTBlokada(this).ToString().Trim();
                strKomunikat += message + System.Environment.NewLine;

                message = "Ilość pozycji w których zmieniono stopę amortyzacji: " + pKSTUpdater.UpdateKSTStopa(this).ToString().Trim();
                strKomunikat += message + System.Environment.NewLine;

                message = "Ilość zmienionych przyporządkowań w środkach: " + pKSTUpdater.UpdateSrodkiKST(this);
                strKomunikat += message + System.Environment.NewLine;

                Logger.LogPrzetwarzania(strKomunikat + System.Environment.NewLine + string.Concat(Enumerable.Repeat("-", 100)));

                MessageBox.Show(strKomunikat);
            }

            StanPrzetwarzania = "";
            // Rebuilds KST2016List from the database as it is now, so the window must rebind its
            // grid afterwards.
            LoadKSTItems();
        }

        /// <summary>
        /// Returns true only when kst2010.dbf exists under filePath. A missing file is written to
        /// both the processing log and the error log, and an exception also yields false.
        /// </summary>
        public bool CzyMoznaDostosowac(String filePath)
        {
            bool result = false;
            String strFilePath = filePath + "kst2010.dbf";
            
            try
            {
                
                if (System.IO.File.Exists(strFilePath))
                {
                    result = true;
                }
                else
                {
                    Logger.LogPrzetwarzania("Niedostosowana struktura bazy programu LiderEST (brak pliku KST2010.dbf)");
                    String message = "Niedostosowana struktura bazy programu LiderEST (brak pliku KST2010.dbf)";
                    Logger.ErrorLog(message);
                    MessageBox.Show(message);
                }

            }
            catch (Exception ex)
            {
                String message = $"Wystąpił problem podczas sprawdzania, czy istnieje plik KST2010 w bazie programu LiderEST: {ex.Message.Trim()}";
                Logger.ErrorLog(message);
                MessageBox.Show(message);
            }

            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// True when no item in KST2016List carries this symbol as Symbkst2016. On an empty list,
        /// All returns true, so every row would qualify.
        /// </summary>
        private bool ZnajdzPozycjeDoZablokowania(KSTLiderESTItem itemKstLiderEST)
        {
            return this.KST2016List.All(k2 => k2.Symbkst2016 != itemKstLiderEST.Symbkst);
        }


    }
}
