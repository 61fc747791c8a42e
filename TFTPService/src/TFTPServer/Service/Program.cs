using System;
using System.ServiceProcess;
using System.Windows.Forms;
using ValteMex.Logging;
using TFTPServer.Service;


namespace TFTPServer.Service
{
    static class Program
    {
        private static void Main(string[] args)
        {
            // Registered before anything else so failures anywhere below still reach the log.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionHandler);

            try
            {
                bool RunAsService = true;
                // Only the single argument "noservice" selects console mode; anything else runs as
                // a Windows service.
                if ((args.Length == 1) && (args[0] == "noservice"))
                {
                    __log.Debug("Run as console");
                    RunAsService = false;
                }

                // very early log
                LoggingHelper.SetupLogging();

                if (RunAsService)
                {
                    ServiceBase.Run(new ServiceBase[] { new TFTPService() });
                }
                else
                {
                    TFTPService service = new TFTPService();
                    service.Run();
                    
                    // With no form, this runs a message loop that keeps the console process alive
                    // until Application.Exit.
                    System.Windows.Forms.Application.Run();
                }
            }
            catch (Exception ex)
            {
                __log.Fatal("TFTP Server has encountered a critical error and was forced to be stopped.", ex);
                // Rethrown after logging so the process still terminates with the failure.
                throw;
            }
        }

        /// <summary>
        ///     Prevent silent crash of unhandled exception
        /// </summary>
        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            __log.Fatal("AppDomain.UnhandledExceptionHandler caught:", (Exception)e.ExceptionObject);
        }

        private static readonly Log __log = new Log();
    }
}
