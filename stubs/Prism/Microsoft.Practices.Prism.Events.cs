// Stand-in for the older Prism generation's events (Microsoft.Practices.Prism.Events); its aggregator is Prism.Events', mapped in GlobalUsings.cs.
namespace Microsoft.Practices.Prism.Events
{
    public class CompositePresentationEvent<TPayload> : global::Prism.Events.PubSubEvent<TPayload>
    {
    }
}
