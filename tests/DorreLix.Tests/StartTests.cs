/*
 * Scripts commands through Run and checks the printed text. One test covers a bad command and quit
 * on the login screen; the other seeds a stored selection and expects start to open that feed
 * directly.
 */
using System;
using Xunit;

namespace DorreLix.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void Start_shows_login_and_goes_on_after_a_wrong_command_until_quit()
        {
            // The final tap comes after quit, yet the output must still end with the login footer,
            // so the test expects commands after quit to be ignored.
            string printed = Run("type Entry_Username rep@fair.example", "tap Nowhere", "quit", "tap Sign In");

            Assert.StartsWith("=== Login ===\nEntry_Username: \nEntry_Representative: \nEntry_Password: \n[Sign In]", printed);
            Assert.Contains("error: no button Nowhere on screen", printed);
            Assert.Contains("Entry_Username: rep@fair.example", Screen(printed));
            Assert.EndsWith("Forgot details? Please consult with your project manager.\n", printed);
            Assert.Equal(3, Screens(printed).Length);
        }

        [Fact]
        public void Start_with_a_stored_account_opens_the_feed_of_its_selection()
        {
            Run(Home);
            var db = Db;
            // Both students share event 12 but only the first has city 3, so the feed should list
            // one student and a total of 1.
            db.update_user(12, 3);
            db.add_student(new Student { barcode = "1", name = "In Lisbon", event_id = 12, event_city = 3, scan_time = DateTime.Now });
            db.add_student(new Student { barcode = "2", name = "In Porto", event_id = 12, event_city = 5, scan_time = DateTime.Now });

            string printed = Run();

            Assert.Single(Screens(printed));
            Assert.StartsWith("=== Spring Fair ===\n0. In Lisbon | ", printed);
            Assert.Contains("\nLisbon\nTotal Scanned\n1\n", printed);
        }
    }
}
