/*
 * Value struct bundling login result fields: error and message text, login id, selected city and
 * event, and event cities.
 */
namespace DorreLix
{
	public struct LoginResult
	{
		public string error;
		public string message;
		public string cities;
		public string days_allowed;
		public int login_id;
		public int selected_city;
		public int selected_event;
		public EventCity[] event_cities;
	}
}
