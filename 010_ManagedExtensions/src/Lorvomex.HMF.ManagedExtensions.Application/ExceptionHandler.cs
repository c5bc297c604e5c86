/*
 * Routes unhandled exceptions to a log and to the user. When a WPF Application exists, Attach
 * hooks both the domain-wide and the dispatcher handlers. Otherwise it only creates a
 * CommonApplication and returns without hooking anything. Domain-level exceptions are logged and
 * the process then exits with code 1. Dispatcher exceptions are logged first. They are then
 * dropped silently during a silent shutdown, or passed to exceptionHandler, or shown in a message
 * box, and are marked handled so the dispatcher keeps running.
 */
using System;
using System.Windows;
using System.Diagnostics;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Application;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
    public class ApplicationErrorHandler
    {
        /// <summary>
        /// Static, so the flag applies to every instance of the handler.
        /// </summary>
        public static bool IsSilentShotingDown { get; set; }

        protected IExceptionHandler exceptionHandler;
        protected IExceptionsLog exceptionsLog;

        public ApplicationErrorHandler()
        {
        }

        public void Attach()
        {
            if (System.Windows.Application.Current == null)
            {
                new CommonApplication();
                return;
            }

            AppDomain.CurrentDomain.UnhandledException += _UnhandledException;
            System.Windows.Application.Current.DispatcherUnhandledException += _DispatcherUnhandledExceptionEventHandler;
        }

        private void _UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject need not be an Exception; in that case the cast gives null and
                // null is logged. The finally block exits with code 1 even if logging throws.
                Exception ex = e.ExceptionObject as Exception;
                ExceptionsLog.LogUnhandledException(ex);
                return;
            }
            catch { return; }
            finally { Environment.Exit(1); }
        }

        void _DispatcherUnhandledExceptionEventHandler(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try { ExceptionsLog.LogUnhandledException(e.Exception); }
            catch { }

            // The exception has already been logged above before this silent path marks it
            // handled.
            if (IsSilentShotingDown)
            {
                e.Handled = true;
                return;
            }

            if (exceptionHandler != null)
                exceptionHandler.HandleException(e.Exception);
            else if (System.Windows.Application.Current.MainWindow != null)
                MessageBox.Show(System.Windows.Application.Current.MainWindow, e.Exception.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            else
                MessageBox.Show(e.Exception.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);

            e.Handled = true;
        }

        /// <summary>
        /// Nothing in this class assigns exceptionsLog, so unless a derived class sets it, each
        /// access builds a new logger on a TraceSource named "TraceSourceApp".
        /// </summary>
        protected virtual IExceptionsLog ExceptionsLog
        {
            get { return exceptionsLog ?? new ExceptionsLog(new TraceSourceLogger(new TraceSource("TraceSourceApp"))); }
        }
    }
}
