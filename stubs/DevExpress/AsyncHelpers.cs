// Stand-in for DevExpress's asynchronous data helpers (DevExpress.Data.Async.Helpers): the proxy of a row read on another thread.
namespace DevExpress.Data.Async.Helpers
{
    public class ReadonlyThreadSafeProxyForObjectFromAnotherThread
    {
        public ReadonlyThreadSafeProxyForObjectFromAnotherThread(object originalRow)
        {
            OriginalRow = originalRow;
        }

        public object OriginalRow { get; }
    }
}
