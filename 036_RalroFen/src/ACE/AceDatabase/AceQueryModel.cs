/*
 * Maps a class T to a table by reflection and compiles delegates that create instances and assign
 * member values from strings. Compile must run once before any other use, because the factory,
 * table name, members, columns and setters stay unset until then. Members holds the public,
 * non-NotMapped fields and properties of T and of every base class, but columns and setters cover
 * only those declared on T itself. A join adds the base type's columns separately.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace RalroFen.ACE.AceDatabase
{
    class AceQueryModel<T>
    {
        private Func<T> _factory;
        private Dictionary<MemberInfo, string> _columns;

        internal IReadOnlyDictionary<MemberInfo, string> Columns => _columns;

        internal string Table { get; private set; }

        internal Setter[] Setters { get; private set; }

        internal MemberInfo[] Members { get; private set; }

        internal AceQueryModel()
        {

        }

        internal void Compile()
        {
            // Needs a public parameterless constructor. Without one, GetConstructor returns null
            // and building the New expression throws.
            _factory = Expression.Lambda<Func<T>>(
                Expression.New(typeof(T).GetConstructor(Type.EmptyTypes))).Compile();

            var table = typeof(T).GetCustomAttribute<TableAttribute>();
            // Without a Table attribute, a leading "AceDb" is removed regardless of case, the rest
            // is upper-cased and "S" is appended, so AceDbOrder becomes ORDERS.
            Table = table != null ? table.Name : Regex.Replace(typeof(T).Name, "^AceDb", "", RegexOptions.IgnoreCase).ToUpper() + "S";

            var type = typeof(T);
            var properties = Enumerable.Empty<MemberInfo>();
            // Collects T's own members first, then those of each base class in turn, stopping at
            // object.
            while (type != typeof(object))
            {
                properties = properties.Concat(
                    type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                        .Where(pi => pi is PropertyInfo || pi is FieldInfo)
                        .Where(pi => pi.GetCustomAttribute<NotMappedAttribute>() == null)
                );
                type = type.BaseType;
            }
            Members = properties.ToArray();

            var currentTypeProperties = Members
                .Where(mi => mi.DeclaringType == typeof(T));
            // This must run after Members and Table are set, because GetMemberColumn checks
            // membership and prefixes the table name.
            _columns = currentTypeProperties.ToDictionary(pi => pi, GetMemberColumn);

            Setters = currentTypeProperties
                .Select(CreateSetter)
                .ToArray();
        }

        /// <summary>
        /// Compiles a delegate that takes the instance by ref and the raw string, and converts the
        /// string according to the member's type.
        /// </summary>
        internal Setter CreateSetter(MemberInfo mem)
        {
            var instance = Expression.Parameter(typeof(T).MakeByRefType());
            var value = Expression.Parameter(typeof(string));

            var memberExp = Expression.MakeMemberAccess(instance, mem);
            var type = mem is PropertyInfo ? ((PropertyInfo)mem).PropertyType : ((FieldInfo)mem).FieldType;
            Expression expression;
            if (type == typeof(bool))
            {
                // The result is true only for exactly "1"; "0", any other text and null all give
                // false.
                expression = Expression.Assign(memberExp, Expression.Equal(value, Expression.Constant("1")));
            }
            else if (type == typeof(DateTime?))
            {
                var label = Expression.Label(typeof(DateTime?));
                var ctor = type.GetConstructor(new[] { typeof(DateTime) });
                var parse = typeof(DateTime).GetMethod("TryParse", new[] { typeof(string), typeof(DateTime).MakeByRefType() });
                var date = Expression.Variable(typeof(DateTime), "date");
                var call = Expression.Call(parse, value, date);
                // When TryParse succeeds, the block returns a DateTime? wrapping the parsed date.
                // When it fails, including for a null string, control falls through to the label,
                // whose default is null.
                var block = Expression.Block(new[] {date},
                    Expression.IfThen(call, Expression.Return(label, Expression.New(ctor,date))),
                    Expression.Label(label, Expression.Convert(Expression.Constant(null), type))
                );
                expression = Expression.Assign(memberExp, block);
            }
            else if (type.IsEnum)
            {
                // Converts to the underlying type first and then casts, so "2" becomes int 2 and
                // then the enum member with value 2.
                var convertMethodCall = Expression.Call(typeof(Convert).GetMethod("ChangeType", new[] { typeof(object), typeof(Type) })
                    , value, Expression.Constant(type.GetEnumUnderlyingType()));
                expression = Expression.Assign(memberExp, Expression.Convert(convertMethodCall, type));
            }
            else if (type != typeof(string))
            {
                // Convert.ChangeType parses with the current culture, and the boxed result is
                // unboxed to the member type.
                var convertMethodCall = Expression.Call(typeof(Convert).GetMethod("ChangeType", new[] { typeof(object), typeof(Type) })
                    , value, Expression.Constant(type));
                expression = Expression.Assign(memberExp, Expression.Convert(convertMethodCall, type));
            }
            else
            {
                expression = Expression.Assign(memberExp, value);
            }

            return Expression.Lambda<Setter>(expression, instance, value).Compile();
        }

        /// <summary>
        /// Builds "TABLE.COLUMN" from the ColumnAttribute name or the upper-cased member name, so
        /// member Total on ORDERS gives ORDERS.TOTAL. Only members listed in Members are accepted,
        /// and inherited members also get this model's table prefix.
        /// </summary>
        internal string GetMemberColumn(MemberInfo memberInfo)
        {
            if (memberInfo == null)
                throw new ArgumentNullException(nameof(memberInfo));
            if (!Members.Contains(memberInfo))
                throw new InvalidOperationException($"Unknown member {memberInfo.Name}");
            var column = memberInfo.GetCustomAttribute<ColumnAttribute>();
            return $"{Table}.{(column != null ? column.Name : memberInfo.Name.ToUpper())}";
        }

        internal T CreateInstance()
        {
            return _factory();
        }

        internal delegate void Setter(ref T instance, string value);
    }
}
