// Stand-in for the suite's Sage.PL.Handel.ApplicationLayer.UserSettings: declarations that the first commit uses.

namespace Sage.PL.Handel.ApplicationLayer.UserSettings
{
    public class KsefSettingsControl
    {
    }

    public class HmUserSettings : global::Sage.PL.Common.Interfaces.UserSettings.IApplicationRootUserSettings
    {
    }

    public class UserSettingsViewer : global::Sage.PL.Common.Interfaces.UserSettings.IUserSettingsViewer
    {
    }
}
