// Stand-in for the suite's Sage.PL.Common.Metadata.API.Interfaces: declarations that the first commit uses.

namespace Sage.PL.Common.Metadata.API.Interfaces
{
    public interface IDataOperationsMerger
    {
    }

    public interface IXslTransformExtension
    {
    }

    public interface IDeliveryNumeration
    {
    }
}

namespace Sage.PL.Common.Metadata.API.Interfaces
{
    [global::System.Flags]
    public enum PreallocateKind
    {
        None = 0,
        PreallocateOnLogon = 1,
        PreallocateOnCardIndexOpen = 2,
        RevertOnClose = 4
    }

    /// <summary>The pool of metadata forms: the data names whose forms are kept, with how they are preallocated.</summary>
    public interface IMetadataViewPool
    {
        void RegisterDataName(string dataName, PreallocateKind preallocateKind, global::System.Func<global::System.Collections.Generic.Dictionary<string, object>> parametersFactory, ushort minimum, ushort maximum, ushort preallocated);
    }

    /// <summary>Keeps the data names whose forms are pooled, with how they are preallocated.</summary>
    public class MetadataViewPool : IMetadataViewPool
    {
        private readonly global::System.Collections.Generic.Dictionary<string, PreallocateKind> dataNames = new global::System.Collections.Generic.Dictionary<string, PreallocateKind>();

        public void RegisterDataName(string dataName, PreallocateKind preallocateKind, global::System.Func<global::System.Collections.Generic.Dictionary<string, object>> parametersFactory, ushort minimum, ushort maximum, ushort preallocated) =>
            dataNames[dataName] = preallocateKind;
    }
}
