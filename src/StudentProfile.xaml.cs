/*
 * Shows one student, fetched again from the database by the passed student's barcode, as the
 * binding context, and edits its priority and comments. A priority tap recolours the three buttons
 * and writes the value straight to the database. Saving comments writes the editor text, shows an
 * alert without awaiting it and pops the page from App.HomeDetail's navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentProfile : ContentPage
    {
        Student student;
        Database _database;

        Color SELECTED = Color.FromHex("#c5293a");
        Color UNSELECTED = Color.FromHex("#484647");

        public StudentProfile(Student passed_student, Database database)
        {
            InitializeComponent();
            _database = database;
            student = _database.get_student(passed_student.barcode);
            BindingContext = student;
            set_priority_colour(student.priority);
        }

        void priority_clicked(object sender, EventArgs e)
        {
            // Any sender other than the low and medium buttons counts as high, 3.
            int priority = sender == button_lp ? 1 : sender == button_mp ? 2 : 3;
            set_priority_colour(priority);
            _database.set_priority(priority, student.barcode);
        }

        void set_priority_colour(int priority)
        {
            button_lp.BackgroundColor = priority == 1 ? SELECTED : UNSELECTED;
            button_mp.BackgroundColor = priority == 2 ? SELECTED : UNSELECTED;
            button_hp.BackgroundColor = priority == 3 ? SELECTED : UNSELECTED;
        }

        void save_comments(object sender, EventArgs e)
        {
            _database.set_comments(editor_comments.Text, student.barcode);

            DisplayAlert("Success", "Successfully Saved", "OK");
            App.HomeDetail.Navigation.PopAsync();
        }
    }
}
