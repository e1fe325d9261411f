/*
 * Shows the event cities from the database; tapping one saves that event and city for the user,
 * sends a "RefreshFeed" message, then goes back one page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectCity : ContentPage
	{
	    private Database _database;
        public SelectCity (Database database)
		{
			InitializeComponent ();
	        _database = database;
	        list_event_cities.ItemsSource = database.get_event_cities();


        }
        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var item = e.Item as EventCity;
            _database.update_user(item.event_id, item.city_id);

            
            // The message payload joins both ids with a hyphen, so event 3 and city 7 give "3-7".
            string refreshFlag = item.event_id.ToString() + "-" + item.city_id.ToString();
            MessagingCenter.Send<SelectCity, string>(this, "RefreshFeed", refreshFlag);

            // Pops from App.HomeDetail's navigation stack, not from this page's own Navigation.
            await App.HomeDetail.Navigation.PopAsync();

        }


    }
}
