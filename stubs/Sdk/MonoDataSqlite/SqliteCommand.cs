// Stand-in for Mono.Data.Sqlite's SqliteCommand: hands on to Microsoft.Data.Sqlite.
namespace Mono.Data.Sqlite
{
    public class SqliteCommand
    {
        private readonly Microsoft.Data.Sqlite.SqliteCommand _inner;

        internal SqliteCommand(Microsoft.Data.Sqlite.SqliteCommand inner)
        {
            _inner = inner;
        }

        public string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = value; }
        }

        public SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(_inner.ExecuteReader());
        }

        public void Cancel()
        {
            _inner.Cancel();
        }
    }
}
