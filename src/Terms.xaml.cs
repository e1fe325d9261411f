/*
 * Shows the terms page; closing it records the user's acceptance in the database, then pops the
 * page.
 */
using System;
using Xamarin.Forms;

namespace DorreLix
{
	public partial class Terms : ContentPage
	{
	    private Database _database;
        public Terms (Database database)
		{
			InitializeComponent ();
	        _database = database;

        }

	    void button_close(object sender, EventArgs e)
	    {
	        _database.update_user_terms_accepted();
	        Navigation.PopAsync();
	    }
	}
}
