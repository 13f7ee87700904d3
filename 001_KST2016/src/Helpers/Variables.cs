/*
 * Holds the Lider EST folder path, read from application settings, and the Visual FoxPro OLE DB
 * connection string that points at it.
 */
using System;

namespace KST2016.Helpers
{
    public class Variables
    {


        //ustawiam ścieżkę programu Lider EST
        public static string LiderESTPath { get; set; } = KST2016.Properties.Settings.Default.LiderESTPath.Trim() + "EST\\";

        public static readonly string ConnectionStringPart1 = @"Provider=VFPOLEDB;DELETED=TRUE;CODEPAGE=1250;Collating Sequence=MACHINE;ANSI=TRUE;Data Source=";
        /// <summary>
        /// Static initializers run in textual order, so LiderESTPath is already set here; assigning
        /// LiderESTPath later does not change this value.
        /// </summary>
        public static string ConnectionString { get; set; } = ConnectionStringPart1 + LiderESTPath;
    }
}
