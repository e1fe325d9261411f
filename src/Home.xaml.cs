/*
 * Hosts the main master-detail shell after sign-in and turns sidebar taps into navigation or data
 * actions. The sidebar list is chosen by device idiom. Each tap closes the sidebar and switches on
 * the tapped Menu's option string. Page options replace the current detail page with a new one,
 * and several of those pages get the shared database. Logout asks for two confirmations, then
 * purges the database and signs out through the shared view model.
 */
using SQLite.Net;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : MasterDetailPage
    {
        /// <summary>
        /// Database handle given to pages opened from the sidebar and used for the purge and delete
        /// actions.
        /// </summary>
        private Database _database;
        /// <summary>
        /// View model shared with the sign-in flow; logout ends the session through its SignOut.
        /// </summary>
        private SignInViewModel _viewModel;

        public Home(Database database, Account user, SignInViewModel vm)
        {
            BindingContext = _viewModel = vm;
            InitializeComponent();
            _database = database;
            // Runs after InitializeComponent because it needs list_sidebar, which
            // InitializeComponent creates.
            initialize_sidebar(user);
        }

        private void initialize_sidebar(Account user)
        {
            // Phones get MainMenu.MenuList; every other idiom, such as tablet or desktop, gets
            // MainMenu.MenuListiPad.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                list_sidebar.ItemsSource = MainMenu.MenuList;
            }
            else
            {
                list_sidebar.ItemsSource = MainMenu.MenuListiPad;
            }

            list_sidebar.ItemTapped += async (sender, e) =>
            {
                Menu item = e.Item as Menu; 
                // Closes the sidebar before any action runs, including options that fall to the
                // default case.
                App.HomePage.IsPresented = false;
                
                // Matching is by exact string, so an option value with no case here does nothing
                // beyond closing the sidebar.
                switch (item.option)
                {
                    case "select_city":
                        // The top detail page is popped before the new one is pushed, so the
                        // chosen page takes its place instead of stacking on top of it.
                        await App.HomeDetail.Navigation.PopAsync();
                        await App.HomeDetail.Navigation.PushAsync(new SelectCity(_database));
                        break;
                    case "send_db":
                        await App.HomeDetail.Navigation.PopAsync();
                        await App.HomeDetail.Navigation.PushAsync(new SendDb(_database));
                        break;
                    case "logout":
                        await logout();
                        break;
                    case "about":
                        await App.HomeDetail.Navigation.PopAsync();
                        await App.HomeDetail.Navigation.PushAsync(new About());
                        break;
                    case "guide":
                        await App.HomeDetail.Navigation.PopAsync();
                        await App.HomeDetail.Navigation.PushAsync(new Guide());
                        break;
                    case "faq":
                        await App.HomeDetail.Navigation.PopAsync();
                        await App.HomeDetail.Navigation.PushAsync(new Faq());
                        break;
                    case "notice":
                        await App.HomeDetail.Navigation.PopAsync();
                        await App.HomeDetail.Navigation.PushAsync(new Notice());
                        break;
                    case "terms":
                        await App.HomeDetail.Navigation.PopAsync();
                        await App.HomeDetail.Navigation.PushAsync(new Terms(_database));
                        break;
                    case "dummy":
                        App.HomePage.IsPresented = false;
                        add_dummy_data();
                        break;
                    case "delete-scanned":
                        // Student rows are removed first, then the detail page is refreshed so it
                        // shows the emptied data.
                        _database.delete_all_students();
                        App.HomeDetail.refresh();
                        break;
                    default:
                        break;
                }
            };
        }

        private async System.Threading.Tasks.Task logout()
        {
            // Two confirmations are required, and cancelling either one leaves both the data and
            // the session untouched.
            bool answer = await DisplayAlert("WARNING", "If you logout, your leads will be PERMANENTLY DELETED.\n\nPlease send all your scanned data before logging out. Logging out will delete all scanned data and cannot be recovered.", "PROCEED", "Cancel");
            if (answer == true)
            {
                bool answer2 = await DisplayAlert("Are you sure?", "If you logout, your leads will be PERMANENTLY DELETED.\n\nAre you sure you want to logout?", "LOGOUT", "Cancel");
                if (answer2 == true)
                {
                    // Data is purged before SignOut, so the session ends with the local store
                    // already cleared.
                    _database.purge_all_data();
                    _viewModel.SignOut();
                }
            }
        }

        private void add_dummy_data()
        {
            DisplayAlert("Added Dummy Data", "Added.", "OK");
        }
    }
}
