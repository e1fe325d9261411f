/*
 * The constructor loads the XAML, creates a Database and passes it to a SignInViewModel, then
 * calls SignIn when a stored user exists and SignOut when it does not.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    public partial class App : Application
    {
        /// <summary>
        /// Static page slots shared across the app; OnStart sets ScanPage and LoginPage back to
        /// null.
        /// </summary>
        public static Login LoginPage { get; internal set; }
        public static Home HomePage { get; set; }
        public static HomeContent HomeDetail { get; set; }
        public static ScanPage ScanPage { get; set; }
        public App ()
		{
			InitializeComponent();
            Database database = new Database();
            SignInViewModel viewModel = new SignInViewModel(database);
            if (database.get_user() != null) viewModel.SignIn(); else viewModel.SignOut();
		}

		protected override void OnStart ()
		{
			// Handle when your app starts
            ScanPage = null;
            LoginPage = null;
		}

		protected override void OnSleep ()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume ()
		{
			// Handle when your app resumes
		}
	}
}
