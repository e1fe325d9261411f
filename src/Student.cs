/*
 * SQLite row for one scanned student, which Converter.convert_qr fills from a QR payload, keeping
 * numeric codes beside their resolved labels.
 */
using System;
using SQLite.Net.Attributes;

namespace DorreLix
{
    public class Student
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

		/// <summary>
		/// get_students sorts by this value only when no event or city filter is given.
		/// </summary>
		public DateTime scan_time { get; set; }
		public string scan_type { get; set; }
		public int priority { get; set; }
		public string comments { get; set; }
		public int event_id { get; set; }
		/// <summary>
		/// Holds the event city id and is the column that get_students filters on.
		/// </summary>
		public int event_city { get; set; }
		public int country_id { get; set; }
		public int state_id { get; set; }
		public int city_id { get; set; }
		public int study_level { get; set; }
		public int study_in { get; set; }
		public string reg_type { get; set; }
		public string event_name { get; set; }
		public string event_city_name { get; set; }
		public string country_name { get; set; }
		public string study_level_name { get; set; }
		public string study_in_name { get; set; }
		/// <summary>
		/// Lookup key for the priority, comments, offline-name and delete operations; no uniqueness
		/// is enforced on it here.
		/// </summary>
		public string barcode { get; set; }
		public string email { get; set; }
		public string name { get; set; }
		public string name_offline { get; set; }
		public string gender { get; set; }
		public string birthday { get; set; }
		public string mobile { get; set; }
		public string state_name { get; set; }
		public string city_name { get; set; }
		/// <summary>
		/// After convert_qr, these interest fields hold newline-separated labels or "None
		/// Selected", not the raw ids.
		/// </summary>
		public string interests_course_ids { get; set; }
		public string interests_area_ids { get; set; }
		public string interests_language_ids { get; set; }
		public string interests_country_ids { get; set; }
    }
}
