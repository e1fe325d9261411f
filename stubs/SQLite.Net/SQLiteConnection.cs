// Stand-in for SQLite.Net-PCL (no registry serves it), over sqlite-net-pcl: the connection and the attributes
// the app uses. sqlite-net reads only its own attributes, so a table whose id carries these
// [PrimaryKey, AutoIncrement] is created with that id as its auto-incremented key.
using System;
using System.Reflection;

namespace SQLite.Net
{
    public class SQLiteConnection : global::SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath) : base(databasePath) { }

        public CreateTableResult CreateTable<T>()
        {
            // Key attributes are honoured only on a property named id, unlike SQLite.Net-PCL,
            // which reads them on any property.
            var id = typeof(T).GetProperty("id");
            bool key = id != null && id.IsDefined(typeof(Attributes.PrimaryKeyAttribute)) && id.IsDefined(typeof(Attributes.AutoIncrementAttribute));
            return CreateTable<T>(key ? CreateFlags.ImplicitPK | CreateFlags.AutoIncPK : CreateFlags.None);
        }
    }
}

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute { }
}
