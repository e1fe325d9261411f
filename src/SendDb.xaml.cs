/*
 * Shows the account's nickname, selected fair and city, scanned-student count and email, and lets
 * the user change city or go on to send the scanned students. The labels are filled from the
 * database on construction and refilled whenever SelectCity sends "RefreshFeed", so a city picked
 * there appears here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendDb : ContentPage
    {
        private Database _database;
        private Account user;
        private IEnumerable<Student> students;

        public SendDb(Database database)
        {
            InitializeComponent();
            _database = database;
            user = _database.get_user();
            setData();

            MessagingCenter.Subscribe<SelectCity, String>(this, "RefreshFeed", async (SelectCity sender, String arg) => {
                setData();
            });
        }

        private void setData()
        {
            // Reloads the account on each call so a selection changed elsewhere replaces the one
            // cached at construction; continue_button reads this field.
            user = _database.get_user();
            EventCity eventCity = _database.get_event_city(user.selected_event, user.selected_city);

            label_rep_name.Text = user.nickname;
            label_fair.Text = eventCity.event_name;
            label_city.Text = eventCity.city_name;
            label_total_scanned.Text = _database.count_students(user.selected_event, user.selected_city);
            label_email.Text = user.client_email;
        }

        async void change_city (Object sender, EventArgs e)
        {
            await App.HomeDetail.Navigation.PushAsync(new SelectCity(_database));
        }

        async void continue_button(Object sender, EventArgs e)
        {
            students = _database.get_students(user.selected_event, user.selected_city);
            // An empty list only shows an alert and stays on this page; otherwise SendDbMsg
            // receives the same account and list.
            if (students.Count() == 0)
            {
                await DisplayAlert("No Data", "You have no scanned data to send.", "OK");
            }
            else
            {
                await Navigation.PushAsync(new SendDbMsg(_database, user, students));

            }

        }

    }
}
