/*
 * Window bound directly to the template list deserialized by kstReader. Its adjust button only
 * runs KSTUpdater.copyKSTList and shows how many positions were copied.
 */
using System;


using System.Windows;
using System.Windows.Controls;
using System.Data.OleDb;
using System.Data;// DataTable ;
using System.Xml.Serialization;



namespace KST2016
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private KstList viewModel = new KstList();

        public MainWindow()
        {
            InitializeComponent();

            
            KST2016.kstReader pKstReader = new kstReader();
            // If deserialization fails, kstReader has shown the error and returns an empty
            // KstList, so the window binds to an empty template.
            viewModel = pKstReader.ReadKSTFromXMLFile();
            this.DataContext = viewModel;
        }

        private void cmdReadDate_Click(object sender, RoutedEventArgs e)
        {
            KST2016.kstReader pKstReader = new kstReader();
            pKstReader.ReadKSTFromXMLFile();
        }

        private void btnWymien_Click(object sender, RoutedEventArgs e)
        {
            KSTUpdater pKSTUpdater = new KSTUpdater();
            // The count returned by copyKSTList is shown as text.
            MessageBox.Show("Ilość pozycji skopiowanych: " + pKSTUpdater.copyKSTList().ToString().Trim());
        }

        private void btnSrodkiZmiana_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnUsunZablokowne_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
