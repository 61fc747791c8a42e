/*
 * Installs and runs a Windows service that hosts the TFTP server. Because of RunInstaller, install
 * tooling picks up the installer class, which registers the service to run under the LocalSystem
 * account. The service class starts the shared server instance on a background task in OnStart. If
 * that task faults, it logs the error and stops the service; OnStop stops the same instance. Run
 * calls OnStart directly, so the server can start without the service control manager.
 */
using System;
using ValteMex.Logging;
using System.Diagnostics;
using System.ServiceProcess;
using System.Configuration.Install;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TFTPServer.Service
{
    /// <summary>
    /// RunInstaller(true) lets install tooling create this class and apply the two installers added
    /// in InitializeComponent.
    /// </summary>
    [RunInstaller(true)]
    public class TFTPServiceInstaller : System.Configuration.Install.Installer
    {
        public TFTPServiceInstaller()
        {
            InitializeComponent();
        }

        #region Dispose

        // Override Dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.TFTPServProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.TFTPServInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // TFTPServProcessInstaller
            // 
            this.TFTPServProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.TFTPServProcessInstaller.Password = null;
            this.TFTPServProcessInstaller.Username = null;
            // 
            // TFTPServInstaller
            // 
            this.TFTPServInstaller.Description = "ValteMex TFTP Server";
            this.TFTPServInstaller.DisplayName = "ValteMex TFTP Server";
            this.TFTPServInstaller.ServiceName = "ValteMex TFTP Server";
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
																					  this.TFTPServProcessInstaller,
																					  this.TFTPServInstaller});
        }
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller TFTPServProcessInstaller;
        private System.ServiceProcess.ServiceInstaller TFTPServInstaller;

        #endregion

    }

    public class TFTPService : System.ServiceProcess.ServiceBase
    {
        #region Constructors
        public TFTPService()
        {
            // This call is required by the Windows.Forms Designer.				
            InitializeComponent();
        }

        /// <summary>
        /// Passes null as the arguments, which OnStart never reads.
        /// </summary>
        internal void Run()
        {
            OnStart(null);
        }

        #region OnStart Methods
        protected override void OnStart(string[] args)
        {
            // StartNew returns at once, so OnStart does not block while Start runs. The
            // continuation runs only when Start throws: it logs the task's aggregated exception
            // and stops the service.
            new TaskFactory()
                .StartNew(() => TFTPServer.Current.Start())
                .ContinueWith(t =>
                {
                    __log.Error("TFTP Server failed to start, due to the following error", t.Exception);
                    Stop();
                },
                    TaskContinuationOptions.OnlyOnFaulted
                );
        }
        #endregion OnStart Methods

        #region OnStop Method
        protected override void OnStop()
        {
            try
            {
                TFTPServer.Current.Stop();
            }
            catch (Exception e)
            {
                __log.Error("TFTP Server failed to stop, due to the following error", e);
                // Rethrowing after logging passes the stop failure on to ServiceBase instead of
                // swallowing it.
                throw;
            }
        }
        #endregion

        #region Custom Commands
        protected override void OnCustomCommand(int command)
        {
            // Any command number is only logged as a warning; none changes server state.
            __log.WarnFormat("TFTP Server Custom Command {0} invoked", command);
        }
        #endregion Custom Commands

        #endregion Constructors

        #region Dispose

        // Override Dispose to clean up the component list.

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Components

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mEventLog = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.mEventLog)).BeginInit();
            this.ServiceName = "TFTP Service";
            ((System.ComponentModel.ISupportInitialize)(this.mEventLog)).EndInit();

        }
        private System.ComponentModel.IContainer components;
        private System.Diagnostics.EventLog mEventLog;

        /// <summary>
        /// Static, so every service instance writes through this one logger.
        /// </summary>
        private static readonly Log __log = new Log();

        #endregion Components
    }
}
