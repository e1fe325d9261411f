/*
 * Static shared Xamarin.Forms colour values plus a logo height.
 */
using Xamarin.Forms;
namespace DorreLix
{
	class Styles
	{
		public static Color ALLEDEXRed = Color.FromRgb(210, 64, 75);
		public static Color LoginFieldColor = Color.White;
		public static int LogoHeight = 120;
	}
}
