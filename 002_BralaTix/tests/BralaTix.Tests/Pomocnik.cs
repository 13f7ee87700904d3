using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

// The library writes its logs and files to the working folder, which each test sets.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BralaTix.Tests
{
    /// <summary>Each test runs in a new empty working folder, with files written into it.</summary>
    public abstract class TestWFolderze : IDisposable
    {
        private readonly string poprzedniFolder = Environment.CurrentDirectory;
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "BralaTix.Tests", Guid.NewGuid().ToString("N"));

        protected TestWFolderze()
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = poprzedniFolder;
            Directory.Delete(Folder, true);
        }

        /// <summary>A parameters file (/VFPData/ckontrole with nazwa and wartosc) in the folder.</summary>
        protected string PlikParametrow(params string[] nazwyIWartosci)
        {
            var xml = new StringBuilder("<VFPData>");
            for (int i = 0; i < nazwyIWartosci.Length; i += 2)
                xml.Append("<ckontrole><nazwa>").Append(nazwyIWartosci[i]).Append("</nazwa><wartosc>")
                   .Append(nazwyIWartosci[i + 1]).Append("</wartosc></ckontrole>");
            string plik = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(plik, xml.Append("</VFPData>").ToString());
            return plik;
        }
    }

    public static class Okna
    {
        /// <summary>
        /// Runs an action that opens modal windows; answers each window, in order, with the given
        /// result (Cancel past them) and returns their titles and texts, one string a window.
        /// </summary>
        public static string[] Zamykaj(Action akcja, params DialogResult[] odpowiedzi) => Zamykaj(akcja, null, odpowiedzi);

        /// <summary>The same, typing a text into each window's first text box before answering.</summary>
        public static string[] Zamykaj(Action akcja, string wpisz, params DialogResult[] odpowiedzi)
        {
            var teksty = new List<string>();
            var odpowiedziane = new HashSet<Form>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form okno = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !odpowiedziane.Contains(f));
                    if (okno == null)
                        return;
                    odpowiedziane.Add(okno);
                    FieldInfo trescPola = okno.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    string tresc = trescPola != null ? (string)trescPola.GetValue(okno) : string.Join("\n", Wszystkie(okno).OfType<TextBox>().Select(t => t.Text));
                    DialogResult odpowiedz = teksty.Count < odpowiedzi.Length ? odpowiedzi[teksty.Count] : DialogResult.Cancel;
                    teksty.Add(okno.Text + "\n" + tresc);
                    if (wpisz != null)
                        Wszystkie(okno).OfType<TextBox>().First().Text = wpisz;
                    Button przycisk = Wszystkie(okno).OfType<Button>().FirstOrDefault(b => b.DialogResult == odpowiedz);
                    if (przycisk != null)
                        przycisk.PerformClick();
                    else
                        okno.DialogResult = odpowiedz;
                };
                timer.Start();
                akcja();
            }
            return teksty.ToArray();
        }

        private static IEnumerable<Control> Wszystkie(Control rodzic) =>
            rodzic.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Wszystkie(c)));
    }
}
