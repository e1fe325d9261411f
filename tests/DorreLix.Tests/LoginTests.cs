/*
 * Drives the login page through the console phone and checks what sign-in leaves in the database
 * and on screen: the stored account and its fair cities, field checks that reject input before any
 * request, a refused password and an unreachable backend. Each test starts signed out on an empty
 * data folder and logs in against the local backend unless it points DORRELIX_API_URL at a closed
 * port.
 */
using System;
using System.Linq;
using Xunit;

namespace DorreLix.Tests
{
    public class LoginTests : PhoneTest
    {
        [Fact]
        public void Login_stores_the_account_and_the_fair_cities_and_shows_home()
        {
            string printed = Run(SignIn);

            Account user = Db.get_user();
            Assert.Equal((7, "rep@fair.example", "Ana Rep", "3,5", 3, 0), (user.login_id, user.client_email, user.nickname, user.event_cities, user.days_allowed, user.terms_accepted));
            // Lisbon's two fairs are followed by its combined entry; the month names in the dates
            // rely on the invariant culture Run sets.
            Assert.Equal(new[]
            {
                "0/0 All Fairs, All Cities, ",
                "12/3 Spring Fair, Lisbon, 10 Apr-11 Apr 27",
                "14/3 Summer Fair, Lisbon, 05 Jun 27",
                "0/3 All Fairs Combined, Lisbon, ",
                "12/5 Spring Fair, Porto, 13 Apr-14 Apr 27",
            }, Db.get_event_cities().Select(c => $"{c.event_id}/{c.city_id} {c.event_name}, {c.city_name}, {c.event_dates}"));
            Assert.IsType<Home>(Xamarin.Forms.Application.Current.MainPage);
            Assert.StartsWith("=== Terms of Use ===", Screen(printed));
        }

        [Fact]
        public void Login_adds_the_combined_fair_once_for_a_city_of_three_fairs()
        {
            // City 9 has three fairs, and the combined entry appears once, after the second of
            // them.
            Run("type Entry_Username agent@fair.example", "type Entry_Representative Rui Rep", "type Entry_Password madrid2027", "tap Sign In");

            Assert.Equal(new[] { "0/0 All Fairs", "20/9 Autumn Fair", "21/9 Winter Fair", "0/9 All Fairs Combined", "22/9 Study Abroad Fair" },
                Db.get_event_cities().Select(c => $"{c.event_id}/{c.city_id} {c.event_name}"));
        }

        [Theory]
        [InlineData("", "Ana Rep", "fair2027", "Incorrect or Blank Details")]
        [InlineData("rep@fair.example", "Ana Rep", "", "Incorrect or Blank Details")]
        [InlineData("rep@fair.example", "", "fair2027", "Blank Details")]
        [InlineData("rep@fair.example", "Ana-Rep", "fair2027", "Invalid Representative Name")]
        public void Login_checks_the_fields_before_any_request(string email, string representative, string password, string alert)
        {
            // A closed port turns any request into a connection error, so asserting its absence
            // proves each alert comes from checks made before the request.
            Environment.SetEnvironmentVariable("DORRELIX_API_URL", ClosedPort());

            string printed = Run($"type Entry_Username {email}", $"type Entry_Representative {representative}", $"type Entry_Password {password}", "tap Sign In");

            Assert.Contains($"! {alert}: ", printed);
            Assert.DoesNotContain("Internet Connection Error", printed);
            Assert.StartsWith("=== Login ===", Screen(printed));
            Assert.Null(Db.get_user());
        }

        [Fact]
        public void Login_with_a_wrong_password_stays_at_login()
        {
            // fair2028 differs from the account's password, so the backend answers invalid_login.
            string printed = Run("type Entry_Username rep@fair.example", "type Entry_Representative Ana Rep", "type Entry_Password fair2028", "tap Sign In");

            Assert.Contains("! Incorrect Email or Password: ", printed);
            Assert.StartsWith("=== Login ===", Screen(printed));
            Assert.Null(Db.get_user());
        }

        [Fact]
        public void Login_with_the_backend_down_shows_a_connection_error()
        {
            Environment.SetEnvironmentVariable("DORRELIX_API_URL", ClosedPort());

            // digits, spaces and commas pass the representative check
            string printed = Run("type Entry_Username rep@fair.example", "type Entry_Representative Ana Rep, Stand 2", "type Entry_Password fair2027", "tap Sign In");

            Assert.Contains("! Internet Connection Error: ", printed);
            Assert.StartsWith("=== Login ===", Screen(printed));
            // A button line is printed only while the button is visible, so this shows the form is
            // usable again after the failed request.
            Assert.Contains("[Sign In]", Screen(printed));
        }
    }
}
