/*
 * Lists the students recorded for the account's selected event and city, with a total count whose
 * font shrinks as the count grows. The constructor may push the Guide and Terms pages depending on
 * account flags, then fills the list and calls refresh. refresh reads the account from the
 * database again on each call. It runs on pull-to-refresh and on "RefreshFeed" messages from three
 * other pages. Tapping a student opens a profile page chosen by its scan type.
 */
using System;
using Xamarin.Forms;

namespace DorreLix
{
	public partial class HomeContent : ContentPage
    {
        Database _database;
		public HomeContent(Database database, Account user)
        {
			InitializeComponent();

            _database = database;

            // When both flags apply, Terms is pushed after Guide so it sits on top;
            // update_user_first_log runs only in the branches that push Guide.
            if (user.terms_accepted == 0 && user.is_first_logged == 1)
            {
                Navigation.PushAsync(new Guide());
                Navigation.PushAsync(new Terms(database));
                _database.update_user_first_log();
            }else if (user.terms_accepted == 0)
            {
                Navigation.PushAsync(new Terms(database));
            }else if (user.is_first_logged == 1)
            {
                Navigation.PushAsync(new Guide());
                _database.update_user_first_log();
            }

            initialize_student_list(user);
            refresh();

            // Each sender type needs its own subscription even under the same message name; the
            // string argument is ignored.
            MessagingCenter.Subscribe<SelectCity, string>(this, "RefreshFeed", async (sender, arg) =>
            {
                refresh();
            });

            MessagingCenter.Subscribe<EnterBarcode, string>(this, "RefreshFeed", async (sender, arg) =>
            {
                refresh();
            });

            MessagingCenter.Subscribe<StudentProfileOffline, string>(this, "RefreshFeed", async (sender, arg) =>
            {
                refresh();
            });
		}

        private void initialize_student_list(Account user)
        {
            list_students.ItemsSource = _database.get_students(user.selected_event, user.selected_city);

            list_students.ItemTemplate = new DataTemplate(typeof(TextCell));
            list_students.ItemTemplate.SetBinding(TextCell.TextProperty, "name");
            list_students.ItemTemplate.SetBinding(TextCell.DetailProperty, "study_level_name");

            // Setting DetailProperty a second time replaces the study_level_name binding, so the
            // detail line shows scan_time.
            list_students.ItemTemplate.SetBinding(TextCell.DetailProperty, "scan_time");

            list_students.IsPullToRefreshEnabled = true;
            list_students.RefreshCommand = new Command(() =>
            {
                refresh();
            });

            list_students.ItemTapped += (sender, e) =>
            {
                Navigation.PopAsync();

                // Only a scan_type of exactly "typed" opens the offline profile; any other value,
                // including null, opens StudentProfile.
                if (((Student)e.Item).scan_type == "typed")
                {
                    Navigation.PushAsync(new StudentProfileOffline(e.Item as Student, _database));
                }
                else
                {
                    Navigation.PushAsync(new StudentProfile(e.Item as Student, _database));
                }

                ((ListView)sender).SelectedItem = null;
            };
        }

        public void refresh()
        {
            // Reading the account again picks up a city or event changed on another page since
            // construction.
            Account user = _database.get_user();

            EventCity event_city = _database.get_event_city(user.selected_event, user.selected_city);

            list_students.ItemsSource = _database.get_students(user.selected_event, user.selected_city);

            this.Title = event_city.event_name;
            label_event_city_name.Text = event_city.city_name;

            String total_count = _database.count_students(user.selected_event, user.selected_city);

            // Thresholds by size: "57" gives 65, "250" gives 40, "1200" gives 33; a non-numeric
            // count makes int.Parse throw.
            if(int.Parse(total_count) < 100)
            {
                label_total.FontSize = 65;
            }else if(int.Parse(total_count) >= 100 && int.Parse(total_count) < 1000)
            {
                label_total.FontSize = 40;
            }
            else
            {
                label_total.FontSize = 33;
            }

            label_total.Text = total_count;

            // Clears the pull-to-refresh indicator once the reload is done.
            list_students.IsRefreshing = false;
        }

        async void button_scan(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ScanPage(_database));
        }

        async void offline_mode(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new EnterBarcode(_database));
        }
	}
}
