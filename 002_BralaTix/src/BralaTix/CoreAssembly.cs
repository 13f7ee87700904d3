/*
 * Exposes the assembly that contains CoreAssembly, and that assembly's version, as static values
 * read once.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Data.SqlClient;

namespace BralaTix
{
   public static class CoreAssembly
    {
        public static readonly Assembly Reference = typeof(CoreAssembly).Assembly;

        public static readonly System.Version Version = Reference.GetName().Version;
    }
}
