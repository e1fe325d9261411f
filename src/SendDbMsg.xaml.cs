/*
 * Shows a form for sending the scanned students of the user's selected event and city. The
 * constructor stores the database, account and students and builds a filename, which setData puts
 * into the subject box. When the send button is tapped, agregateData packs the account, subject,
 * message and scans into indented JSON. That JSON is then either opened in a mail draft or posted
 * to a web endpoint by send. disableForm and enableForm hide the button and show the spinner while
 * the request runs, and give the controls back if it fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;

namespace DorreLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendDbMsg : ContentPage
    {
        Database _database;
        Account _user;
        IEnumerable<Student> students;
        string filename;

        public SendDbMsg(Database database, Account user, IEnumerable<Student> student)
        {
            InitializeComponent();
            _database = database;
            _user = user;
            students = student;
            // The timestamp uses British day-month order with the full month name and a 24-hour
            // time with no separator, so 14:30 becomes "1430". Because it is taken once, here,
            // every send from this page shares the same base name.
            filename = "ALLEDEX Smart Scan - " + Converter.convert_event(_user.selected_event, _database) + " - " + Converter.convert_event_city(_user.selected_city, _database) + " - " + _user.nickname + " - " + DateTime.Now.ToString("dd MMMM yyyy HHmm", new System.Globalization.CultureInfo("en-GB"));
            setData();
        }

        void setData()
        {
            entry_subject.Text = filename;
            button_send.Text = "SEND " + Converter.convert_event(_user.selected_event, _database) + " - " + Converter.convert_event_city(_user.selected_city, _database);
        }

        async void send_button(object sender, EventArgs e)
        {
            // Typing exactly "ALTERNATIVE" as the subject skips the HTTP call and the subject
            // check. The JSON is parsed and printed again so the message box shows it formatted,
            // and it is escaped into the body of a mailto link for the device's mail app.
            if (entry_subject.Text == "ALTERNATIVE")
            {
                editor_message.Text = JsonConvert.DeserializeObject(agregateData()).ToString();
                Device.OpenUri(new Uri("mailto:backup@company.example?subject=Smart Scan Backup &body=" + Uri.EscapeDataString(JsonConvert.DeserializeObject(agregateData()).ToString())));
            }
            else
            {
                disableForm();
                // Hiding the form first means an empty subject must re-enable it after the alert,
                // or the user would be left with only the spinner.
                if (String.IsNullOrEmpty(entry_subject.Text))
                {
                    await DisplayAlert("Enter Subject", "Please enter the subject of your email", "OK");
                    enableForm();
                }
                else
                {
                    await send(agregateData());
                }
            }
            
        }

        private async Task send(string data)
        {
            // The payload is already a JSON string, so it is sent as a string value under "data"
            // next to a "key" entry rather than as a nested object.
            string jsonrequest = JsonConvert.SerializeObject(new Dictionary<string, string> { { "key", "YOUR_API_KEY" }, { "data", data } });
            using (var client = new HttpClient())
            {
                try {

                    // An environment variable, when set, replaces the default base address.
                    client.BaseAddress = new System.Uri(Environment.GetEnvironmentVariable("DORRELIX_API_URL") ?? "https://api.company.example/");

                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "fair/app_send_json.php");
                    request.Content = new StringContent(jsonrequest, Encoding.UTF8, "application/json");
                    // The server's reply is compared as raw text, so surrounding whitespace or
                    // quotes would count as an error.
                    var responseString = (await client.SendAsync(request)).Content.ReadAsStringAsync().Result;

                    // if the response is 1, display success
                    if (responseString == "1")
                    {
                        // Two pops leave both this page and the page beneath it, returning two
                        // levels up the navigation stack.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            EventCity eventCity = _database.get_event_city(_user.selected_event, _user.selected_city);
                            await DisplayAlert("Database Sent", "Scanned students for " + eventCity.event_name + " - " + eventCity.city_name + " has been sent to " + _user.client_email + ".", "OK");
                            await App.HomeDetail.Navigation.PopAsync();
                            await App.HomeDetail.Navigation.PopAsync();
                        });
                    }
                    else
                    {
                        // Any reply other than "1" is shown to the user verbatim.
                        enableForm();
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert("API Error", "Error: " + responseString, "OK");
                        });
                    }
                }
                catch (Exception ex) 
                {
                    enableForm();
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The full exception text is added to the message, so the cause appears in
                        // the alert.
                        await DisplayAlert("Internet Connection Error", "The app could not connect to the internet. Please check your internet connection and try again." + "\n" + ex, "OK");
                    });
                }
            }
        }

        // agregate data and serialize it to json
        public string agregateData()
        {
            // prepare data
            SendItem sendItem = new SendItem();
            sendItem.login_id = _user.login_id;
            sendItem.login_email = _user.client_email;
            sendItem.event_id = _user.selected_event;
            sendItem.event_city = _user.selected_city;
            // Five random characters are appended on each call, so two aggregations of the same
            // data get different filenames.
            sendItem.filename = (filename + " - " + Converter.get_random_string(5));
            sendItem.subject = entry_subject.Text;
            sendItem.message = editor_message.Text;
            sendItem.scan_data = new List<SendScanData>();
            foreach (Student student in students)
            {
                SendScanData sendScanData = new SendScanData();
                sendScanData.student_barcode = student.barcode;
                sendScanData.scan_type = student.scan_type;
                sendScanData.priority = student.priority;
                // Scan times are formatted as sortable 24-hour text, for example "2024-01-02
                // 09:05:00".
                sendScanData.scan_time = student.scan_time.ToString("yyyy-MM-dd HH:mm:ss");
                sendScanData.comments = student.comments;
                // A non-empty offline name is placed before the comment, so "Ann" and "late"
                // become "Ann - late".
                if (student.name_offline != "")
                {
                    sendScanData.comments = student.name_offline + " - " + student.comments;
                }
                sendItem.scan_data.Add(sendScanData);
            }
            return JsonConvert.SerializeObject(sendItem,Formatting.Indented); 
        }

        /// <summary>
        /// The button is hidden rather than disabled, so the spinner takes its place and a second
        /// tap cannot start another send.
        /// </summary>
        public void disableForm()
        {
            entry_subject.IsEnabled = false;
            editor_message.IsEnabled = false;
            button_send.IsVisible = false;
            spinner_send.IsVisible = true;
        }

        public void enableForm()
        {
            entry_subject.IsEnabled = true;
            editor_message.IsEnabled = true;
            button_send.IsVisible = true;
            spinner_send.IsVisible = false;
        }
    }
}
