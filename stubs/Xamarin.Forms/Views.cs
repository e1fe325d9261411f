// Stand-in for Xamarin.Forms: the layouts, views, list cells, templates and styles the app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    public class StackLayout : Layout
    {
        public StackOrientation Orientation { get; set; }
        public IList<View> Children { get; } = new List<View>();

        internal override IEnumerable<Element> Kids => Children;
    }

    public class Grid : Layout
    {
        public GridChildren Children { get; } = new GridChildren();
        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public double RowSpacing { get; set; }
        public double ColumnSpacing { get; set; }

        internal override IEnumerable<Element> Kids => Children;

        // Nothing is laid out: a child's column and row are not kept.
        public class GridChildren : List<View>
        {
            public void Add(View view, int left, int top) => Add(view);
        }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; }
    }

    public class ScrollView : Layout
    {
        public View Content { get; set; }

        internal override IEnumerable<Element> Kids => new[] { Content };
    }

    public class Frame : Layout
    {
        public View Content { get; set; }
        public float CornerRadius { get; set; }
        public Color BorderColor { get; set; }

        internal override IEnumerable<Element> Kids => new[] { Content };
    }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
    }

    public class InputView : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
    }

    public class Entry : InputView
    {
        public string Placeholder { get; set; }
        public Color PlaceholderColor { get; set; }
        public double FontSize { get; set; }
        public Keyboard Keyboard { get; set; }
        public bool IsPassword { get; set; }

        public event EventHandler Completed;

        internal void Complete() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class Editor : InputView
    {
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public string Image { get; set; }
        public int BorderRadius { get; set; }
        public int CornerRadius { get; set; }

        public event EventHandler Clicked;

        internal void Click() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Switch : View
    {
        bool toggled;

        public bool IsToggled
        {
            get => toggled;
            set
            {
                if (toggled == value) return;
                toggled = value;
                // Toggled is a plain EventHandler carrying EventArgs.Empty here; Xamarin.Forms
                // uses EventHandler<ToggledEventArgs> carrying the new value.
                Toggled?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler Toggled;
    }

    public class Image : View
    {
        public string Source { get; set; }
    }

    public class ActivityIndicator : View
    {
        public Color Color { get; set; }
        public bool IsRunning { get; set; }
    }

    public class BoxView : View
    {
    }

    public class Picker : View
    {
        public string Title { get; set; }
    }

    public class ListView : View
    {
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        /// <summary>
        /// Setting SelectedItem raises no ItemSelected event here, unlike Xamarin.Forms.
        /// </summary>
        public object SelectedItem { get; set; }
        public bool IsPullToRefreshEnabled { get; set; }
        public bool IsRefreshing { get; set; }
        public Command RefreshCommand { get; set; }
        public ListViewCachingStrategy CachingStrategy { get; set; }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        IEnumerable<object> Items => ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();

        // Each row is built anew from the template, with its item as binding context.
        internal IEnumerable<Cell> Rows() => Items.Select(item =>
        {
            var cell = ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return cell;
        });

        internal void Tap(int row)
        {
            SelectedItem = Items.ElementAt(row);
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(SelectedItem));
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object Item { get; }

        internal ItemTappedEventArgs(object item) => Item = item;
    }

    public class Cell : Element
    {
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = new BindableProperty(nameof(Text));
        public static readonly BindableProperty DetailProperty = new BindableProperty(nameof(Detail));

        public string Text { get; set; }
        public string Detail { get; set; }
    }

    public class ViewCell : Cell
    {
        public View View { get; set; }

        internal override IEnumerable<Element> Kids => new[] { View };
    }

    public class DataTemplate
    {
        readonly Func<object> create;
        readonly Dictionary<string, string> bindings = new();

        public DataTemplate(Type type) => create = () => Activator.CreateInstance(type);

        internal DataTemplate(Func<object> create) => this.create = create;

        public void SetBinding(BindableProperty property, string path) => bindings[property.Name] = path;

        internal Cell CreateContent()
        {
            var cell = (Cell)create();
            foreach (var (property, path) in bindings)
                cell.SetBinding(property, path);
            return cell;
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    public class Style
    {
        /// <summary>
        /// A type name as a string here, where Xamarin.Forms takes a Type.
        /// </summary>
        public string TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public class Setter
    {
        /// <summary>
        /// Property names a CLR property and Value is text converted by the XAML loader; in
        /// Xamarin.Forms these are a BindableProperty and an object.
        /// </summary>
        public string Property { get; set; }
        public string Value { get; set; }
    }
}
