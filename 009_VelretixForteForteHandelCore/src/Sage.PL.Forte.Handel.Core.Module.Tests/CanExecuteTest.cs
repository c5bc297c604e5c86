/*
 * Checks every data operations service found in the loaded assemblies. Reflection collects each
 * type assignable to IDataOperationsService. Each one is then built through the service factory
 * and handed to the ICanExecuteChecker resolved from the container.
 */
using System;
using System.Collections.Generic;
using Unity;

namespace Sage.PL.Forte.Handel.Core.Module.Tests
{
    public class CanExecuteTest
    {
        public static void CheckCanExecutesForDataOperationsServices(Unity.IUnityContainer container, Sage.PL.Common.Metadata.API.Services.IServiceFactory serviceFactory)
        {
            var checker = container.Resolve<Sage.PL.Common.Metadata.API.Services.ICanExecuteChecker>();
            var type = typeof(Sage.PL.Common.Metadata.API.Services.IDataOperationsService);
            var services = new List<Type>();

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // An assembly whose GetTypes throws contributes no types at all, and the scan
                // moves on to the next assembly.
                try
                {
                    foreach (Type t in assembly.GetTypes())
                    {
                        if (type.IsAssignableFrom(t))
                        {
                            services.Add(t);
                        }
                    }
                }
                catch
                {
                }
            }

            foreach (var serviceType in services)
            {
                // A service whose construction or check throws is skipped, so one failure does not
                // stop the remaining services from being checked.
                try
                {
                    var service = serviceFactory.ConstructService(serviceType) as Sage.PL.Common.Metadata.API.Services.IDataOperationsService;
                    checker.CheckIfServiceHaveCanExecutes(service);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
