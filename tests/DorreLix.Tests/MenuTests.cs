/*
 * Checks the side menu after sign-in: the one-time Terms and Guide on first login, the Guide and
 * FAQ pages, Contact Us, and logout with its two confirmations. Menu entries are opened by row
 * index, so these tests depend on the menu's order.
 */
using System.Linq;
using Xunit;

namespace DorreLix.Tests
{
    public class MenuTests : PhoneTest
    {
        [Fact]
        public void First_login_shows_terms_over_guide_over_the_feed_once()
        {
            string[] screens = Screens(Run(Home));
            // Run with no input restarts the app on the same data folder and prints only its first
            // screen, so Single proves terms and guide are not shown again.
            string restart = Run();

            Assert.StartsWith("=== Terms of Use ===", screens[^3]);
            Assert.StartsWith("=== Guide ===\n-- Scanning --", screens[^2]);
            Assert.StartsWith("=== All Fairs ===", screens[^1]);
            Assert.Equal((1, 0), (Db.get_user().terms_accepted, Db.get_user().is_first_logged));
            Assert.StartsWith("=== All Fairs ===", restart);
            Assert.Single(Screens(restart));
        }

        [Fact]
        public void Guide_shows_its_pages()
        {
            string printed = Run(Home.Concat(new[] { "menu", "row 3" }).ToArray());

            Assert.Equal(new[] { "-- Scanning --", "-- Entering a barcode --", "-- Filtering cities --", "-- Sending data --" },
                Screen(printed).Split('\n').Where(l => l.StartsWith("-- ")));
        }

        [Fact]
        public void Faq_shows_one_answer_at_a_time()
        {
            // Tapping row 1 while answer 0 is open closes 0 and opens 1; the arrow image name
            // shows which answer is open.
            string[] screens = Screens(Run(Home.Concat(new[] { "menu", "row 4", "row 0", "row 1" }).ToArray()));

            Assert.StartsWith("=== FAQ ===\n0. What if my camera is not working? | faq_arrow_up.png | • You can manually enter", screens[^2]);
            Assert.Contains("\n1. What is the fastest way to scan a lot of students? | faq_arrow_down.png\n2. How do I filter cities? | faq_arrow_down.png\n", screens[^2]);
            Assert.StartsWith("=== FAQ ===\n0. What if my camera is not working? | faq_arrow_down.png\n1. What is the fastest way to scan a lot of students? | faq_arrow_up.png | On the scanning page", screens[^1]);
        }

        [Fact]
        public void Contact_us_shows_who_to_ask()
        {
            string printed = Run(Home.Concat(new[] { "menu", "row 2" }).ToArray());

            Assert.StartsWith("=== Contact Us ===\nNeed help?\nFor help with the app", Screen(printed));
        }

        [Fact]
        public void Logout_after_two_warnings_purges_all_data()
        {
            string[] start = Home.Concat(new[] { "tap Enter Barcode", "type entry_barcode 5550001", "enter entry_barcode", "back", "back" }).ToArray();
            // Each n cancels: the first at the WARNING, the second at Are you sure? after a y, so
            // two warnings and one confirmation print and nothing is deleted.
            string kept = Run(start.Concat(new[] { "menu", "row 5", "n", "menu", "row 5", "y", "n" }).ToArray());

            Assert.Equal(2, kept.Split("! WARNING: ").Length - 1);
            Assert.Contains("! Are you sure?: ", kept);
            Assert.NotNull(Db.get_user());
            Assert.Equal("1", Db.count_students(0, 0));

            // This Run keeps the data folder, so the app starts signed in; y to both questions
            // purges the account, the students and the fair cities.
            string printed = Run("menu", "row 5", "y", "y");

            Assert.StartsWith("=== Login ===\nEntry_Username: \n", Screen(printed));
            Assert.Null(Db.get_user());
            Assert.Equal("0", Db.count_students(0, 0));
            Assert.Empty(Db.get_event_cities());
            // Signing in after the purge shows Terms of Use again, so acceptance went with the
            // account.
            Assert.StartsWith("=== Terms of Use ===", Screen(Run(SignIn)));
        }
    }
}
