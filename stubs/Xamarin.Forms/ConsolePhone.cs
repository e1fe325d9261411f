// Stand-in for the phone that runs the app: an Android phone on the console. After start and after each
// command it shows the screen as text; alerts are printed, and one with two buttons reads its answer (y for
// the accept button) from the next input line. The commands are listed in the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xamarin.Forms
{
    public class ConsolePhone
    {
        internal static ConsolePhone Current;

        readonly TextReader input;
        readonly TextWriter output;

        public ConsolePhone(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
            Current = this;
        }

        public void Run(Application app)
        {
            app.Start();
            Settle();
            for (string line; (line = input.ReadLine()?.Trim()) != null && line != "quit"; Settle())
            {
                // On a phone an unhandled exception would end the app; here its message is printed
                // and the next command is read.
                try { Do(line); }
                catch (Exception e) { output.WriteLine("error: " + e.Message); }
            }
        }

        // Runs the main thread until no async handler is still running, then shows the screen.
        void Settle()
        {
            while (true)
            {
                try
                {
                    Forms.Loop.RunUntilIdle();
                    break;
                }
                catch (Exception e) { output.WriteLine("error: " + e.Message); }
            }
            var top = Screen();
            output.WriteLine($"=== {(top as Page)?.Title} ===");
            foreach (var line in Visible(top).Skip(1).Select(Line).Where(l => l != null))
                output.WriteLine(line);
        }

        void Do(string line)
        {
            string command = line.Split(' ')[0], argument = line.Substring(command.Length).Trim();
            var shown = Visible(Screen()).ToList();
            T Find<T>(Func<T, bool> match, string what) => shown.OfType<T>().FirstOrDefault(match) ?? throw new InvalidOperationException("no " + what + " on screen");
            switch (command)
            {
                case "type":
                    string name = argument.Split(' ')[0];
                    Find<InputView>(v => v.Name == name, "entry " + name).Text = argument.Substring(name.Length).Trim();
                    break;
                case "enter":
                    Find<Entry>(e => e.Name == argument, "entry " + argument).Complete();
                    break;
                case "tap":
                    Find<Button>(b => b.IsEnabled && (b.Text == argument || b.Name == argument || b.Image == argument), "button " + argument).Click();
                    break;
                case "row":
                    Find<ListView>(l => true, "list").Tap(int.Parse(argument));
                    break;
                case "toggle":
                    var toggle = Find<Switch>(s => true, "switch");
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case "menu":
                    (Application.Current.MainPage as MasterDetailPage ?? throw new InvalidOperationException("no menu on screen")).IsPresented = true;
                    break;
                case "back":
                    var main = Application.Current.MainPage as MasterDetailPage;
                    if (main?.IsPresented == true) main.IsPresented = false;
                    else ((main?.Detail ?? Application.Current.MainPage) as NavigationPage)?.Pop();
                    break;
                case "scan":
                    Find<View>(v => v.Scan(argument), "camera scanning");
                    break;
                default:
                    throw new InvalidOperationException("unknown command " + command);
            }
        }

        /// <summary>
        /// A phone dialog waits for a tap; here the answer is the next input line, only y picks the
        /// accept button, and an alert with no accept button reads no line at all.
        /// </summary>
        internal bool Alert(string title, string message, string accept, string cancel)
        {
            output.WriteLine($"! {title}: {message} " + (accept == null ? $"[{cancel}]" : $"[{accept}] [{cancel}] (y for {accept})"));
            return accept != null && input.ReadLine()?.Trim() == "y";
        }

        internal void Open(Uri uri) => output.WriteLine("open " + uri);

        // The top page, or the menu while it is open.
        static Element Screen()
        {
            var page = Application.Current.MainPage;
            while (true)
            {
                if (page is MasterDetailPage master)
                {
                    if (master.IsPresented) return master.Master;
                    page = master.Detail;
                }
                else if (page is NavigationPage navigation) page = navigation.CurrentPage;
                else return page;
            }
        }

        static IEnumerable<Element> Visible(Element element) => element is VisualElement { IsVisible: false } or VisualElement { Opacity: <= 0 }
            ? Enumerable.Empty<Element>()
            : element.Kids.Where(k => k != null).SelectMany(Visible).Prepend(element);

        static string Line(Element element) => element switch
        {
            Page page => $"-- {page.Title} --",
            Label label => string.IsNullOrEmpty(label.Text) ? null : label.Text,
            Entry { IsPassword: true } entry => $"{entry.Name}: {new string('*', entry.Text?.Length ?? 0)}",
            InputView input => $"{input.Name}: {input.Text}",
            Button button => $"[{button.Text ?? button.Image}]" + (button.BackgroundColor.IsDefault ? "" : " " + button.BackgroundColor),
            Switch toggle => toggle.IsToggled ? "<on>" : "<off>",
            ListView list => string.Join("\n", list.Rows().Select((cell, n) => $"{n}. " + string.Join(" | ", Texts(cell)))) is { Length: > 0 } rows ? rows : null,
            View view => view.Shown(),
            _ => null
        };

        static IEnumerable<string> Texts(Cell cell) => (cell is TextCell text ? new[] { text.Text, text.Detail }
            : Visible(cell).Select(e => e is Label label ? label.Text : (e as Image)?.Source)).Where(t => !string.IsNullOrEmpty(t));
    }
}
