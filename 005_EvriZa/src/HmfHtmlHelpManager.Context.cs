/*
 * Builds an mk:@MSITStore URL that opens the page named after the context id inside the compiled
 * help file beside the program.
 */
using System;
using System.IO;

public partial class HmfHtmlHelpManager
{
    /// <summary>
    /// Plik pomocy HTML programu
    /// </summary>
    private const string HelpFileName = "Handel.chm";

    public virtual string GetHelpContextURL(uint contextId)
    {
        return string.Format("mk:@MSITStore:{0}::/{1}.htm", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HelpFileName), contextId);
    }
}
