// Stand-in for the company's SQL Server database: the rows of each table kept in memory; the repositories' stand-ins read and write them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Sage.PL.Common
{
    /// <summary>The company database: a table per row type; a row type without an id is kept with its key in a tuple.</summary>
    public static class CompanyDatabase
    {
        private static readonly ConcurrentDictionary<Type, IList> tables = new ConcurrentDictionary<Type, IList>();

        public static List<T> Table<T>() => (List<T>)Table(typeof(T));

        internal static IList Table(Type rowType) =>
            tables.GetOrAdd(rowType, t => (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(t)));
    }
}
