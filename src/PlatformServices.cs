/*
 * Declares two interfaces: one returns an SQLite connection, the other a platform string.
 */
using Xamarin.Forms;
using SQLite.Net;

namespace DorreLix
{
	public interface ISQLite
	{
	    SQLiteConnection GetConnection();
	}

	public interface CustomPlatform
	{
		string GetPlatform();
	}
}
