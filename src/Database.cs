/*
 * Wraps one SQLite connection, obtained from the platform's ISQLite service, for storing the
 * current account, the event/city list and scanned students. The constructor ensures the Student,
 * Account, EventCity and SyncData tables exist, so any Database instance is ready for the other
 * calls. The account methods assume a single current row: get_user takes the first one, and the
 * update methods target its id.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DorreLix
{
	public class Database
	{
		SQLite.Net.SQLiteConnection _connection;

        public Database()
        {
            _connection = DependencyService.Get<ISQLite>().GetConnection();
			_connection.CreateTable<Student>();
			_connection.CreateTable<Account>();
			_connection.CreateTable<EventCity>();
			_connection.CreateTable<SyncData>();
        }

		/// <summary>
		/// Clears accounts, students and event cities; SyncData rows are left in place.
		/// </summary>
		public void purge_all_data()
		{
			delete_all_users();
			delete_all_students();
			delete_all_event_cities();
		}

		public void add_login_account(Account account)
		{
			_connection.Insert(account);
		}
			
		public Account get_user()
		{
			return _connection.Table<Account>().Take(1).FirstOrDefault();
		}

		/// <summary>
		/// Requires an Account row, because get_user returns null when the table is empty and
		/// reading its id then throws NullReferenceException; the same holds for the two update
		/// methods below.
		/// </summary>
		public void update_user(int event_id, int city_id)
		{
			_connection.Execute("UPDATE Account SET selected_event = ?, selected_city = ? Where id = ?", event_id, city_id, get_user().id);
		}

		public void update_user_first_log()
		{
			_connection.Execute("UPDATE Account SET is_first_logged = 0 Where id = ?", get_user().id);
		}

		public void update_user_terms_accepted()
		{
			_connection.Execute("UPDATE Account SET terms_accepted = 1 Where id = ?", get_user().id);
		}

		public void delete_all_users()
		{
			_connection.DeleteAll<Account>();
		}
			
		public void add_event_city(EventCity event_city)
		{
			_connection.Insert(event_city);
		}
			
		public IEnumerable<EventCity> get_event_cities()
		{
			return (from s in _connection.Table<EventCity>() select s).ToList();
		} 

		public EventCity get_event(int event_id)
		{
			return _connection.Table<EventCity>().FirstOrDefault(t => t.event_id == event_id);
		}

		/// <summary>
		/// Matches on city id only and returns the first row, even when several events share that
		/// city.
		/// </summary>
		public EventCity get_event_via_city(int city_id)
		{
			return _connection.Table<EventCity>().FirstOrDefault(t => t.city_id == city_id);
		}

		public EventCity get_event_city(int event_id, int city_id)
		{
			return _connection.Query<EventCity>("select * from EventCity where event_id = ? and city_id = ?", event_id, city_id).FirstOrDefault();
		}

		/// <summary>
		/// Returns true when at least one EventCity row pairs this event with this city.
		/// </summary>
		public bool validate_event_city(int event_id, int city_id)
		{
			var event_city = _connection.Query<EventCity>("select * from EventCity where event_id = ? and city_id = ?", event_id, city_id).FirstOrDefault();
			if (event_city != null)
				return true;
			else
				return false;
		}
			
		public void delete_all_event_cities()
		{
			_connection.DeleteAll<EventCity>();
		}

		/// <summary>
		/// When both ids are 0 it returns every student, newest scan first. When only event is 0 it
		/// filters by city alone; otherwise both ids must match, so city 0 with a nonzero event
		/// selects only rows whose event_city is 0. Only the unfiltered case is sorted.
		/// </summary>
		public IEnumerable<Student> get_students(int event_id, int city_id)
		{
			if (event_id == 0 && city_id == 0)
				return (from s in _connection.Table<Student>() select s).OrderByDescending(s => s.scan_time).ToList();
			else
			{
				if (event_id == 0)
					return _connection.Query<Student>("select * from Student where event_city = ?", city_id).ToList();
				else
					return _connection.Query<Student>("select * from Student where event_id = ? and event_city = ?", event_id, city_id).ToList();
			}
		}

		public Student get_student(string passed_barcode)
		{
			return _connection.Table<Student>().FirstOrDefault(t => t.barcode.Equals(passed_barcode));
		}

		/// <summary>
		/// Updates every row that carries this barcode, because nothing shown makes barcode unique.
		/// </summary>
		public void set_priority(int priority, string barcode)
		{
			_connection.Execute("UPDATE Student SET priority = ? WHERE barcode = ?", priority, barcode);
		}

		public void set_comments(string comment, string barcode)
		{
			_connection.Execute("UPDATE Student SET comments = ? WHERE barcode = ?", comment, barcode);
		}

		/// <summary>
		/// Also rewrites name as "&lt;name_offline&gt; - &lt;barcode&gt;", so "abc" and "Q1" give
		/// "abc - Q1".
		/// </summary>
		public void set_name_offline(string name_offline, string barcode)
		{
			var name = name_offline + " - " + barcode;
			_connection.Execute("UPDATE Student SET name_offline = ?, name = ? WHERE barcode = ?", name_offline, name, barcode);
		}

		/// <summary>
		/// Counts by loading the same filtered list as get_students and returns the count as text.
		/// </summary>
		public string count_students(int event_id, int city_id)
		{
			return get_students(event_id, city_id).Count().ToString();
		}

		public void delete_student(string barcode)
		{
			_connection.Execute("DELETE FROM Student WHERE barcode = ?", barcode);
		}

		public void delete_all_students()
		{
			_connection.DeleteAll<Student>();
		}
			
		public void add_student(Student student)
		{
			_connection.Insert(student);
		}
	}
}
