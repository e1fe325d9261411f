/*
 * Registers the console head's ISQLite and CustomPlatform implementations through the
 * assembly-level Dependency attributes, so shared code gets a SQLite connection and the platform
 * name "Console" from the dependency service.
 */
using System;
using System.IO;
using SQLite.Net;
using Xamarin.Forms;

[assembly: Dependency(typeof(DorreLix.SQLite_Console))]
[assembly: Dependency(typeof(DorreLix.Platform_Console))]

namespace DorreLix
{
    // DorreLix.db3 in the local application data folder
    public class SQLite_Console : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            // Each call makes a new connection, which the caller then owns.
            return new SQLiteConnection(Path.Combine(folder, "DorreLix.db3"));
        }
    }

    public class Platform_Console : CustomPlatform
    {
        public string GetPlatform()
        {
            return "Console";
        }
    }
}
