/*
 * Shows the KST2010 rows in a grid; the view model loads them in its constructor, so Grid1
 * receives the filled list.
 */
using KST2016.ViewModel;
using System.Windows;

namespace KST2016.Views
{
    public partial class KSTBeforeChange : Window
    {
        public KSTBeforeChangeViewModel ViewModel;

        public KSTBeforeChange()
        {
            InitializeComponent();
            ViewModel = new KSTBeforeChangeViewModel();
            DataContext = ViewModel;
            Grid1.ItemsSource = ViewModel.KST2010List;
        }
    }
}
