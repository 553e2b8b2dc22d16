/*
 * Runs a SELECT against the engine and turns each fetched row into a T. The constructor copies the
 * model's table, column map and setter list, so Join and Where can extend this query without
 * changing the shared model. Nothing reaches the engine until the query is enumerated. Each
 * enumeration issues a new Select, creates one T per row and fills it by calling setter i with the
 * value of column i.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;

namespace RalroFen.ACE.AceDatabase
{
    class AceQuery<T> : IEnumerable<T>
    {
        private readonly AccessEngine _ace;
        private readonly AceQueryModel<T> _model;
        private readonly CancellationToken _cancellationToken;

        private string _tables;
        /// <summary>
        /// Maps members to qualified columns. Its values, in order, form the select list, and Where
        /// looks up parameter members here.
        /// </summary>
        private Dictionary<MemberInfo, string> _columns;
        /// <summary>
        /// The setter at index i fills the member read from column i, so this list must stay in the
        /// same order as the column values.
        /// </summary>
        private List<AceQueryModel<T>.Setter> _setters;
        /// <summary>
        /// Stays null until Where is called, and is passed to Select as it is.
        /// </summary>
        private string _where;

        internal AceQuery(AccessEngine ace, AceQueryModel<T> model, CancellationToken cancellationToken)
        {
            if (ace == null)
                throw new ArgumentNullException(nameof(ace));
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            _ace = ace;
            _model = model;
            _cancellationToken = cancellationToken;

            _tables = model.Table;

            _columns = model.Columns.ToDictionary(m => m.Key, m => m.Value);
            _setters = new List<AceQueryModel<T>.Setter>(model.Setters);
        }

        /// <summary>
        /// Appends the base type's columns and setters after the existing ones. Joining the same
        /// base twice throws from Dictionary.Add because the keys repeat.
        /// </summary>
        internal AceQuery<T> Join<TBase>(Expression<Func<T, TBase, bool>> on)
        {
            if (!typeof(T).IsSubclassOf(typeof(TBase)))
                throw new NotSupportedException("Only base-class table joins are supported");
            var baseModel = AceExtensions.GetQueryModel<TBase>();

            var inlineTransaltor = new JoinTranslator<T, TBase>(_model, baseModel, _tables);
            _tables = inlineTransaltor.Translate(on);

            foreach (var pair in baseModel.Columns)
            {
                _columns.Add(pair.Key, pair.Value);
            }

            // These setters come from T's model, so they write through a ref T into members
            // declared in TBase.
            _setters.AddRange(baseModel.Members.Select(_model.CreateSetter));

            return this;
        }

        /// <summary>
        /// Each call replaces _where, so only the last filter applies. Any translation failure,
        /// including a null result, surfaces as NotSupportedException with the cause as its inner
        /// exception.
        /// </summary>
        internal AceQuery<T> Where(Expression<Func<T, bool>> where)
        {
            try
            {
                var whereTranslator = new WhereTranslator<T>(_columns);
                var whereString = whereTranslator.Translate(where);
                if (whereString == null)
                    throw new Exception("Try specify where clause with a string or modify translator logic");
                _where = whereString;
                return this;
            }
            catch (Exception ex)
            { 
                throw new NotSupportedException("Unable to translate where expression", ex);
            }
        }

        /// <summary>
        /// This is an iterator, so the body runs only when enumeration starts. The engine query
        /// stays open until enumeration ends or the enumerator is disposed, and cancellation is
        /// checked before the query and before each row.
        /// </summary>
        private IEnumerable<T> execute(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (ACEQuery query = new ACEQuery(_ace))
            {
                var columns = string.Join(", ", _columns.Values);
                var tables = _tables;
                var where = _where;
                var setters = _setters.ToArray();
                _ace.CheckReturnCode(query.Select(columns, tables, where));
                while (query.FetchNextRow())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    T dbObject = _model.CreateInstance();
                    var nColumns = query.GetNumColumns();
                    for (var i = 0; i < nColumns; i++)
                    {
                        var columnValue = new ACEColumnValue();
                        _ace.CheckReturnCode(query.GetRowData(i, columnValue));
                        // A null column value reaches the setter as a null string.
                        setters[i].Invoke(ref dbObject, columnValue.isNull ? null : columnValue.value);
                    }
                    yield return dbObject;
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Uses the token given at construction.
            return execute(_cancellationToken).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

}
