/*
 * SQLite row for a login account; Database treats the first Account row as the current user and
 * updates its selected event, selected city and flags in place.
 */
using System;
using SQLite.Net.Attributes;

namespace DorreLix
{
	public class Account
	{
		[PrimaryKey, AutoIncrement]
		public int id { get; set; }

		public int login_id { get; set; }
		public int is_first_logged { get; set; }
		public int terms_accepted { get; set; }
		public string client_email { get; set; }
		public string nickname { get; set; }
		public string event_cities { get; set; }
		public int days_allowed { get; set; }
		public int selected_city { get; set; }
		public int selected_event { get; set; }

		public DateTime login_time { get; set; }
		public DateTime last_login { get; set; }
	}
}
