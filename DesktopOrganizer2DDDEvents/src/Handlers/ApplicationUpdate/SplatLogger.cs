/*
 * Adapts Splat's logger interface onto a single log4net ILog. Each Write overload ends in the
 * overload that takes an exception, a message and a level, which picks the log4net method for that
 * level.
 */
using System;
using log4net;
using Splat;

namespace DesktopOrganizer2.DDD.Handlers.ApplicationUpdate
{
    /// <summary>
    /// Writes the update's Splat logging into log4net. Internal, so the container does not
    /// register it.
    /// </summary>
    internal class SplatLogger : Splat.ILogger
    {
        private readonly ILog _log;

        /// <summary>
        /// The ILog passed in decides where lines go, and its enabled flags decide the Level
        /// reported to Splat.
        /// </summary>
        public SplatLogger(ILog log)
        {
            _log = log;
        }

        /// <summary>
        /// The lowest level log4net writes.
        /// </summary>
        public LogLevel Level =>
            _log.IsDebugEnabled ? LogLevel.Debug :
            _log.IsInfoEnabled ? LogLevel.Info :
            _log.IsWarnEnabled ? LogLevel.Warn :
            _log.IsErrorEnabled ? LogLevel.Error : LogLevel.Fatal;

        public void Write(string message, LogLevel logLevel)
        {
            // Passing a null exception makes log4net write the message on its own.
            Write(null, message, logLevel);
        }

        public void Write(Exception exception, string message, LogLevel logLevel)
        {
            // Debug through Error map one to one; Fatal and any other level fall to default and
            // are written as Fatal.
            switch (logLevel)
            {
                case LogLevel.Debug:
                    _log.Debug(message, exception);
                    break;
                case LogLevel.Info:
                    _log.Info(message, exception);
                    break;
                case LogLevel.Warn:
                    _log.Warn(message, exception);
                    break;
                case LogLevel.Error:
                    _log.Error(message, exception);
                    break;
                default:
                    _log.Fatal(message, exception);
                    break;
            }
        }

        public void Write(string message, Type type, LogLevel logLevel)
        {
            // The type's short name is put in front, so a message "started" from type Foo is
            // written as "Foo: started".
            Write(null, type.Name + ": " + message, logLevel);
        }

        public void Write(Exception exception, string message, Type type, LogLevel logLevel)
        {
            Write(exception, type.Name + ": " + message, logLevel);
        }
    }
}
