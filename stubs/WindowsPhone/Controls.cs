// Stand-in of the phone: the controls a page is built of, as plain objects that draw nothing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<FrameworkElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, FrameworkElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children; }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ContentControl : FrameworkElement
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return content is FrameworkElement element ? new[] { element } : Array.Empty<FrameworkElement>(); }
        }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts as null here, while Silverlight's TextBlock starts with an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class CheckBox : Button
    {
        public bool? IsChecked { get; set; } = false;

        /// <summary>
        /// Toggles, writes a TwoWay binding back to its source, then raises Click.
        /// </summary>
        internal override void OnClick()
        {
            IsChecked = IsChecked != true;
            UpdateSource("IsChecked");
            base.OnClick();
        }
    }

    /// <summary>
    /// Shows Items, or with ItemsSource one tree from ItemTemplate for each element, whose
    /// DataContext is that element.
    /// </summary>
    public class ItemsControl : FrameworkElement
    {
        private IEnumerable itemsSource;
        internal readonly List<FrameworkElement> Generated = new List<FrameworkElement>();

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            // Item trees are built once, when ItemsSource is set, and a null ItemTemplate throws.
            // Silverlight also rebuilds them when a collection that raises CollectionChanged
            // changes, and shows each item's ToString when there is no template.
            set
            {
                itemsSource = value;
                Generated.Clear();
                foreach (var item in value ?? Array.Empty<object>())
                {
                    var element = ItemTemplate.LoadContent();
                    element.Parent = this;
                    element.DataContext = item;
                    Generated.Add(element);
                }
            }
        }

        internal int Count
        {
            get { return itemsSource == null ? Items.Count : itemsSource.Cast<object>().Count(); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Generated; }
        }
    }

    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class ListBox : Selector
    {
    }

    /// <summary>
    /// Carries no AddedItems or RemovedItems, unlike Silverlight's SelectionChangedEventArgs, which
    /// lists both.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
