/*
 * SQLite table row that pairs an event with a city. It carries both ids and both names, a dates
 * string, and start and end times for two days.
 */
using System;

using SQLite.Net.Attributes;

namespace DorreLix
{
    public class EventCity
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string event_city { get; set; }
        public int event_id { get; set; }
        public int city_id { get; set; }
        public string event_name { get; set; }
        public string city_name { get; set; }
        public string event_dates { get; set; }
        public DateTime day_1_start { get; set; }
        public DateTime day_1_end { get; set; }
        public DateTime day_2_start { get; set; }
        public DateTime day_2_end { get; set; }
    }
}
