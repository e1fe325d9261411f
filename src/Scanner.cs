using System.Linq;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using ZXing;

namespace DorreLix
{

	/// <summary>
	/// A full-screen camera with an overlay. In normal mode one scan opens the student profile. In
	/// fast mode the camera keeps scanning and shows a notification per student.
	/// </summary>
	public class ScanPage : ContentPage
	{
		private Database _database;
		private bool scanning;
		private ZXingScannerView scannerView;
		private Grid customOverlay;
		private Button torch;
		private Switch toggleScanSwitch;
		private Label contNotif;
		private Frame contNotifContainer;

		public ScanPage(Database database)
		{
			Title = "QR Scanner";
			_database = database;
			// handle_scan ignores results while this flag is false.
			scanning = true; 
			scannerView = new ZXingScannerView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			set_overlay();
			set_handlers();

			
			Content = new Grid    
			{
			  VerticalOptions = LayoutOptions.FillAndExpand,
			  HorizontalOptions = LayoutOptions.FillAndExpand,        
			  Children = {scannerView, customOverlay},

			};
		}

		public void set_handlers()
		{
			// Results arrive off the main thread. Any failure, such as bad Base64, bad JSON or a
			// bad number, closes the scan page and shows the message on the main thread.
			scannerView.OnScanResult += (result) =>
			{
				try{
					handle_scan(result);
				}catch(System.Exception e){
					Device.BeginInvokeOnMainThread(async () =>
					{
						// Display exception if could not scan successfully
						if (Device.RuntimePlatform == Device.iOS){
							Navigation.RemovePage(this); // removes last page, the scan page in this case
						}else if(Device.RuntimePlatform == Device.Android){
							await App.HomeDetail.Navigation.PopAsync();
					  	}

						App.HomeDetail.refresh();
					  	await DisplayAlert("Error", e.Message, "Ok");
					});

				}
			};

			// OPTIONAL: You can use ZXing.Net.Mobile.Forms.ZXingScannerView.Options property to set various options
			// for the scanner like: PossibleFormats or AutoRotate
			var options = new ZXing.Mobile.MobileBarcodeScanningOptions();
			// Only QR codes are decoded.
			options.PossibleFormats = new System.Collections.Generic.List<ZXing.BarcodeFormat>() { ZXing.BarcodeFormat.QR_CODE };
			scannerView.Options = options;


			// The notification frame exists only in fast mode. It is reset to transparent so the
			// next new scan can fade in.
			toggleScanSwitch.Toggled += (sender, e) => {
				if(toggleScanSwitch.IsToggled){ // If in fast scan mode, shows the (still transparent) notification container
					contNotifContainer.Opacity = 0;
					contNotifContainer.IsVisible = true;
				}else{
					contNotifContainer.IsVisible = false;
				}
			};

			torch.Clicked += (sender, e) => {
				scannerView.ToggleTorch();
			};
		}

