// Stand-in for SQLite.Net-PCL's TableMapping: how a class maps to a table, read from the SQLite.Net.Attributes.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using SQLite.Net.Attributes;

namespace SQLite.Net
{
    public class TableMapping
    {
        private static readonly ConcurrentDictionary<Type, TableMapping> Mappings = new ConcurrentDictionary<Type, TableMapping>();

        internal static TableMapping For(Type type) => Mappings.GetOrAdd(type, t => new TableMapping(t));

        /// <summary>Table name = class name; columns = public instance properties with a public getter and setter, less [Ignore].</summary>
        public TableMapping(Type type)
        {
            MappedType = type;
            // The table name is always the class name in this stub, whereas SQLite.Net's
            // TableMapping takes the name from a [Table] attribute when the class has one.
            TableName = type.Name;
            Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty)
                .Where(p => p.GetMethod != null && p.GetMethod.IsPublic && p.SetMethod != null && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0)
                .Where(p => !p.IsDefined(typeof(IgnoreAttribute), true))
                .Select(p => new Column(p))
                .GroupBy(c => c.Name, StringComparer.OrdinalIgnoreCase)
                .Select(g => g.First())
                .ToArray();
            PK = Columns.FirstOrDefault(c => c.IsPK);
        }

        public Type MappedType { get; }

        public string TableName { get; }

        public Column[] Columns { get; }

        public Column PK { get; }

        internal Column FindColumn(string name) => Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

        internal object CreateInstance() => Activator.CreateInstance(MappedType, true);

        public class Column
        {
            internal Column(PropertyInfo property)
            {
                Property = property;
                Name = property.GetCustomAttribute<ColumnAttribute>(true)?.Name ?? property.Name;
                IsPK = property.IsDefined(typeof(PrimaryKeyAttribute), true);
                IsAutoInc = property.IsDefined(typeof(AutoIncrementAttribute), true);
                Index = property.GetCustomAttribute<IndexedAttribute>(true);
            }

            public string Name { get; }

            public PropertyInfo Property { get; }

            public bool IsPK { get; }

            public bool IsAutoInc { get; }

            internal IndexedAttribute Index { get; }

            public Type ColumnType => Property.PropertyType;

            public object GetValue(object obj) => Property.GetValue(obj);

            public void SetValue(object obj, object value) => Property.SetValue(obj, value);

            internal string Declaration(bool storeDateTimeAsTicks)
            {
                var decl = "\"" + Name + "\" " + SqlType(ColumnType, storeDateTimeAsTicks);
                if (IsPK)
                {
                    decl += " primary key";
                }

                if (IsAutoInc)
                {
                    decl += " autoincrement";
                }

                return IsPK ? decl + " not null" : decl;
            }

            private static string SqlType(Type type, bool storeDateTimeAsTicks)
            {
                var t = Nullable.GetUnderlyingType(type) ?? type;
                if (t == typeof(bool) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) || t.IsEnum)
                {
                    return "integer";
                }

                if (t == typeof(uint) || t == typeof(long) || t == typeof(ulong) || t == typeof(TimeSpan) || t == typeof(DateTimeOffset))
                {
                    return "bigint";
                }

                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                {
                    return "float";
                }

                if (t == typeof(string))
                {
                    return "varchar";
                }

                if (t == typeof(DateTime))
                {
                    return storeDateTimeAsTicks ? "bigint" : "datetime";
                }

                if (t == typeof(byte[]))
                {
                    return "blob";
                }

                if (t == typeof(Guid))
                {
                    return "varchar(36)";
                }

                throw new NotSupportedException("Don't know about " + type);
            }
        }
    }
}
