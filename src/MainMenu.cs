/*
 * Builds two fixed, ordered lists of menu entries, each pairing a display title with an option key
 * and an icon file name, and fills both once in the static constructor.
 */
using System.Collections.ObjectModel;
using DorreLix;

namespace DorreLix
{
    public class MainMenu
    {
        /// <summary>
        /// Holds six entries in display order; as an ObservableCollection, later adds or removes
        /// notify any bound view.
        /// </summary>
        public static ObservableCollection<Menu> MenuList;
        /// <summary>
        /// Holds the same entries as MenuList except the "select_city" one, leaving five.
        /// </summary>
        public static ObservableCollection<Menu> MenuListiPad;

        public MainMenu()
        {

        }

        /// <summary>
        /// Runs once, before the first access to either list or the first instance, so both lists
        /// are filled before anything reads them.
        /// </summary>
        static MainMenu()
        {
            ObservableCollection<Menu> menulist = new ObservableCollection<Menu> ();
            menulist.Add(new Menu{ menuTitle = "Filter City", option = "select_city", icon = "select.png"});
            menulist.Add(new Menu{ menuTitle = "Send Scanned Data", option = "send_db", icon = "send_db.png" });
            menulist.Add(new Menu{ menuTitle = "Contact Us", option = "about", icon = "phone_black.png" });
            menulist.Add(new Menu{ menuTitle = "Guide", option = "guide", icon = "guide.png" });
            menulist.Add(new Menu{ menuTitle = "FAQ", option = "faq", icon = "about.png" });
            menulist.Add(new Menu{ menuTitle = "Logout", option = "logout", icon = "logout_black.png" });
            MenuList = menulist;

            ObservableCollection<Menu> menulistipad = new ObservableCollection<Menu> ();
            menulistipad.Add(new Menu{ menuTitle = "Send Scanned Data", option = "send_db", icon = "send_db.png" });
            menulistipad.Add(new Menu{ menuTitle = "Contact Us", option = "about", icon = "phone_black.png" });
            menulistipad.Add(new Menu{ menuTitle = "Guide", option = "guide", icon = "guide.png" });
            menulistipad.Add(new Menu{ menuTitle = "FAQ", option = "faq", icon = "about.png" });
            menulistipad.Add(new Menu{ menuTitle = "Logout", option = "logout", icon = "logout_black.png" });
            MenuListiPad = menulistipad;
        }
    }
}
