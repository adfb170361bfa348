// Stand-in for Mono.Data.Sqlite's SqliteConnection: hands on to Microsoft.Data.Sqlite, taking Mono's connection strings.
using System;
using System.Text;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection
    {
        internal readonly Microsoft.Data.Sqlite.SqliteConnection _inner;

        /// <summary>
        /// Unlike Mono's connection, which reads its own string, this one rewrites the string for
        /// Microsoft.Data.Sqlite and keeps only the path, so "URI=file:game.db;Version=3" becomes
        /// "Data Source=game.db;".
        /// </summary>
        public SqliteConnection(string connectionString)
        {
            _inner = new Microsoft.Data.Sqlite.SqliteConnection(ToMicrosoft(connectionString));
        }

        public void Open()
        {
            _inner.Open();
        }

        public void Close()
        {
            _inner.Close();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(_inner.CreateCommand());
        }

        // Mono writes "URI=file:path;Version=3"; Microsoft.Data.Sqlite wants "Data Source=path".
        private static string ToMicrosoft(string connectionString)
        {
            StringBuilder result = new StringBuilder();
            foreach (string part in (connectionString ?? string.Empty).Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0)
                {
                    continue;
                }
                string key = part.Substring(0, eq).Trim();
                string value = part.Substring(eq + 1).Trim();
                if (key.Equals("URI", StringComparison.OrdinalIgnoreCase))
                {
                    if (value.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        value = value.Substring("file://".Length);
                    }
                    else if (value.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                    {
                        value = value.Substring("file:".Length);
                    }
                    result.Append("Data Source=").Append(value).Append(';');
                }
                else if (key.Equals("Data Source", StringComparison.OrdinalIgnoreCase)
                         || key.Equals("DataSource", StringComparison.OrdinalIgnoreCase))
                {
                    result.Append("Data Source=").Append(value).Append(';');
                }
                // Mono's other keys (Version, Pooling, ...) have no counterpart and are left out.
            }
            return result.ToString();
        }
    }
}
