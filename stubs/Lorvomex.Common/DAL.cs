// Stand-in for the Lorvomex data layer (Lorvomex.Common.DAL): transaction scope, conditions and result sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace Lorvomex.Common.DAL
{
    public sealed class TransScope : IDisposable
    {
        private readonly TransactionScope scope = new TransactionScope();

        public void Complete() => scope.Complete();

        public void Dispose() => scope.Dispose();
    }

    public enum SSOperationType
    {
        OpEqual,
        OpIn
    }

    public class DSColumn
    {
        public DSColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class CCondition
    {
        public CCondition(DSColumn column, SSOperationType operation, object value)
        {
            Column = column;
            Operation = operation;
            Value = value;
        }

        public DSColumn Column { get; }
        public SSOperationType Operation { get; }
        public object Value { get; }

        public bool Matches(object columnValue)
        {
            if (Operation == SSOperationType.OpIn)
                return ((IEnumerable)Value).Cast<object>().Any(v => Equals(v, columnValue));
            return Equals(Value, columnValue);
        }
    }

    public class DREnumerable<T> : IEnumerable<T>
    {
        private readonly List<T> rows;

        public DREnumerable(IEnumerable<T> rows)
        {
            this.rows = rows.ToList();
        }

        public IEnumerator<T> GetEnumerator() => rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => rows.GetEnumerator();
    }
}
