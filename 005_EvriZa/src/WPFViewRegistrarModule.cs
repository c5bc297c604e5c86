using Microsoft.Practices.Prism.Modularity;

/// <summary>
/// The module that the bootstrapper loads after the WPF navigation UI; the views register through their own modules.
/// </summary>
public class WPFViewRegistrarModule : IModule
{
    /// <summary>
    /// Empty: the views register through their own modules, so nothing is set up here.
    /// </summary>
    public void Initialize()
    {
    }
}
