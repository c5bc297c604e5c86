/*
 * Gets the help index URL by passing a fixed context ID to GetHelpContextURL.
 */
using Sage.PL.Handel.Interfaces.HmfInterop;

public partial class HmfHtmlHelpManager : IHmfHtmlHelpManager
{
    public virtual string GetHelpIndexURL()
    {
        return GetHelpContextURL(161572u);
    }
}
