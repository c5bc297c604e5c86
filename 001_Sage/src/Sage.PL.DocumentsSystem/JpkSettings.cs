/*
 * Keeps the E-JPK sending gate type in appSettings under the key "GateType", read through
 * ConfigurationManager and written to the executable's configuration file.
 */
using System;
using System.Configuration;
using Sage.PL.ElectronicTaxDeclarations;
using Sage.PL.Security.Definitions;
using Lorvomex.Common.Defs;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// Klasa przechowuje ustawienia do przesłania dokumentu E-JPK.
    /// </summary>
    public class JpkSettings
    {
        /// <summary>
        /// Rodzaj bramki wysyłania E-JPK.
        /// </summary>
        public static GateType GateType
        {
            get
            {
                // A missing, empty or unparsable value falls back to Test; parsing ignores case
                // and, as with any Enum.TryParse, also accepts numeric text.
                GateType gateType = GateType.Test;
                string stored = ConfigurationManager.AppSettings.Get("GateType");
                GateType storedGateType;
                if (!string.IsNullOrEmpty(stored)
                    && Enum.TryParse<GateType>(stored, true, out storedGateType))
                {
                    gateType = storedGateType;
                }
                return gateType;
            }

            set
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Removing the key first makes Add store only the new value rather than joining it
                // to an existing one.
                config.AppSettings.Settings.Remove("GateType");
                config.AppSettings.Settings.Add("GateType", value.ToString());
                config.Save(ConfigurationSaveMode.Modified);
                // Drops the cached appSettings section so that the getter's next read sees the
                // saved value.
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
