/*
 * Sidebar entry data; Home's tap handler switches on its option string.
 */
namespace DorreLix
{
    public class Menu
    {
        public string menuTitle { get; set; }
        public string option { get; set; }
        public string icon { get; set; }
    }
}
