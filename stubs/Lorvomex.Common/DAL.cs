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
        OpIn,
        Equal,
        In,
        MatchRegex
    }

    public enum SSLogic
    {
        And,
        Or
    }

    /// <summary>A condition that a row (given by its column values) meets or not.</summary>
    public interface ICondition
    {
        bool Matches(Func<object, object> columnValue);
    }

    public interface IJoinCriteria
    {
    }

    public class DSColumn
    {
        public DSColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class CCondition : ICondition
    {
        private readonly ICondition[] parts;

        public CCondition(DSColumn column, SSOperationType operation, object value)
        {
            Column = column;
            Operation = operation;
            Value = value;
        }

        public CCondition(SSLogic logic, params ICondition[] parts)
        {
            Logic = logic;
            this.parts = parts;
        }

        public SSLogic Logic { get; }

        /// <summary>Checks a row; <paramref name="columnValue"/> gives the value of a column (<see cref="Column"/>) of the row.</summary>
        public virtual bool Matches(Func<object, object> columnValue)
        {
            if (parts != null)
                return Logic == SSLogic.And ? parts.All(p => p.Matches(columnValue)) : parts.Any(p => p.Matches(columnValue));
            object value = columnValue(Column);
            switch (Operation)
            {
                case SSOperationType.In:
                    return ((IEnumerable)Value).Cast<object>().Any(v => Equals(v, value));
                case SSOperationType.Equal:
                    return Equals(Value, value);
                case SSOperationType.MatchRegex:
                    return value != null && System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(value), Convert.ToString(Value));
                default:
                    return Matches(value);
            }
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
