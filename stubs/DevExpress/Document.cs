// Stand-in for DevExpress.XtraPrinting (a report renderer is not rebuilt here): a report's
// document as lines of text, written to a plain PDF file or to a text file for a printer.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DevExpress.XtraPrinting
{
    public class TextDocument
    {
        private const int LinesPerPage = 50;

        // Helvetica glyphs for the Polish letters, given the codes 128 and up in the font's encoding.
        private const string PolishLetters = "ąćęłńóśźżĄĆĘŁŃÓŚŹŻ";
        private static readonly string[] PolishGlyphs =
        {
            "aogonek", "cacute", "eogonek", "lslash", "nacute", "oacute", "sacute", "zacute", "zdotaccent",
            "Aogonek", "Cacute", "Eogonek", "Lslash", "Nacute", "Oacute", "Sacute", "Zacute", "Zdotaccent"
        };

        public TextDocument(IEnumerable<string> lines)
        {
            Lines = lines.ToList();
        }

        public IList<string> Lines { get; }

        public void WriteText(string path)
        {
            File.WriteAllLines(path, Lines, Encoding.UTF8);
        }

        /// <summary>Writes the lines as A4 pages of Helvetica text, 50 lines a page.</summary>
        public void WritePdf(string path)
        {
            var pages = new List<List<string>>();
            for (int i = 0; i == 0 || i < Lines.Count; i += LinesPerPage)
                pages.Add(Lines.Skip(i).Take(LinesPerPage).ToList());

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content for each page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding << /Type /Encoding /BaseEncoding /WinAnsiEncoding /Differences [128 /"
                    + string.Join(" /", PolishGlyphs) + "] >> >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder("BT /F1 10 Tf 14 TL 50 800 Td\n");
                foreach (string line in pages[i])
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");

            // Every character is one byte (Latin-1), so the offsets counted in characters hold.
            File.WriteAllBytes(path, Encoding.GetEncoding("ISO-8859-1").GetBytes(pdf.ToString()));
        }

        private static string Escape(string line)
        {
            var sb = new StringBuilder();
            foreach (char c in line)
            {
                int polish = PolishLetters.IndexOf(c);
                if (polish >= 0)
                    sb.Append((char)(128 + polish));
                else if (c == '(' || c == ')' || c == '\\')
                    sb.Append('\\').Append(c);
                else
                    sb.Append(c >= ' ' && c < 256 ? c : '?');
            }
            return sb.ToString();
        }
    }
}
