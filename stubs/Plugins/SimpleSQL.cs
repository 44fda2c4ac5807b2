// Stand-in for the SimpleSQL plugin: SimpleSQLManager over sqlite-net-pcl's SQLiteConnection on a database file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    // sqlite-net only honours its own attribute types (exact type match), so Delete reads these
    // itself; tables are made with CREATE TABLE through Execute.
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    public class SimpleDataRow
    {
        private readonly List<string> columns;
        private readonly object[] values;

        internal SimpleDataRow(List<string> columns, object[] values)
        {
            this.columns = columns;
            this.values = values;
        }

        public object this[int index]
        {
            get { return values[index]; }
        }

        public object this[string column]
        {
            get { return values[columns.IndexOf(column)]; }
        }
    }

    public class SimpleDataTable
    {
        public List<SimpleDataRow> rows = new List<SimpleDataRow>();
    }

    public class SimpleSQLManager : MonoBehaviour
    {
        /// <summary>
        /// Path of the database file, opened on first use.
        /// </summary>
        public string databasePath;

        private SQLiteConnection connection;

        private SQLiteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    connection = new SQLiteConnection(databasePath);
                }
                return connection;
            }
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            return Connection.Query<T>(sql, args);
        }

        public int Execute(string sql, params object[] args)
        {
            return Connection.Execute(sql, args);
        }

        /// <summary>
        /// Deletes the row whose [PrimaryKey] property matches the object's.
        /// </summary>
        public int Delete<T>(T obj)
        {
            PropertyInfo key = typeof(T).GetProperties().First(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
            return Connection.Execute("DELETE FROM \"" + typeof(T).Name + "\" WHERE \"" + key.Name + "\" = ?", key.GetValue(obj));
        }

        /// <summary>
        /// Runs any SELECT and returns its rows with the columns by name and by index.
        /// </summary>
        public SimpleDataTable QueryGeneric(string sql, params object[] args)
        {
            SimpleDataTable table = new SimpleDataTable();
            SQLitePCL.sqlite3_stmt statement = SQLite3.Prepare2(Connection.Handle, sql);
            try
            {
                for (int i = 0; args != null && i < args.Length; i++)
                {
                    Bind(statement, i + 1, args[i]);
                }
                int count = SQLite3.ColumnCount(statement);
                List<string> columns = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    columns.Add(SQLite3.ColumnName16(statement, i));
                }
                while (SQLite3.Step(statement) == SQLite3.Result.Row)
                {
                    object[] values = new object[count];
                    for (int i = 0; i < count; i++)
                    {
                        values[i] = ReadColumn(statement, i);
                    }
                    table.rows.Add(new SimpleDataRow(columns, values));
                }
            }
            finally
            {
                SQLite3.Finalize(statement);
            }
            return table;
        }

        private static void Bind(SQLitePCL.sqlite3_stmt statement, int index, object value)
        {
            if (value == null)
            {
                SQLite3.BindNull(statement, index);
            }
            else if (value is string)
            {
                SQLite3.BindText(statement, index, (string)value, -1, new IntPtr(-1));
            }
            else if (value is float || value is double || value is decimal)
            {
                SQLite3.BindDouble(statement, index, Convert.ToDouble(value));
            }
            else
            {
                SQLite3.BindInt64(statement, index, Convert.ToInt64(value));
            }
        }

        private static object ReadColumn(SQLitePCL.sqlite3_stmt statement, int index)
        {
            switch (SQLite3.ColumnType(statement, index))
            {
                case SQLite3.ColType.Integer:
                    return SQLite3.ColumnInt64(statement, index);
                case SQLite3.ColType.Float:
                    return SQLite3.ColumnDouble(statement, index);
                case SQLite3.ColType.Text:
                    return SQLite3.ColumnString(statement, index);
                case SQLite3.ColType.Blob:
                    return SQLite3.ColumnByteArray(statement, index);
                default:
                    return null;
            }
        }

        private void OnDestroy()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }
    }
}
