/*
 * SQLite table row holding the selected city and event ids under an auto-incremented key.
 */
using SQLite.Net.Attributes;

namespace DorreLix
{
    public class AppData
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public int selected_city { get; set; }
        public int selected_event { get; set; }
        
    }
}