		/// <summary>
		/// Handles the scan from the QR code, converts Xamarin QR object to Student object and validates event and city
		/// </summary>
		public void handle_scan(ZXing.Result result){
			if (scanning){
				scanning = toggleScanSwitch.IsToggled; // in normal mode, take no further result before the main thread opens the profile
				Student student;
				Student dbStudent;
				string resultString;
				// Text that is empty here throws an index error, which the handler in set_handlers
				// reports.
				if (result.Text[0] == '*'){ // QR code potentially contains ID
					byte[] data = System.Convert.FromBase64String(result.Text.TrimStart(new char[]{'*'})); // *-prefix to distinguish old barcodes without ID (starting with 0)
					resultString = System.Text.Encoding.UTF8.GetString(data, 0, data.Count());
				}
				else{
					resultString = result.Text;
				}
				student = Converter.convert_qr(resultString, _database); // Convert QR to Student

				// A scan is accepted only if its event and city pair matches a row saved at login.
				if (_database.validate_event_city(student.event_id, student.event_city)){ // Check if correct event/city
					dbStudent = _database.get_student(student.barcode);
					// Keeping the stored row preserves priority, comments and scan_time. Later
					// reference comparisons with dbStudent tell a repeat scan from a new one.
					if (dbStudent != null){ // If student in db from check, just override obj from scan with db obj
						student = dbStudent;
					}
					else{
						student.scan_time = System.DateTime.Now.ToLocalTime();
						student.scan_type = "scan";
						student.priority = 0;
						student.name_offline = "";
						student.comments = "";
						_database.add_student(student);
					}

					// Inside main thread as we are creating new pages
					Device.BeginInvokeOnMainThread(async () =>
					{
						if (toggleScanSwitch.IsToggled){// If in fast scan mode, shows success notification
							// Reference equality: a new student fades in, while a repeat shows at
							// once.
							if (student != dbStudent){
								contNotif.Text = student.name + " Successfully Scanned";
								
								contNotifContainer.Opacity = 0;
								await contNotifContainer.FadeTo(1,2500, Easing.SinInOut); // Fade successful scan notification in
							}
							else{
								contNotifContainer.Opacity = 1; // Don't fade in, just remain there, as student has just been recorded already
								contNotif.Text = student.name + " Successfully Scanned";
							}
							
							// For a new student this runs only after the awaited 2500 ms fade.
							App.HomeDetail.refresh();
							scannerView.IsScanning = true;
							scanning = true;
						}else{
							scannerView.IsScanning = false;
							scanning = false;

							if(student == dbStudent){
								await DisplayAlert("Already Scanned", "This student is already in your scanned database.", "Load Profile");
							}

							App.HomeDetail.refresh();
							if (Device.RuntimePlatform == Device.iOS){
								// For iOS, replace scan page with profile page on navigation stack
								await Navigation.PushAsync(new StudentProfile(student, _database));

								Navigation.RemovePage(this); // removes last page, the scan page in this case
							}else if(Device.RuntimePlatform == Device.Android){
								// For Android device, insert profile page before scan page and pop, so back button doesn't take us back to scan page

								Navigation.InsertPageBefore(new StudentProfile(student, _database), this); // insert the page we want to navigate to before the current scanning page
								await App.HomeDetail.Navigation.PopAsync();
							}

						}
					});
				}
				else{
					// A code from another event stops the camera, alerts the user and leaves the
					// page.
					Device.BeginInvokeOnMainThread(async () =>
					{
						scannerView.IsScanning = false;
						scanning = false;
						await DisplayAlert("Invalid QR Code", "You have scanned a QR code from another event, please scan a valid QR code.", "OK");
						await Navigation.PopAsync();
					});
				}

			}
		}

		/// <summary>
		/// Sets the scanner overlay, with instructions, toggler and torch
		/// </summary>
		public void set_overlay(){


			// Instructions go in the top row, the notification and torch in the bottom row. The
			// star row leaves the camera visible between them.
			customOverlay = new Grid();

			customOverlay.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)  });
			customOverlay.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1,  GridUnitType.Star) });
			customOverlay.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)  });
			customOverlay.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			// Instructions box to be displayed at the top
			var instructions = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0,0,0,0),
				BackgroundColor = Color.FromRgba(255,255,255,0.5),
				Children = {
					new Label { Text = "Scan the QR code on the student's lanyard", TextColor = Color.Black, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(40,20,40,10)},
					new StackLayout {
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Padding = new Thickness(40, 20, 40, 10),
						BackgroundColor = Color.FromRgba(255,255,255,0.5),
						Children ={ 
							new Label { Text = "Fast scan without notes", HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.Black},
							(toggleScanSwitch = new Switch() {HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(5,0,0,0)}),
						}
					}
				}
			};

			// Holder for successful scan notifications and torch
			var notifHolder =new StackLayout {

				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0,0,0,0),
				Children = {
					(contNotifContainer = new Frame { // Container that holds the notification
						Opacity = 0,
						Padding = new Thickness(20, 15, 20, 15),
						BackgroundColor = Color.FromRgba(255, 255, 255, 0.8),
						CornerRadius = 20,
						BorderColor = Color.Silver,
						HorizontalOptions = LayoutOptions.Center,
						Margin = new Thickness(0, 10, 0, 10),
						Content = (contNotif = new Label { Text = "", HorizontalOptions=LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold, TextColor = Color.Black})
					})
				}
			};
			
			// Torch button
			torch = new Button {
				Text = "Toggle Torch",
				TextColor = Color.White,
				BackgroundColor = Styles.ALLEDEXRed,
				CornerRadius = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 0)
			};

			if (Device.Idiom == TargetIdiom.Phone){ // Only include torch button on phone
				notifHolder.Children.Add(torch);
			}

			customOverlay.Children.Add(instructions, 0, 0);
			customOverlay.Children.Add(notifHolder, 0, 2);

		}

		/// <summary>
		/// The camera runs only while the page is on screen.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			scannerView.IsScanning = true;
		}

		protected override void OnDisappearing()
		{
			scannerView.IsScanning = false;
			base.OnDisappearing();
		}

	}
}
