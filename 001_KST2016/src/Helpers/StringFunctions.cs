/*
 * Encodes a string as UTF-16 bytes and converts those bytes to Windows code page 1250 with
 * Encoding.Convert.
 */
using System.Text;

namespace KST2016.Helpers
{
    public static class StringFunctions
    {
        public static void GetStringInCodePage(string text)
        {
             Encoding win1250 = Encoding.GetEncoding(1250);

             Encoding utf16 = Encoding.Unicode;
             byte[] converted = utf16.GetBytes(text);

             Encoding.Convert(utf16, win1250, converted);
        }
    }
}
