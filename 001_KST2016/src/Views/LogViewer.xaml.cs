/*
 * Shows the text of ProcessingLog.txt in a rich text box as soon as the window opens, or a fixed
 * error message if the file cannot be read.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace KST2016.Views
{
    public partial class LogViewer : Window
    {
        public LogViewer()
        {
            InitializeComponent();
            LoadLog();
        }

        private void LoadLog()
        {
            try
            {
                // The relative name is resolved against the process's current directory.
                using (StreamReader reader = new StreamReader("ProcessingLog.txt"))
                {
                    string content = reader.ReadToEnd();
                    // Clearing first removes the empty paragraph the box starts with, so the log
                    // is the only content.
                    rtbHistoriaPrzetwarzania.Document.Blocks.Clear();
                    rtbHistoriaPrzetwarzania.Document.Blocks.Add(new Paragraph(new Run(content)));
                    // Scrolls so the end of the log is in view.
                    rtbHistoriaPrzetwarzania.ScrollToEnd();
                }
            }
            catch (Exception)
            {
                // Any exception, such as a missing file, ends here and replaces the content with
                // this message.
                rtbHistoriaPrzetwarzania.Document.Blocks.Clear();
                rtbHistoriaPrzetwarzania.Document.Blocks.Add(new Paragraph(new Run("Wystąpił problem z otwarciem pliku przetwarzania danych")));
            }
        }
    }
}
