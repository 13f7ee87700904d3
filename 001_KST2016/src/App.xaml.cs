/*
 * Sets up the process when the application starts and undoes part of that on exit. At startup it
 * remembers the launch and calling directories, makes the executable's folder the current
 * directory, logs the assembly version, and lets a command-line argument replace the database path
 * and connection string held in Variables. On exit it logs the shutdown and restores the calling
 * directory.
 */
using System;
using System.Windows;
using KST2016.Helpers;

namespace KST2016
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Both directories are captured before anything changes, so Application_Exit can
            // restore the caller's directory later.
            katalogUruchomienia = AppDomain.CurrentDomain.BaseDirectory;
            katalogWywolania = System.IO.Directory.GetCurrentDirectory();

            try
            {

                // Logger writes to bare file names, so this makes every log file land next to the
                // executable instead of wherever the program was launched from.
                System.IO.Directory.SetCurrentDirectory(katalogUruchomienia);            
                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Trim();

                Logger.ProgramLog("Uruchomiono program v." + version);

                if (System.Environment.GetCommandLineArgs().Length > 0)
                {
                    // Each non-blank argument overwrites the previous one, so the last one wins.
                    // The argument is joined directly to "EST\\", so it must end with a separator:
                    // "c:\firma\" becomes "C:\FIRMA\EST\".
                    for (int i = 0; i != e.Args.Length; ++i)
                    {
                        if (e.Args[i].ToUpper().Trim().Length > 0)
                        {
                            Variables.LiderESTPath = e.Args[i].ToUpper().Trim() + "EST\\";
                            Variables.ConnectionString = Variables.ConnectionStringPart1 + Variables.LiderESTPath;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                string message = "Wystąpił nieoczekiwany problem podczas pracy programu: ";

                // The failure is only logged, so startup goes on with whatever path and connection
                // string Variables already held.
                Logger.ErrorLog(message + ex.Message);
                Logger.LogPrzetwarzania(message);
            }

        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Logger.ProgramLog("Zamknięto program");
            // Puts the process back in the directory it was started from.
            System.IO.Directory.SetCurrentDirectory(katalogWywolania);
        }

        private string katalogUruchomienia;
        private string katalogWywolania;
        
    }
}
