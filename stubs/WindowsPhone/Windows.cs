// Stand-in of the phone: System.Windows, the application object and the few plain types the app
// names from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Media;
using Microsoft.Phone;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
            // Always opaque black here, whatever the theme, while on the phone this resource
            // follows the user's light or dark theme.
            Resources["PhoneBackgroundBrush"] = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public FrameworkElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, resourceLocator);
        }

        internal bool OnUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public struct Rect
    {
        /// <summary>
        /// A negative width or height is stored as given here, while the Silverlight Rect
        /// constructor throws for either.
        /// </summary>
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Returns nothing and only writes the text, while Silverlight's MessageBox.Show displays a
        /// dialog and returns a MessageBoxResult once it is closed.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            StandIn.Write("MessageBox: " + messageBoxText);
        }
    }

    /// <summary>
    /// Keeps its XAML and builds a fresh tree from it for each item; events hook the page's methods.
    /// </summary>
    public class DataTemplate
    {
        internal XElement Xml;
        internal object Root;

        public FrameworkElement LoadContent()
        {
            return (FrameworkElement)Xaml.Build(Xml, Root);
        }
    }

    public class FrameworkElement
    {
        private object dataContext;
        internal readonly List<BindingExpression> Bindings = new List<BindingExpression>();

        public string Name { get; set; }
        public Visibility Visibility { get; set; }
        public bool IsEnabled { get; set; } = true;
        public object Tag { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Inherited from the parent unless set here; setting it updates the bindings below.
        /// </summary>
        public object DataContext
        {
            get { return dataContext ?? Parent?.DataContext; }
            set
            {
                dataContext = value;
                Refresh();
            }
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Array.Empty<FrameworkElement>(); }
        }

        public object FindName(string name)
        {
            if (Name == name) return this;
            foreach (var child in LogicalChildren)
            {
                var found = child.FindName(name);
                if (found != null) return found;
            }
            return null;
        }

        internal void Refresh()
        {
            foreach (var binding in Bindings.Where(binding => !binding.HasSource)) binding.Update();
            foreach (var child in LogicalChildren) child.Refresh();
        }

        internal void UpdateSource(string property)
        {
            foreach (var binding in Bindings)
                if (binding.Property.Name == property) binding.UpdateSource();
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        internal void Adopt(object child)
        {
            if (child is FrameworkElement element) element.Parent = this;
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }
}

// Namespaces that the app's files name in a using directive without taking anything from them.
namespace System.Windows.Ink { public class Stroke { } }
namespace System.Windows.Media.Animation { public class Storyboard { } }
namespace System.Windows.Documents { public class Run { } }
namespace System.Windows.Threading { public class Dispatcher { } }
namespace System.Windows.Resources { public class StreamResourceInfo { } }
