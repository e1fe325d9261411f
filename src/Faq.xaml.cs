/*
 * Builds a fixed list of three question-and-answer entries for an accordion-style FAQ page, binds
 * it to faq_list and handles taps so that at most one entry is open at a time. The tap handler
 * keeps the open entry and its position in prevFaq and prevIndex, collapses that entry when a
 * different one is tapped, then toggles the tapped one. FaqItem raises no change notifications, so
 * each changed item is removed and reinserted at its index to make the list redraw it.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorreLix
{
    public class FaqItem
    {
        public string Question { get; set; }
        public string Answer { get; set; }
		public bool IsVisible { get; set; }
		public string Arrow { get; set; }
    }

    [XamlFilePath("Faq.xaml")]
    public partial class Faq : ContentPage
    {
        public ObservableCollection<FaqItem> FaqItems { get; set; }
		public FaqItem prevFaq;
		/// <summary>
		/// Stays -1 until the first tap, and is only read once prevFaq is set.
		/// </summary>
		public int prevIndex = -1;

        public Faq()
        {
            InitializeComponent();
			FaqItems = new ObservableCollection<FaqItem>
			{
				new FaqItem { Question = "What if my camera is not working?", Answer = "• You can manually enter the barcode numbers in the text field located on the main page of the app. Student’s barcode numbers can be found on the left side of their badges. ", IsVisible = false, Arrow = "faq_arrow_down.png" },
				new FaqItem { Question = "What is the fastest way to scan a lot of students?", Answer = "On the scanning page, activate faster scanning by tapping the toggle that says “Fast Scan Without Notes”.", IsVisible = false, Arrow = "faq_arrow_down.png"},
				new FaqItem { Question = "How do I filter cities?", Answer = "By default, the app will show all the students you have scanned for all cities. To filter students from a specific city, select the “Filter Cities” option on the side menu.", IsVisible = false, Arrow="faq_arrow_down.png" },
			};
			//Creates lists

			faq_list.ItemsSource = FaqItems;
			faq_list.ItemTapped += ListView_OnItemTapped;
			//Retrieves list and allows for expanding and collapsing
        }

		// Handles tap event to expand and collapse menu
		void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			FaqItem item = e.Item as FaqItem;
			int index = FaqItems.IndexOf(item);

			if (prevFaq == null)
			{
				prevFaq = item;
				prevIndex = index;
			}
			else if (item != prevFaq)
			{
				prevFaq.IsVisible = false;
				prevFaq.Arrow = prevFaq.IsVisible ? "faq_arrow_up.png" : "faq_arrow_down.png";
				// Reinserting at the stored index keeps every entry's position unchanged, so
				// indices saved on earlier taps stay valid.
				FaqItems.Remove(prevFaq);
				FaqItems.Insert(prevIndex, prevFaq);
				prevFaq = item;
				prevIndex = index;
			}

			// Tapping the open entry again skips both branches above and just flips it closed, so
			// its arrow returns to the down image.
			item.IsVisible = !item.IsVisible;
			item.Arrow = item.IsVisible ? "faq_arrow_up.png" : "faq_arrow_down.png";
			FaqItems.Remove(item);
			FaqItems.Insert(index, item);
		}
    }
}
