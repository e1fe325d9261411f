/*
 * Shows and edits one student's offline record, looked up by barcode. The constructor reloads the
 * student from the database and fills the barcode label, the priority buttons and the comment and
 * name editors. Priority buttons write to the database as soon as they are tapped. Comments and
 * name are written only when save_comments runs, which then sends "RefreshFeed" and pops the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using ZXing.Net.Mobile.Forms;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentProfileOffline : ContentPage
    {
        Student student;
        Database _database;

        Color SELECTED = Color.FromHex("#c5293a");
        Color UNSELECTED = Color.FromHex("#484647");
        Color SAVE = Styles.ALLEDEXRed;

        public StudentProfileOffline(Student passed_student, Database database)
        {
            InitializeComponent();
            _database = database;
            // The passed student supplies only its barcode; every shown field comes from the
            // record the database returns.
            student = _database.get_student(passed_student.barcode);
            replace_info();
        }

        public void replace_info()
        {
            profile_name_offline.Text = student.barcode;

            // A priority of 0 keeps the button colours set in XAML; set_priority_colour also
            // ignores any value outside 1 to 3.
            if (student.priority != 0)
            {
                set_priority_colour(student.priority);
            }

            // An empty string leaves the editor's current text in place.
            if (student.comments != "")
            {
                editor_comments_o.Text = student.comments;
            }

            if (student.name_offline != "")
            {
                editor_name_o.Text = student.name_offline;
            }
        }

        void save_comments(object sender, EventArgs e)
        {
            // Both values are keyed by barcode, so two students sharing a barcode would overwrite
            // each other's entries.
            _database.set_comments(editor_comments_o.Text, student.barcode);
            _database.set_name_offline(editor_name_o.Text, student.barcode);

            MessagingCenter.Send(this, "RefreshFeed", "");

            // The alert is not awaited, so the page is popped without waiting for OK.
            DisplayAlert("Success", "Successfully Saved", "OK");
            App.HomeDetail.Navigation.PopAsync();
        }

        void lp_clicked(object sender, EventArgs e)
        {
            // The priority is stored at once and is kept even if Save is never tapped.
            set_priority_colour(1);
            register_priority(1);
        }

        void mp_clicked(object sender, EventArgs e)
        {
            set_priority_colour(2);
            register_priority(2);
        }

        void hp_clicked(object sender, EventArgs e)
        {
            set_priority_colour(3);
            register_priority(3);
        }

        void set_priority_colour(int priority)
        {
            // Exactly one button gets SELECTED; for example, priority 2 colours the middle button
            // and resets the other two to UNSELECTED.
            switch (priority)
            {
                case 1:
                    button_lp_offline.BackgroundColor = SELECTED;
                    button_mp_offline.BackgroundColor = UNSELECTED;
                    button_hp_offline.BackgroundColor = UNSELECTED;
                    break;

                case 2:
                    button_lp_offline.BackgroundColor = UNSELECTED;
                    button_mp_offline.BackgroundColor = SELECTED;
                    button_hp_offline.BackgroundColor = UNSELECTED;
                    break;

                case 3:
                    button_lp_offline.BackgroundColor = UNSELECTED;
                    button_mp_offline.BackgroundColor = UNSELECTED;
                    button_hp_offline.BackgroundColor = SELECTED;
                    break;
            }
        }

        void register_priority(int priority)
        {
            _database.set_priority(priority, student.barcode);
        }
    }
}
