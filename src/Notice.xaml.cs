/*
 * Code-behind for a XAML-compiled content page that only loads its markup on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notice : ContentPage
    {
        public Notice()
        {
            InitializeComponent();
        }
    }
}
