/*
 * Shows and records scanned students for the user's selected event and city, from a local database
 * that is passed in and handed on to each profile page. The constructor fills and configures the
 * list, then refresh reloads it and updates the city label and counter. Refresh runs again on
 * pull-to-refresh, on a RefreshFeed message from the offline profile page and after a barcode is
 * entered. Tapping a row opens the offline or normal profile depending on how the student was
 * recorded.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using SQLite.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterBarcode : ContentPage
    {
        private Database _database;
        public EnterBarcode(Database database)
        {
            InitializeComponent();

            _database = database;
            // Reads the current user once to choose which event and city's students fill the list.
            initialize_student_list(_database.get_user());
            // Sets the city name and total labels, which the list setup leaves untouched.
            refresh();
            
            // Only RefreshFeed messages sent by StudentProfileOffline are handled here, so this
            // page's own message at the end of barcode_entered does not trigger this handler.
            MessagingCenter.Subscribe<StudentProfileOffline, string>(this, "RefreshFeed", async (sender, arg) =>
            {
                refresh();
            });

        }
        private void initialize_student_list(Account user)
        {
            // initialize the ListView:
            list_students.ItemsSource = _database.get_students(user.selected_event, user.selected_city);
            // specify the template used for the items in the list:
            list_students.ItemTemplate = new DataTemplate(typeof(TextCell));
            list_students.ItemTemplate.SetBinding(TextCell.TextProperty, "name");
            list_students.ItemTemplate.SetBinding(TextCell.DetailProperty, "study_level_name");
            list_students.ItemTemplate.SetBinding(TextCell.DetailProperty, "scan_time");

            // configure pull to refresh:
            list_students.IsPullToRefreshEnabled = true;
            // Pull-to-refresh runs refresh, which also clears IsRefreshing to stop the spinner.
            list_students.RefreshCommand = new Command(() =>
            {
                refresh();
            });

            // handle list item taps:
            list_students.ItemTapped += (sender, e) =>
            {
                // Students created from a typed barcode are marked "typed" below, and they open
                // the offline profile page.
                if (((Student)e.Item).scan_type == "typed")
                {
                    Navigation.PushAsync(new StudentProfileOffline((e.Item as Student), _database));
                }
                else
                {
                    Navigation.PushAsync(new StudentProfile((e.Item as Student), _database));
                }
                ((ListView)sender).SelectedItem = null;
            };
        }
        private async void barcode_entered(object sender, EventArgs e)
        {
            // Whitespace-only text passes this check and is looked up or stored as a barcode.
            if (entry_barcode.Text != "" && entry_barcode.Text != null)
            {
                Account user = _database.get_user();
                Student student = new Student();
                // A known barcode opens the existing profile. An unknown one gets a new offline
                // record.
                Student s = _database.get_student(entry_barcode.Text);
                if (s != null)
                {
                    student = s;
                    entry_barcode.Text = "";
                    await Navigation.PushAsync(new StudentProfile(student, _database));
                }
                else 
                {
                    // The entered text serves as both barcode and display name, and numeric ids
                    // are zeroed because no profile data is known.
                    student.barcode = entry_barcode.Text;
                    student.name = entry_barcode.Text;
                    student.event_id = user.selected_event;
                    student.event_city = user.selected_city;
                    student.country_id = 0;
                    student.state_id = 0;
                    student.city_id = 0;
                    student.study_level = 0;
                    student.study_in = 0;
                    student.reg_type = "FULL";
                    student.event_name ="Offline Profile";
                    student.event_city_name = "Offline Profile";
                    student.country_name = "Offline Profile";
                    student.study_level_name = "Offline Profile";
                    student.study_in_name = "Offline Profile";
                    student.email = "Offline Profile";
                    student.gender = "Male";
                    student.birthday = "Offline Profile";
                    student.mobile = "Offline Profile";
                    student.state_name = "Offline Profile";
                    student.city_name = "Offline Profile";
                    student.interests_course_ids = "Offline Profile";
                    student.interests_area_ids = "Offline Profile";
                    student.interests_language_ids = "Offline Profile";
                    student.interests_country_ids = "Offline Profile";
                    // The scan time is what the list shows for this student.
                    student.scan_time = DateTime.Now.ToLocalTime();
                    student.scan_type = "typed";
                    student.priority = 0;
                    student.name_offline = "";
                    student.comments = "";
                    student.event_city = user.selected_city;
                    student.event_id = user.selected_event;
                    // The record is stored before the offline page opens, so the refresh below
                    // already lists and counts it.
                    _database.add_student(student);
                    entry_barcode.Text = "";
                    await Navigation.PushAsync(new StudentProfileOffline(student, _database));
                }
                // PushAsync completes once the page is pushed, so the list and total update while
                // the profile is shown.
                refresh();
                MessagingCenter.Send<EnterBarcode, string>(this, "RefreshFeed", "");
            }
        }
        public void refresh()
        {
            Account user = _database.get_user();
           list_students.ItemsSource = _database.get_students(user.selected_event, user.selected_city);
            label_event_city_name.Text = Converter.convert_event_city(user.selected_city, _database);

            string count = _database.count_students(user.selected_event, user.selected_city);
            // The count comes back as a string and must parse as an integer. Shorter totals get
            // larger text: 57 gives size 65, 250 gives 40, 1200 gives 33.
            if (int.Parse(count) < 100)
            {
                label_total.FontSize = 65;
            }
            else if (int.Parse(count) >= 100 && int.Parse(count) < 1000)
            {
                label_total.FontSize = 40;
            }
            else
            {
                label_total.FontSize = 33;
            }
            label_total.Text = count;
            list_students.IsRefreshing = false;
        }
    }
}
