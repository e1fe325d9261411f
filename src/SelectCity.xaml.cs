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
	        var _selectCity = database.get_event_cities();
	        MyListView.ItemsSource = _selectCity; 


        }
        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var _item = e.Item as EventCity;
            _database.update_user(_item.event_id, _item.city_id);

            
            string refreshFlag = _item.event_id.ToString() + "-" + _item.city_id.ToString();
            MessagingCenter.Send<SelectCity, string>(this, "RefreshFeed", refreshFlag);

            await App.HomeDetail.Navigation.PopAsync();

        }


    }
}
