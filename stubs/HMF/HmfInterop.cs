// Stand-in for the native HMF host's interop contracts (Sage.PL.Handel.Interfaces.HmfInterop): calculator, navigator, context, factories and the IORec generators.
using System;
using System.Collections.Generic;

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    public interface IHmfAmountToWordsConverter
    {
        string AmountToWordsConverter(double amount, string currencyName);
    }

    public interface IHmfOrderFactory
    {
        IHmfOrderGenerator CreateNew();
        int Confirm(int docId, string dontLockIds);
        int CreateInvoice(int orderId);
        int CanEditDocument(int docId);
        int PublishDocument(int orderId, List<int> storeDocumentIds);
    }
    public interface IHmfOrderGenerator : IDisposable
    {
        void SetField(string name, object value);
        string GetField(string name);
        void BeginSection(string name);
        void EndSection();
        int Create();
        int Edit();
    }
    public interface IHmfPositionManager
    {
        int GetInventoryIdFromDepartmentId(int departmentId);
        void AskForProductCurrencyRate(DateTime operationDate, int sellingPriceTypeId, int[] productIds, int count);
    }
    public interface IHmfSaleDocFactory
    {
        IHmfSaleDocGenerator CreateNew();
        int Confirm(int docId, string dontLockIds);
        int CanEditDocument(int docId);
        int PublishDocument(int docId, List<int> storeDocumentIds);
    }
    /// <summary>The host's IORec record of a sale document: fields and nested sections, then Create (new document) or Edit.</summary>
    public interface IHmfSaleDocGenerator : IDisposable
    {
        void SetField(string name, object value);
        string GetField(string name);
        void BeginSection(string name);
        void EndSection();
        int Create();
        int Edit();
    }
}
namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    /// <summary>The host's IORec generator: keeps the fields and sections it is given; Create hands back the new document's id.</summary>
    public class HmfIORecGenerator : IHmfSaleDocGenerator, IHmfOrderGenerator
    {
        public class Section
        {
            public string Name { get; set; }
            public List<KeyValuePair<string, object>> Fields { get; } = new List<KeyValuePair<string, object>>();
            public List<Section> Sections { get; } = new List<Section>();

            public object this[string name] => Fields.FindLast(f => f.Key == name).Value;
        }

        private readonly Stack<Section> open = new Stack<Section>();
        private readonly int newId;

        private static int lastHostId;

        /// <summary>The next id that the host gives a new document.</summary>
        protected static int NextHostId() => System.Threading.Interlocked.Increment(ref lastHostId);

        public HmfIORecGenerator(int newId)
        {
            this.newId = newId;
            open.Push(Document);
        }

        public Section Document { get; } = new Section();

        public void SetField(string name, object value) => open.Peek().Fields.Add(new KeyValuePair<string, object>(name, value));

        public string GetField(string name) => Convert.ToString(open.Peek()[name], System.Globalization.CultureInfo.InvariantCulture);

        public void BeginSection(string name)
        {
            var section = new Section { Name = name };
            open.Peek().Sections.Add(section);
            open.Push(section);
        }

        public void EndSection() => open.Pop();

        public int Create() => newId;

        public int Edit() => 0;

        public void Dispose() { }
    }
}
