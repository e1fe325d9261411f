/*
 * A Xamarin.Forms carousel page whose swipeable child pages are declared in XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Guide : CarouselPage
    {
        public Guide()
        {
            // Builds the pages and content declared in the companion XAML markup.
            InitializeComponent();
        }
    }
}
