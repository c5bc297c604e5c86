using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using System;
using System.Windows;


namespace Lorvomex.HMF.ManagedExtensions.Modularity
{
    public class CustomModuleInitializer : ModuleInitializer
    {
        public CustomModuleInitializer(IServiceLocator serviceLocator, ILoggerFacade loggerFacade)
            : base(serviceLocator, loggerFacade)
        { }

        /// <summary>
        /// Handles any exception occurred in the module Initialization process
        /// and shows the resulting error to the user.
        /// </summary>
        /// <param name="moduleInfo">The module metadata where the error happenned.</param>
        /// <param name="assemblyName">The assembly name where the exception happenned.</param>
        /// <param name="exception">The exception thrown that is the cause of the current error.</param>
        public override void HandleModuleInitializationError(ModuleInfo moduleInfo, string assemblyName, Exception exception)
        {
            try
            {
                // The base handler logs the failure and throws a wrapping exception; catching it
                // here shows the error in a dialog and keeps it from propagating further.
                base.HandleModuleInitializationError(moduleInfo, assemblyName, exception);
            }
            catch (Exception ex)
            {
                // ex.ToString() carries the wrapping exception with its inner cause and stack
                // traces, so the dialog shows full details.
                string message = string.Format("Nie udało się załadować modułu '{0}'\n\n{1}",
                                                moduleInfo.ModuleName, ex.ToString());

                // This blocks until the user clicks OK.
                MessageBox.Show(message, "Błąd ładowania modułu", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
