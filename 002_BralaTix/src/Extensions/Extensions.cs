/*
 * Generic and report extension methods: a list-membership test, and routing a report to PDF, a
 * ribbon preview or a printer.
 */
using System;
using System.Linq;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace Extensions
{
      public interface IRunReport
        {
            void ExportToPdf(String plikPDF);
      }
      public static class Extension
      {    //uniwersalna metoda sprawdzająca czy wskazany obiekt jest w liście.
        /// <summary>
        /// Uses LINQ Contains with default equality, so 3.InList(1, 2, 3) is true; a null array
        /// throws and an empty one gives false.
        /// </summary>
        public static bool InList<T>(this T item, params T[] items) 
        {
            if (items == null)
                throw new ArgumentNullException("items");

            return items.Contains(item);
        }
        //wywołaj tą metodę na myInterface
        public static void DrukujDoPDF(this IRunReport myInterface, string plikPDF)
        {
            // Exports first, then starts a process on the PDF path.
            myInterface.ExportToPdf(plikPDF);
            using (var process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = plikPDF;
                process.Start();
            }
        }
        public static void UruchomRaport2(this IRunReport myInterface, XtraReport raport, string nazwaDrukarki)
        { 
            // Unlike RaportStarter, this check is case-sensitive, so a ".pdf" path goes to the
            // printer branch as a printer name; an exported PDF is not opened.
            if (nazwaDrukarki.Contains(".PDF"))
            {
                raport.ExportToPdf(nazwaDrukarki);
            }
            else 
            {
                using (var printTool = new ReportPrintTool(raport))
                {
                    if (nazwaDrukarki == "")
                        printTool.ShowRibbonPreviewDialog();
                    else
                        printTool.Print(nazwaDrukarki);
                }
            }
        }
      }
}
