/*
 * Supplies run parameters to the common libraries. The client id is the module code from the
 * application info passed in, and the session id is read lazily from the current session. UI use
 * and module-version registration are fixed to true, and display resources come from a resource
 * class. Extra assemblies to load accumulate through AddModulesToLoad.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Sage.PL.App.Interfaces;
using Sage.PL.CMNLibs.Interfaces;
using Sage.PL.Forte.Handel.ManagedExtensions;
using Lorvomex.Common.Defs;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
    public class CMNLibsRunParams : ICMNLibsRunParams
    {
        private string moduleCode;

        public CMNLibsRunParams(IApplicationInfo appInfo)
        {
            moduleCode = appInfo.ModuleCode;
        }

        public string ClientId
        {
            get { return moduleCode; }
        }

        private string sessionId;
        public string SessionId
        {
            get 
            {
                // Cached on the first read that yields a non-empty id, so later changes of the
                // current session do not alter it.
                if (string.IsNullOrEmpty(sessionId))
                    sessionId = FCommonServer.CurrentSession.SessionId;

                return sessionId;
            }
        }

        public bool UIAllowed
        {
            get { return true; }
        }

        private List<AssemblyName> moduleList = new List<AssemblyName>();
        public IEnumerable<AssemblyName> AdditionalModulesToLoad
        {
            get { return moduleList; }
        }

        public ResourceManager DisplayResources
        {
            get { return ResourcesForCMN.ResourceManager; }
        }

        public bool RegisterForteModulesVersion
        {
            get { return true; }
        }

        public void AddModulesToLoad(IEnumerable<AssemblyName> list)
        {
            // Entries already present according to List.Contains are skipped, and the insertion
            // order is preserved.
            foreach (var m in list)
                if (!moduleList.Contains(m))
                    moduleList.Add(m);
        }
    }
}
