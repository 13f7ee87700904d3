// Stand-in for DevExpress.XtraReports.UI (a report engine and its designer are not rebuilt here):
// a report's document is made of its parameters and the records of its XML data file; the
// preview and the designer are plain WinForms windows, and a printer is a text file.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        private TextDocument document;

        public bool ShowPrintMarginsWarning { get; set; } = true;
        public bool ShowPrintStatusDialog { get; set; } = true;
        public bool RequestParameters { get; set; } = true;
        public string XmlDataPath { get; set; } = "";
        public ParameterCollection Parameters { get; } = new ParameterCollection();

        /// <summary>The document made by the last CreateDocument, made now if there is none.</summary>
        internal TextDocument Document
        {
            get
            {
                if (document == null)
                    CreateDocument();
                return document;
            }
        }

        /// <summary>One line a parameter (name: value), then one line a record of the XML data file:
        /// the texts of the record's fields, separated by " | ".</summary>
        public void CreateDocument()
        {
            var lines = new List<string> { GetType().Name };
            lines.AddRange(Parameters.All.Select(p => p.Name + ": " + p.Value));
            if (!string.IsNullOrEmpty(XmlDataPath) && File.Exists(XmlDataPath))
            {
                var xml = new XmlDocument { XmlResolver = null };
                xml.Load(XmlDataPath);
                foreach (XmlElement record in xml.DocumentElement.ChildNodes.OfType<XmlElement>())
                    lines.Add(string.Join(" | ", record.ChildNodes.OfType<XmlElement>().Select(f => f.InnerText.Trim())));
            }
            document = new TextDocument(lines);
        }

        public void ExportToPdf(string path)
        {
            Document.WritePdf(path);
        }

        /// <summary>Shows the report's name and parameters in a modal window.</summary>
        public void ShowDesignerDialog()
        {
            ReportWindow.Show("Report Designer: " + GetType().Name,
                Parameters.All.Select(p => p.Name + " (" + p.Type.Name + ") = " + p.Value));
        }
    }

    public class ReportPrintTool : System.IDisposable
    {
        private readonly XtraReport report;

        public ReportPrintTool(XtraReport report)
        {
            this.report = report;
        }

        /// <summary>The stand-in holds no window or printer between calls, so there is nothing to release.</summary>
        public void Dispose()
        {
        }

        public bool AutoShowParametersPanel { get; set; } = true;

        public void ShowPreviewDialog()
        {
            ReportWindow.Show("Print Preview", report.Document.Lines);
        }

        public void ShowRibbonPreviewDialog()
        {
            ShowPreviewDialog();
        }

        /// <summary>Prints to a text file named after the printer, in the working folder.</summary>
        public void Print(string printerName)
        {
            string fileName = string.Concat(printerName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            report.Document.WriteText(fileName + ".txt");
        }

        /// <summary>Asks for a printer's name in a modal dialog and prints to it; false when cancelled.</summary>
        public bool PrintDialog()
        {
            using (var form = new Form { Text = "Print", Width = 360, Height = 130, StartPosition = FormStartPosition.CenterScreen })
            {
                var printer = new TextBox { Name = "printer", Location = new Point(10, 10), Width = 320 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(170, 45) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, 45) };
                form.Controls.AddRange(new Control[] { printer, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog() != DialogResult.OK || printer.Text.Trim() == "")
                    return false;
                Print(printer.Text.Trim());
                return true;
            }
        }
    }

    internal static class ReportWindow
    {
        public static void Show(string title, IEnumerable<string> lines)
        {
            using (var form = new Form { Text = title, Width = 700, Height = 500, StartPosition = FormStartPosition.CenterScreen })
            {
                form.Controls.Add(new TextBox
                {
                    Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
                    Font = new Font(FontFamily.GenericMonospace, 10), Lines = lines.ToArray()
                });
                form.ShowDialog();
            }
        }
    }
}
