/*
 * Orders the modules a directory catalog discovers so that each module loads after every module it
 * depends on. Among modules that are ready, those with a lower PriorityAttribute value load first.
 * Priorities are read in a temporary child AppDomain, which loads each module assembly, reads the
 * attribute by reflection and is then unloaded. Sort then repeatedly moves the best ready module
 * out of the base-sorted list until that list is empty.
 */
using Microsoft.Practices.Prism.Modularity;
using Sage.PL.Common.Interfaces.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Permissions;


namespace Lorvomex.HMF.ManagedExtensions.Modularity
{
    [SecurityPermission(SecurityAction.LinkDemand)]
    [SecurityPermission(SecurityAction.InheritanceDemand)]
    public class PrioritizedDirectoryModuleCatalog : DirectoryModuleCatalog
    {
        private Dictionary<string, int> GetModulePriorities(IEnumerable<ModuleInfo> modules)
        {
            var loaderDomain = BuildChildDomain(AppDomain.CurrentDomain);
            try
            {
                var type = typeof(ModulePriorityLoader);
                // The loader is created in the child domain and Unwrap returns a proxy to it, so
                // GetPriorities runs there and only the resulting dictionary comes back.
                var loader = (ModulePriorityLoader)loaderDomain.CreateInstanceFrom(type.Assembly.Location, type.FullName).Unwrap();
                return loader.GetPriorities(modules);
            }
            finally
            {
                // Unloading in finally discards the child domain and the assemblies it loaded,
                // even when reading a priority throws.
                AppDomain.Unload(loaderDomain);
            }
        }

        protected override IEnumerable<ModuleInfo> Sort(IEnumerable<ModuleInfo> modules)
        {
            var priorities = this.GetModulePriorities(modules);

            var originalList = new List<ModuleInfo>(base.Sort(modules));
            Comparison<ModuleInfo> compare = (x, y) =>
            {
                var xName = x.ModuleName;
                var yName = y.ModuleName;

                if (x.DependsOn.Contains(yName))
                {
                    return 1;
                }
                if (y.DependsOn.Contains(xName))
                {
                    return -1;
                }

                if (priorities.ContainsKey(xName) && priorities.ContainsKey(yName))
                {
                    // A lower priority value sorts earlier. Ties and missing entries return 0,
                    // which never replaces the current pick below, so the base sort order decides
                    // those cases.
                    return priorities[xName].CompareTo(priorities[yName]);
                }

                return 0;
            };

            var sortedList = new List<ModuleInfo>();
            while (originalList.Count > 0)
            {
                // Takes the first module none of whose dependencies are still in the list; if
                // every remaining module still waits on another remaining one, First throws
                // InvalidOperationException.
                var next = originalList.First(m => !m.DependsOn.Any(d => originalList.Any(o => o.ModuleName == d)));
                foreach (var candidate in originalList)
                {
                    // A candidate replaces the pick only if it is ready itself and compares
                    // strictly lower. Example: with remaining [C, B], where C has no attribute
                    // (int.MaxValue) and B has priority 1, next starts as C; B then compares lower
                    // and is ready, so B is taken before C.
                    if (compare(candidate, next) < 0 && !candidate.DependsOn.Any(d => originalList.Any(o => o.ModuleName == d)))
                    {
                        next = candidate;
                    }
                }

                originalList.Remove(next);
                sortedList.Add(next);
            }

            return sortedList;
        }

        // loader created in a child application domain
        private class ModulePriorityLoader : MarshalByRefObject
        {
            public Dictionary<string, int> GetPriorities(IEnumerable<ModuleInfo> modules)
            {
                var result = new Dictionary<string, int>();
                var assemblyLocations = new Dictionary<string, Assembly>();

                foreach (var module in modules)
                {
                    if (module.Ref == null)
                    {
                        // A module without an assembly path gets priority 0, which places it ahead
                        // of modules with a positive priority.
                        result.Add(module.ModuleName, 0);
                    }
                    else
                    {
                        if (!assemblyLocations.ContainsKey(module.Ref))
                        {
                            assemblyLocations.Add(module.Ref, Assembly.LoadFrom(module.Ref));
                        }

                        // Finds the exported type whose assembly-qualified name matches ModuleType
                        // (First throws if none does), then reads attribute metadata without
                        // constructing the attribute, matching the attribute by full type name
                        // rather than by type identity.
                        var customAttribute =
                            assemblyLocations[module.Ref].GetExportedTypes().Where(t => t.AssemblyQualifiedName.Equals(module.ModuleType, StringComparison.Ordinal))
                                .First()
                                .GetCustomAttributesData()
                                    .FirstOrDefault(cad => cad.Constructor.DeclaringType.FullName == typeof(PriorityAttribute).FullName);

                        int priority;
                        if (customAttribute != null)
                        {
                            priority = ((int)customAttribute.ConstructorArguments[0].Value);
                        }
                        else
                        {
                            // A module without the attribute gets int.MaxValue, so it loads after
                            // every prioritized module that is ready at the same time.
                            priority = int.MaxValue;
                        }

                        result.Add(module.ModuleName, priority);
                    }
                }

                return result;
            }
        }
    }
}
