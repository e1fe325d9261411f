/*
 * Swaps Application.Current.MainPage between the login page and a home page built for the stored
 * account, setting the static App.HomeDetail and App.HomePage before showing them.
 */
using Xamarin.Forms;

namespace DorreLix
{
    public class SignInViewModel
    {
        private Database _database;

        public SignInViewModel(Database database)
        {
            _database = database;
        }

        // shows Home for the stored account
        public void SignIn()
        {
            Account user = _database.get_user();
            App.HomeDetail = new HomeContent(_database, user);
            App.HomePage = new Home(_database, user, this);
            // The detail is set before MainPage changes, so Home appears with HomeContent already
            // inside a navigation stack.
            App.HomePage.Detail = new NavigationPage(App.HomeDetail);
            Application.Current.MainPage = App.HomePage;
        }

        public void SignOut()
        {
            Application.Current.MainPage = new NavigationPage(new Login(_database, this));
        }
    }
}
