/*
 * Builds SQL text by concatenation and runs it on one connection that the constructor opens.
 * Statements without results go through ExecuteNonQuery, which closes the reader and only logs
 * execution failures, so create, insert, update and delete never throw SQL errors to callers.
 * ExecuteQuery and SelectWhere instead let errors propagate and return an open reader. Quoting
 * differs by method: InsertIntoSpecific, Delete and SelectWhere quote and escape values
 * themselves, InsertInto only adds quotes, and UpdateInto writes values verbatim.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;
using UnityEngine;

namespace VELLAVO.Manager
{
    // 本地数据库的SQL拼接与执行
    public class SQLiteHelper
    {
        private SqliteConnection _connection;

        public SQLiteHelper(string connectionString)
        {
            _connection = new SqliteConnection(connectionString);
            // Opened once here; every command below is created on this connection.
            _connection.Open();
        }

        public SqliteDataReader ExecuteQuery(string queryString)
        {
            SqliteCommand command = _connection.CreateCommand();
            command.CommandText = queryString;
            // The reader is returned open; the caller owns it and must close it when done.
            return command.ExecuteReader();
        }

        // 执行不需要结果的语句
        private void ExecuteNonQuery(string queryString)
        {
            try
            {
                // Closing at once releases the reader, since no rows are needed.
                ExecuteQuery(queryString).Close();
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("SQLiteHelper | sql failed: {0} ex:{1}", queryString, e);
            }
        }

        public void CreateTable(string tableName, string[] colNames, string[] colTypes)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CREATE TABLE IF NOT EXISTS ").Append(tableName).Append(" (");
            // colTypes needs at least as many entries as colNames, or indexing throws before
            // anything runs. For example, names {"a","b"} with types {"TEXT","INTEGER"} produce
            // CREATE TABLE IF NOT EXISTS t (a TEXT, b INTEGER).
            for (int i = 0; i < colNames.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(colNames[i]).Append(' ').Append(colTypes[i]);
            }
            sb.Append(")");
            ExecuteNonQuery(sb.ToString());
        }

        // 带自增主键id的表
        public void CreatTableWithPrimaryKey(string tableName, string[] colNames, string[] colTypes)
        {
            StringBuilder sb = new StringBuilder();
            // The id column comes first, so each caller column is prefixed with a comma and no
            // first-item check is needed.
            sb.Append("CREATE TABLE IF NOT EXISTS ").Append(tableName).Append(" (id INTEGER PRIMARY KEY AUTOINCREMENT");
            for (int i = 0; i < colNames.Length; i++)
            {
                sb.Append(", ").Append(colNames[i]).Append(' ').Append(colTypes[i]);
            }
            sb.Append(")");
            ExecuteNonQuery(sb.ToString());
        }

        // 按表的列顺序插入，值加引号(内容由调用者先SqliteEscape)
        public void InsertInto(string tableName, string[] values)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO ").Append(tableName).Append(" VALUES (");
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                // Each value becomes a quoted SQL text literal; with no column list, SQLite needs
                // the value count to equal the table's column count.
                sb.Append('\'').Append(values[i]).Append('\'');
            }
            sb.Append(")");
            ExecuteNonQuery(sb.ToString());
        }

        public void InsertIntoSpecific(string tableName, string[] colNames, string[] values)
        {
            StringBuilder sb = new StringBuilder();
            // Column names are joined unquoted; values go through Quote, so callers pass raw text,
            // for example it's becomes 'it''s'.
            sb.Append("INSERT INTO ").Append(tableName).Append(" (").Append(string.Join(", ", colNames)).Append(") VALUES (");
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(Quote(values[i]));
            }
            sb.Append(")");
            ExecuteNonQuery(sb.ToString());
        }

        // 值原样写入(调用者自己加引号)
        public void UpdateInto(string tableName, string[] colNames, string[] colValues, string[] keys, string[] keyValues)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE ").Append(tableName).Append(" SET ");
            for (int i = 0; i < colNames.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                // Values are pasted as raw SQL, so text needs its quotes and escaping from the
                // caller, while numbers or column expressions can be passed bare.
                sb.Append(colNames[i]).Append(" = ").Append(colValues[i]);
            }
            sb.Append(" WHERE ");
            // An empty keys array leaves nothing after WHERE; SQLite cannot parse that, so
            // ExecuteNonQuery only logs it and no row changes.
            for (int i = 0; i < keys.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(keys[i]).Append(" = ").Append(keyValues[i]);
            }
            ExecuteNonQuery(sb.ToString());
        }

        public void Delete(string tableName, string[] colNames, string[] colValues)
        {
            // Every condition defaults to equality, then the general overload builds and runs the
            // statement.
            string[] operations = new string[colNames.Length];
            for (int i = 0; i < operations.Length; i++)
            {
                operations[i] = "=";
            }
            Delete(tableName, colNames, operations, colValues);
        }

        public void Delete(string tableName, string[] colNames, string[] operations, string[] colValues)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE FROM ").Append(tableName).Append(" WHERE ");
            AppendWhere(sb, colNames, operations, colValues);
            ExecuteNonQuery(sb.ToString());
        }

        public SqliteDataReader SelectWhere(string tableName, string[] items, string[] colNames, string[] operations, string[] colValues)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ").Append(string.Join(", ", items)).Append(" FROM ").Append(tableName).Append(" WHERE ");
            AppendWhere(sb, colNames, operations, colValues);
            // Errors here reach the caller instead of being logged, and the returned reader stays
            // open until closed.
            return ExecuteQuery(sb.ToString());
        }

        public string SqliteEscape(string keyWord)
        {
            // Doubles single quotes, the SQL escape inside text literals, and turns null into
            // empty text; callers still add the surrounding quotes.
            return keyWord == null ? "" : keyWord.Replace("'", "''");
        }

        /// <summary>
        /// Joins conditions with AND, each as column, operator and quoted value; operations and
        /// colValues need at least as many entries as colNames. For example, {"uid","ts"},
        /// {"=","&lt;"}, {"7","100"} gives uid = '7' AND ts &lt; '100'. Empty colNames leaves
        /// nothing after WHERE, which fails to parse.
        /// </summary>
        private void AppendWhere(StringBuilder sb, string[] colNames, string[] operations, string[] colValues)
        {
            for (int i = 0; i < colNames.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(colNames[i]).Append(' ').Append(operations[i]).Append(' ').Append(Quote(colValues[i]));
            }
        }

        private static string Quote(string value)
        {
            // Escapes and quotes in one step, so values given to InsertIntoSpecific, Delete or
            // SelectWhere must not be pre-escaped, or their quotes would be doubled twice.
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }
    }
}
