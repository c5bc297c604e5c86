// Stand-in for the suite's Sage.PL.Common.Interfaces.UserSettings: declarations that the first commit uses.

namespace Sage.PL.Common.Interfaces.UserSettings
{
    public interface IApplicationRootUserSettings
    {
    }

    public interface IUserSettingsViewer
    {
    }

}
