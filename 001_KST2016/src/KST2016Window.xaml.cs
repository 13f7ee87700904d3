/*
 * Main window that shows the comparison built by KST2016ViewModel in grdGrid1. The constructor
 * loads the items, binds the view model and puts the database path in the title. The adjust button
 * runs the update and then rebinds the grid. Menu items open the log viewer and the pre-change
 * list. The info button opens a PDF through Process.
 */
using KST2016.Helpers;
using KST2016.Views;
using System.Diagnostics;
using System.Windows;

namespace KST2016
{
    /// <summary>
    /// Interaction logic for KST2016Window.xaml
    /// </summary>
    public partial class KST2016Window : Window
    {
        KST2016ViewModel viewModel = new KST2016ViewModel();

        public KST2016Window()
        {
            InitializeComponent();

            string productVersion = FileVersionInfo
                .GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)
                .ProductVersion;

            this.Title = "Dostosowanie klasyfikacji w programie LiderEST do KST 2016 wer." + productVersion + "    (baza: " + Variables.LiderESTPath.Trim() + ")";

            // Items are loaded before binding, so the counters and grid show data as soon as the
            // window appears.
            viewModel.LoadKSTItems();
            this.DataContext = viewModel;
            this.grdGrid1.ItemsSource = viewModel.KST2016List;
        }

        private void btnWymien_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DostosujDoKST2016();
            // DostosujDoKST2016 ends by replacing KST2016List with a new collection, so the grid
            // must be pointed at it again.
            this.grdGrid1.ItemsSource = viewModel.KST2016List;
        }

        private void menuPokazLog_Click(object sender, RoutedEventArgs e)
        {
            LogViewer frm1 = new LogViewer();
            frm1.Show();
        }

        private void menuKSTBeforeChange_Click(object sender, RoutedEventArgs e)
        {
            KSTBeforeChange frm1 = new KSTBeforeChange();
            frm1.Show();
        }

        private void menuKSTZmianaNazwy_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IloscZmianNAZWA = 5;
        }

        private void btnInformacje_Click(object sender, RoutedEventArgs e)
        {
            // This relative path resolves against the current directory, which App sets to the
            // executable's folder at startup.
            string file = "pdf\\LiderEST_opis_zmian_9_50.pdf";
            try
            {
                using (Process proc = new Process())
                {
                    ProcessStartInfo psi = new ProcessStartInfo(file);
                    proc.StartInfo = psi;
                    proc.Start();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Wystąpił problem z otwarciem pliku pdf: " + $"{ex.Message}. Nazwa pliku: {file}");
            }
        }
      
    }
}
