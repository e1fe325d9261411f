using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DorreLix.Pages;

namespace DorreLix
{
    public partial class App : Application
    {
        public static LoginPage LoginPage { get; internal set; }
        public static MainPage MyAccountPage { get; set; }
        public static Home HomePage { get; set; }
        public static ScanPage ScanPage { get; set; }
        public static MapsPage MapsPage { get; set; }
        public static Accounts AccountsPage { get; set; }
        public App ()
		{
			InitializeComponent();
            Model.Database.CreateDatabase();
			MainPage = new NavigationPage(new LoginPage());
		}

		protected override void OnStart ()
		{
			// Handle when your app starts
            MyAccountPage = null;
            HomePage = null;
            ScanPage = null;
            LoginPage = null;
            MapsPage = null;
            AccountsPage = null;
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
