// Stand-in for Mono.Data.Sqlite's SqliteDataReader: hands on to Microsoft.Data.Sqlite.
namespace Mono.Data.Sqlite
{
    public class SqliteDataReader
    {
        private readonly Microsoft.Data.Sqlite.SqliteDataReader _inner;

        internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader inner)
        {
            _inner = inner;
        }

        public bool Read()
        {
            return _inner.Read();
        }

        public int GetOrdinal(string name)
        {
            return _inner.GetOrdinal(name);
        }

        public string GetString(int i)
        {
            return _inner.GetString(i);
        }

        public int GetInt32(int i)
        {
            return _inner.GetInt32(i);
        }

        public void Close()
        {
            _inner.Close();
        }
    }
}
