using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace ValteMex.Logging
{
    /// <summary>
    /// Logger of the ValteMex products: a thin layer over log4net, named after the class that creates it.
    /// </summary>
    public class Log
    {
        private readonly log4net.ILog _log;

        /// <summary>
        /// NoInlining keeps this constructor as its own stack frame, so frame 1 really is the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Log()
        {
            // Frame 1 is whoever called this constructor, so the logger takes the creating class's
            // name; for a static field initializer that caller is the static constructor, which
            // belongs to the owning class.
            Type owner = new StackFrame(1, false).GetMethod()?.DeclaringType;
            // Falls back to Log's own type when the calling method is unavailable.
            _log = log4net.LogManager.GetLogger(owner ?? typeof(Log));
        }

        /// <summary>
        /// Configures logging from the log4net section of the given .config file.
        /// </summary>
        public static void Configure(string configFile)
        {
            // A relative path resolves against the process's current directory, not the
            // executable's folder.
            log4net.Config.XmlConfigurator.Configure(new FileInfo(configFile));
        }

        public bool IsDebugEnabled { get { return _log.IsDebugEnabled; } }
        public bool IsWarnEnabled { get { return _log.IsWarnEnabled; } }

        public void Debug(object message) { _log.Debug(message); }
        public void DebugFormat(string format, params object[] args) { _log.DebugFormat(format, args); }
        public void Info(object message) { _log.Info(message); }
        public void InfoFormat(string format, params object[] args) { _log.InfoFormat(format, args); }
        public void Warn(object message) { _log.Warn(message); }
        public void Warn(object message, Exception exception) { _log.Warn(message, exception); }
        public void WarnFormat(string format, params object[] args) { _log.WarnFormat(format, args); }
        public void Error(object message) { _log.Error(message); }
        public void Error(object message, Exception exception) { _log.Error(message, exception); }
        public void ErrorFormat(string format, params object[] args) { _log.ErrorFormat(format, args); }
        public void Fatal(object message, Exception exception) { _log.Fatal(message, exception); }

        /// <summary>
        /// Marks a block of work in the debug log: entering now, leaving when the returned scope is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDisposable Block()
        {
            // Frame 1 is the method that called Block, and its name appears in both the Entering
            // and Leaving lines.
            return new BlockScope(this, new StackFrame(1, false).GetMethod()?.Name);
        }

        /// <summary>
        /// Logs entering when created and leaving on each Dispose, so disposing twice logs leaving
        /// twice.
        /// </summary>
        private sealed class BlockScope : IDisposable
        {
            private readonly Log _owner;
            private readonly string _name;

            public BlockScope(Log owner, string name)
            {
                _owner = owner;
                _name = name;
                _owner.DebugFormat("Entering {0}", _name);
            }

            public void Dispose()
            {
                _owner.DebugFormat("Leaving {0}", _name);
            }
        }
    }
}
