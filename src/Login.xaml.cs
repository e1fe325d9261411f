/*
 * Sign-in page that checks the username, representative and password entries, then posts them as
 * form data to a login endpoint and reads a JSON LoginResult back. A successful login stores event
 * and city rows through initialize_cities, saves the account, and then calls SignIn on the shared
 * view model. While a request runs, the sign-in button is hidden and a spinner is shown, and every
 * path puts them back. Request, parsing and conversion errors all end in a single connection-error
 * alert.
 */
using Newtonsoft.Json;
using SQLite.Net;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DorreLix
{
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Local store that receives the event-city rows and the logged-in account.
        /// </summary>
        private Database _database;
        /// <summary>
        /// Shared view model whose SignIn is called after the account has been saved.
        /// </summary>
        private SignInViewModel _viewModel;

        public Login(Database database, SignInViewModel vm)
        {
            BindingContext = _viewModel = vm;
            _database = database;
            InitializeComponent();
            // Called after InitializeComponent because it touches the named controls that call
            // creates.
            init();
        }

        private void init()
        {
            Lbl_Forgot.TextColor = Styles.LoginFieldColor;
            ActivitySpinner.IsVisible = false;
            Img_Logo.HeightRequest = Styles.LogoHeight;
            // Pressing Enter moves focus from username to representative to password, and on the
            // password entry it submits like the button.
            Entry_Username.Completed += (s, e) =>
            {
                Entry_Representative.Focus();
            };
            Entry_Representative.Completed += (s, e) =>
            {
               Entry_Password.Focus();
            };
            Entry_Password.Completed += (s, e) =>
            {
                button_login(s, e);
            };
        }

        /// <summary>
        /// Builds the city and event rows that are stored for the account. A catch-all row with
        /// event_id 0 and city_id 0 is inserted first. Each city is then trimmed, given a date
        /// label, and stored in the order received.
        /// </summary>
        private void initialize_cities(EventCity[] cities)
        {
            // add all field
            EventCity event_all = new EventCity();
            event_all.event_id = 0;
            event_all.city_id = 0;
            event_all.event_name = "All Fairs";
            event_all.city_name = "All Cities";
            _database.add_event_city(event_all);

            EventCity current_city = null;
            foreach (EventCity city in cities)
            {
                // for each fair, remove the sub names of years
                city.event_name = city.event_name.Split('-')[0];
                // add date
                if (city.day_1_start.Date == city.day_2_start.Date)
                {
                    // same day
                    city.event_dates = city.day_1_start.ToString("dd MMM y");
                }
                else
                {
                    // For example, a day_1_start of 3 March and a day_2_end of 4 March give "03
                    // Mar-04 Mar" followed by the year from the "y" specifier.
                    city.event_dates = city.day_1_start.ToString("dd MMM") + "-" + city.day_2_end.ToString("dd MMM y");
                }
                _database.add_event_city(city);

                // Adds a combined row only when this entry shares city_id with the one just before
                // it. The event_id 0 lookup stops a third or later entry for that city from adding
                // a duplicate, and entries for one city that are not adjacent get no combined row.
                if (current_city != null && city.city_id == current_city.city_id && _database.get_event_city(0, city.city_id) == null)
                {
                    // same city, add the combined fair
                    EventCity event_combined = new EventCity();
                    event_combined.event_id = 0;
                    event_combined.city_id = city.city_id;
                    event_combined.event_name = "All Fairs Combined";
                    event_combined.city_name = city.city_name;
                    _database.add_event_city(event_combined);
                }

                // Remembers the previous entry so only neighbouring entries are compared.
                current_city = city;
            }
        }

        /// <summary>
        /// Accepts ASCII letters, digits, whitespace and commas only. The * quantifier lets an
        /// empty string match, though button_login rejects blanks before calling this.
        /// </summary>
        public static bool isAlphaNumeric(string strToCheck)
        {
            Regex rg = new Regex(@"^[a-zA-Z0-9\s,]*$");
            return rg.IsMatch(strToCheck);
        }

        private async void button_login(object sender, EventArgs e)
        {
            // Hiding the button during the work keeps it from being pressed again, and each branch
            // below shows it again.
            Btn_Signin.IsVisible = false;
            ActivitySpinner.IsVisible = true;
            // Null and empty are both checked because an entry's Text can be null when nothing was
            // ever typed.
            if (Entry_Username.Text == null || Entry_Password.Text == null || Entry_Username.Text == "" || Entry_Password.Text == "")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Incorrect or Blank Details", "Please enter correct login details.", "OK");
                    ActivitySpinner.IsVisible = false;
                    Btn_Signin.IsVisible = true;
                });
            }
            else if (Entry_Representative.Text == null || Entry_Representative.Text == "")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Blank Details", "Please enter your name in the representative field.", "OK");
                    ActivitySpinner.IsVisible = false;
                    Btn_Signin.IsVisible = true;
                });
            }
            else if (!isAlphaNumeric(Entry_Representative.Text))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Invalid Representative Name", "You may only enter english letters and numbers for the representative name.", "OK");
                    ActivitySpinner.IsVisible = false;
                    Btn_Signin.IsVisible = true;
                });
            }
            else
            {
                // Platform text comes from the CustomPlatform implementation registered with
                // DependencyService and is sent as the meta field.
                string platform = Xamarin.Forms.DependencyService.Get<CustomPlatform>().GetPlatform();
                Dictionary<string, string> post_data = new Dictionary<string, string>
                {
                    {"key", "YOUR_API_KEY" },
                    {"email", Entry_Username.Text },
                    {"password", MD5.GetMd5String(Entry_Password.Text) },
                    {"nickname", Entry_Representative.Text },
                    {"meta", platform }
                };
                // The path is appended directly, so a base URL set in DORRELIX_API_URL must end
                // with a slash.
                string url = (Environment.GetEnvironmentVariable("DORRELIX_API_URL") ?? "https://api.scanner-backend.example/") + "fair/app_login.php";
                using (var client = new HttpClient())
                {
                    try
                    {
                        var content = new FormUrlEncodedContent(post_data);
                        // The body is read and parsed whatever the HTTP status is, and any
                        // exception from sending, reading or parsing goes to the catch below.
                        var response = await client.PostAsync(url, content);

                        string result = await response.Content.ReadAsStringAsync();
                        LoginResult login_result = JsonConvert.DeserializeObject<LoginResult>(result);

                        // Any non-null error is reported as wrong credentials, whatever its
                        // content.
                        if (login_result.error != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert("Incorrect Email or Password", "Forgot details? Please consult with your project manager for your login details.", "OK");
                            });
                        }
                        else
                        {
                            // A login_id of 0 with no error stores nothing, shows no alert, and
                            // just restores the button.
                            if (login_result.login_id != 0)
                            {
                                // login success
                                // add to database
                                Account account = new Account();
                                account.login_id = login_result.login_id;
                                account.client_email = Entry_Username.Text;
                                account.nickname = Entry_Representative.Text;
                                account.event_cities = login_result.cities;
                                account.selected_city = login_result.selected_city;
                                account.selected_event = login_result.selected_event;
                                // A new account starts flagged as a first login with terms not yet
                                // accepted.
                                account.is_first_logged = 1;
                                account.terms_accepted = 0;
                                // A days_allowed value that is not numeric makes int.Parse throw,
                                // which ends in the connection-error alert, and the account is not
                                // saved.
                                account.days_allowed = int.Parse(login_result.days_allowed);
                                account.login_time = DateTime.Now;

                                // add cities and events
                                initialize_cities(login_result.event_cities);
                                

                                _database.add_login_account(account);

                                // Sign-in happens only after both the cities and the account have
                                // been stored.
                                _viewModel.SignIn();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception's text is added to the alert message.
                        await DisplayAlert("Internet Connection Error", "The app could not connect to the internet. Please check your internet connection and try again.\n" + ex, "OK");
                    }
                }
                // Reached after the request finishes or fails, putting the button and spinner
                // back.
                ActivitySpinner.IsVisible = false;
                Btn_Signin.IsVisible = true;
            }
        }
    }
}
