// Stand-in for Xamarin.Forms (no registry serves it): the members the app's code and XAML use, holding
// state and raising events. It draws nothing: the console phone (ConsolePhone.cs) shows the pages as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("ZXing.Net.Mobile.Forms")]

namespace Xamarin.Forms
{
    public static class Forms
    {
        internal static MainLoop Loop;

        // A fresh phone: its main thread, no subscriptions, no dependency instances yet.
        public static void Init()
        {
            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            MessagingCenter.Subscriptions.Clear();
            DependencyService.Instances.Clear();
        }
    }

    // The phone's main thread: posted work runs in order, and async void handlers are counted while they run.
    class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new();
        int running;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        public override void OperationStarted() => Interlocked.Increment(ref running);
        public override void OperationCompleted() => Interlocked.Decrement(ref running);

        // Runs posted work until none is left and no async handler is still running.
        internal void RunUntilIdle()
        {
            while (queue.TryTake(out var work) || (Volatile.Read(ref running) > 0 && queue.TryTake(out work, Timeout.Infinite)))
                work.Item1(work.Item2);
        }
    }

    public enum TargetIdiom { Unsupported, Phone, Tablet }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        /// <summary>
        /// Always Android here, so OnPlatform picks Android values; Xamarin.Forms reports the
        /// running platform.
        /// </summary>
        public static string RuntimePlatform => Android;
        /// <summary>
        /// Always Phone here, unlike Xamarin.Forms, which reports the device's idiom.
        /// </summary>
        public static TargetIdiom Idiom => TargetIdiom.Phone;

        public static void BeginInvokeOnMainThread(Action action) => Forms.Loop.Post(_ => action(), null);

        public static void OpenUri(Uri uri) => ConsolePhone.Current.Open(uri);
    }

    public static class MessagingCenter
    {
        internal static readonly List<(string Message, Delegate Callback)> Subscriptions = new();

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) where TSender : class
            => Subscriptions.Add((message, callback));

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            foreach (var (subscribed, callback) in Subscriptions.ToList())
                if (subscribed == message && callback is Action<TSender, TArgs> action)
                    action(sender, args);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        internal readonly Type Implementor;

        public DependencyAttribute(Type implementorType) => Implementor = implementorType;
    }

    public static class DependencyService
    {
        internal static readonly Dictionary<Type, object> Instances = new();

        public static T Get<T>() where T : class
        {
            // When no Dependency attribute names an implementor of T, First throws here;
            // Xamarin.Forms returns null instead.
            if (!Instances.TryGetValue(typeof(T), out var instance))
                Instances[typeof(T)] = instance = Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                    .First(d => typeof(T).IsAssignableFrom(d.Implementor)).Implementor);
            return (T)instance;
        }
    }

    public class BindableProperty
    {
        internal readonly string Name;

        internal BindableProperty(string name) => Name = name;
    }

    public class Element
    {
        internal string Name;
        readonly Dictionary<string, string> bindings = new();
        object context;
        bool ownContext;

        public ResourceDictionary Resources { get; set; }

        // Bindings are one-way: applied when the context is set, and passed down to children without their own.
        public object BindingContext
        {
            get => context;
            set { ownContext = true; Apply(value); }
        }

        internal void SetBinding(string property, string path) => bindings[property] = path;

        void Apply(object value)
        {
            context = value;
            if (value != null)
                foreach (var (property, path) in bindings)
                {
                    var target = GetType().GetProperty(property);
                    var source = value.GetType().GetProperty(path)?.GetValue(value);
                    target.SetValue(this, target.PropertyType == typeof(string) ? source?.ToString() : source);
                }
            foreach (var kid in Kids.Where(k => k != null && !k.ownContext))
                kid.Apply(value);
        }

        internal virtual IEnumerable<Element> Kids => Enumerable.Empty<Element>();

        internal IEnumerable<Element> Descendants() => Kids.Where(k => k != null).SelectMany(k => k.Descendants().Prepend(k));
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => element.Descendants().OfType<T>().First(e => (e as Element).Name == name);
    }

    public class VisualElement : Element
    {
        Style style;

        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public Color BackgroundColor { get; set; }
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;

        public Style Style
        {
            get => style;
            set
            {
                // Setters are copied onto the element once, when the style is assigned, and a null
                // style throws here, whereas Xamarin.Forms accepts null.
                style = value;
                foreach (var setter in value.Setters)
                    Xaml.XamlLoader.SetProperty(this, setter.Property, setter.Value, "style " + value.TargetType);
            }
        }

        /// <summary>
        /// Nothing takes focus here: the result only reflects IsVisible and IsEnabled, where
        /// Xamarin.Forms reports whether focus was given.
        /// </summary>
        public bool Focus() => IsVisible && IsEnabled;

        // No frames are drawn: the fade ends at once.
        public Task<bool> FadeTo(double opacity, uint length = 250, Easing easing = null)
        {
            Opacity = opacity;
            return Task.FromResult(true);
        }
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }

        // What the phone shows for a view of another assembly, and the camera reading a code.
        internal virtual string Shown() => null;
        internal virtual bool Scan(string text) => false;
    }

    public struct Color
    {
        int r, g, b;
        double a;

        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color Silver = FromRgb(192, 192, 192);

        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 1.0);
        public static Color FromRgba(int r, int g, int b, double a) => new Color { r = r, g = g, b = b, a = a };

        public static Color FromHex(string hex)
        {
            // Only #RRGGBB reads as in Xamarin.Forms: any digits form one number whose low 24 bits
            // give the colour, with alpha 1, where Xamarin.Forms also reads #RGB, #ARGB and
            // #AARRGGBB.
            int rgb = Convert.ToInt32(hex.TrimStart('#'), 16);
            return FromRgb(rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255);
        }

        internal bool IsDefault => a == 0;

        public override string ToString() => $"#{r:X2}{g:X2}{b:X2}";
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double uniformSize) : this(uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) => (Left, Top, Right, Bottom) = (left, top, right, bottom);
    }

    public struct LayoutOptions
    {
        /// <summary>
        /// All six are the same default value here, whereas in Xamarin.Forms each has its own
        /// alignment and expand flag.
        /// </summary>
        public static readonly LayoutOptions Center, CenterAndExpand, EndAndExpand, Fill, FillAndExpand, StartAndExpand;
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public double Value;
        public GridUnitType GridUnitType;

        public GridLength(double value, GridUnitType type) => (Value, GridUnitType) = (value, type);
    }

    public enum StackOrientation { Vertical, Horizontal }
    public enum TextAlignment { Start, Center, End }
    public enum FontAttributes { None, Bold, Italic }
    public enum LineBreakMode { NoWrap, WordWrap }
    public enum ListViewCachingStrategy { RetainElement, RecycleElement }

    public class Keyboard
    {
        public static Keyboard Numeric { get; } = new Keyboard();
    }

    public class Easing
    {
        public static readonly Easing SinInOut = new Easing();
    }

    public class Command
    {
        internal readonly Action Execute;

        public Command(Action execute) => Execute = execute;
    }
}
