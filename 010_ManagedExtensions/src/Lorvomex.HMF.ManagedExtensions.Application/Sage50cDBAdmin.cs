using Sage.PL.Administration.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
     /// <summary>
     /// Administracja bazami danych Sage50c; moduł administracji korzysta z niej.
     /// </summary>
     public class Sage50cDBAdmin : IDBAdmin
     {
     }
}
