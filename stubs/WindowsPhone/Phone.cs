// Stand-in of the phone: pages, the frame with its back stack, and the toolkit's controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class NavigationEventArgs : EventArgs
    {
        public Uri Uri { get; internal set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Uri Uri { get; internal set; }
        public bool Handled { get; set; }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        internal Uri Source;

        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> pages = new Stack<PhoneApplicationPage>();

        public PhoneApplicationFrame()
        {
            StandIn.Frame = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack
        {
            get { return pages.Count > 1; }
        }

        /// <summary>
        /// Opens "/Page.xaml?k=v": the page embedded under that file name, as its x:Class.
        /// </summary>
        public bool Navigate(Uri source)
        {
            var text = source.OriginalString;
            var query = text.IndexOf('?');
            var assembly = Application.Current.GetType().Assembly;
            var stream = assembly.GetManifestResourceStream((query < 0 ? text : text.Substring(0, query)).TrimStart('/'));
            if (stream == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs { Uri = source });
                return false;
            }
            var className = (string)XElement.Load(stream).Attribute(Xaml.X + "Class");
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(className));
            page.Source = source;
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext();
            if (query >= 0)
                foreach (var pair in text.Substring(query + 1).Split('&').Select(p => p.Split('=')))
                    page.NavigationContext.QueryString[pair[0]] = Uri.UnescapeDataString(pair.Length > 1 ? pair[1] : "");
            // The page is shown and Navigated raised before Navigate returns, unlike the phone,
            // where navigation finishes later.
            pages.Push(page);
            Show(page);
            return true;
        }

        public void GoBack()
        {
            pages.Pop();
            Show(pages.Peek());
        }

        private void Show(PhoneApplicationPage page)
        {
            Content = page;
            var args = new NavigationEventArgs { Uri = page.Source };
            Navigated?.Invoke(this, args);
            page.OnNavigatedTo(args);
            page.RaiseLoaded();
        }
    }

    public class ListPickerItem : ContentControl
    {
    }

    /// <summary>
    /// Selects its first item once it has items.
    /// </summary>
    public class ListPicker : Selector
    {
        public ListPicker()
        {
            Items.CollectionChanged += (sender, e) =>
            {
                if (SelectedIndex < 0) SelectedIndex = 0;
            };
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Array.Empty<FrameworkElement>(); }
        }
    }

    public class WrapPanel : Panel
    {
    }
}
