// Stand-in of the phone: the device. It starts the app on a phone folder (Pictures/, IsolatedStore/,
// the Start screen), carries out the typed commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Phone
{
    public class Device
    {
        private const string AppAssembly = "CustomTiles";
        /// <summary>
        /// The app's and the phone's static fields as a new process has them.
        /// </summary>
        private static Dictionary<FieldInfo, object> firstValues;
        private readonly string folder;
        private readonly TextWriter output;

        public Device(string folder, TextWriter output)
        {
            this.folder = Path.GetFullPath(folder);
            this.output = output;
            Directory.CreateDirectory(Path.Combine(this.folder, "Pictures"));
            Directory.CreateDirectory(Path.Combine(this.folder, "IsolatedStore", "Shared", "ShellContent"));
            Start("/");
        }

        /// <summary>
        /// The running app, or null once it has closed.
        /// </summary>
        public Application App { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return App == null ? null : StandIn.Frame.Content as PhoneApplicationPage; }
        }

        /// <summary>
        /// Starts the app afresh, as a new process would, at uri; "/" is the manifest's first page.
        /// </summary>
        private void Start(string uri)
        {
            var app = Assembly.Load(AppAssembly);
            if (firstValues == null)
            {
                firstValues = new Dictionary<FieldInfo, object>();
                foreach (var type in new[] { app, typeof(Application).Assembly }.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters))
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsLiteral))
                        firstValues[field] = field.GetValue(null);
                }
            }
            foreach (var pair in firstValues) pair.Key.SetValue(null, pair.Value);
            StandIn.Folder = folder;
            StandIn.Output = output;
            if (uri == "/")
            {
                using (var manifest = app.GetManifestResourceStream("WMAppManifest.xml"))
                    uri = "/" + XElement.Load(manifest).Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            }
            Guard(() =>
            {
                App = (Application)Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
                PhoneApplicationService.Current?.OnLaunching();
                StandIn.Frame.Navigate(new Uri(uri, UriKind.Relative));
            });
        }

        /// <summary>
        /// An exception that escapes the app goes to Application.UnhandledException; unhandled, the
        /// app closes.
        /// </summary>
        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception caught)
            {
                var e = caught;
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                output.WriteLine("Unhandled exception: " + e);
                if (App == null || !App.OnUnhandledException(e)) App = null;
            }
        }

        public void Run(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            var command = words[0];
            var tiles = ShellTile.Tiles;
            int index;
            if (command == "tiles")
            {
                for (int i = 0; i < tiles.Count; i++) output.WriteLine((i + " " + tiles[i]).TrimEnd());
            }
            else if ((command == "launch" || command == "unpin") && words.Length > 1 && int.TryParse(words[1], out index) && index >= 0 && index < tiles.Count)
            {
                if (command == "launch") Start(tiles[index].NavigationUri.OriginalString);
                else tiles[index].Delete();
            }
            else if (App == null)
            {
                output.WriteLine("The app is closed.");
            }
            else if (command == "back")
            {
                // Here backing out of the first page only marks the app as closed. On the phone,
                // PhoneApplicationService.Closing is raised first, and nothing raises it here.
                if (StandIn.Frame.CanGoBack) Guard(StandIn.Frame.GoBack);
                else App = null;
            }
            else if (command == "tap" && words.Length > 1)
            {
                Tap(line.Trim().Substring(4).Trim());
            }
            else if (command == "pick" && words.Length > 2 && Find(words[1]) is Selector selector && int.TryParse(words[2], out index) && index >= 0 && index < selector.Count)
            {
                Guard(() => selector.SelectedIndex = index);
            }
            else if (command == "type" && words.Length > 1 && Find(words[1]) is TextBox box)
            {
                box.Text = words.Length > 2 ? words[2] : "";
            }
            else if (command == "save" && words.Length > 2 && Find(words[1]) is Image image && image.Source is BitmapSource bitmap)
            {
                using (var file = File.Create(words[2])) bitmap.SavePng(file);
            }
            else
            {
                output.WriteLine("Can't do that: " + line);
            }
        }

        /// <summary>
        /// Taps "NAME" (an x:Name or a text) or "LIST N", the button in item N of that list.
        /// </summary>
        private void Tap(string name)
        {
            Button button;
            int index;
            var parts = name.Split(' ');
            if (parts.Length == 2 && Find(parts[0]) is ItemsControl list && int.TryParse(parts[1], out index) && index >= 0 && index < list.Generated.Count)
                button = Elements(list.Generated[index]).OfType<Button>().FirstOrDefault();
            else
                button = Elements(Page).OfType<Button>().FirstOrDefault(b => b.Name == name || Equals(b.Content, name));
            var menu = AppBar().FirstOrDefault(m => m.Text == name);
            if (button == null && menu == null) output.WriteLine("Nothing to tap: " + name);
            else if (!(button?.IsEnabled ?? menu.IsEnabled)) output.WriteLine("Disabled: " + name);
            else if (button != null) Guard(button.OnClick);
            else Guard(menu.OnClick);
        }

        private FrameworkElement Find(string name)
        {
            return Elements(Page).FirstOrDefault(element => element.Name == name);
        }

        private static IEnumerable<FrameworkElement> Elements(FrameworkElement root)
        {
            return Visible(root, 0).Select(pair => pair.Key);
        }

        /// <summary>
        /// The app bar's buttons, then its menu items.
        /// </summary>
        private IEnumerable<ApplicationBarMenuItem> AppBar()
        {
            var bar = Page.ApplicationBar;
            return bar == null ? Enumerable.Empty<ApplicationBarMenuItem>() : bar.Buttons.Concat(bar.MenuItems).Cast<ApplicationBarMenuItem>();
        }

        /// <summary>
        /// The visible elements under element, each with its depth.
        /// </summary>
        private static IEnumerable<KeyValuePair<FrameworkElement, int>> Visible(FrameworkElement element, int depth)
        {
            if (element == null || element.Visibility != Visibility.Visible) yield break;
            yield return new KeyValuePair<FrameworkElement, int>(element, depth);
            foreach (var child in element.LogicalChildren)
                foreach (var pair in Visible(child, depth + 1)) yield return pair;
        }

        /// <summary>
        /// The current page's visible elements, one a line, indented by depth, then the app bar.
        /// </summary>
        public string Screen()
        {
            if (Page == null) return "(the app is closed)\n";
            var screen = new StringBuilder();
            foreach (var pair in Visible(Page, 0))
            {
                var element = pair.Key;
                var value = element is TextBlock block ? block.Text
                    : element is TextBox box ? box.Text
                    : element is CheckBox check ? (check.IsChecked == true ? "[x] " : "[ ] ") + check.Content
                    : element is Button button ? button.Content as string
                    : element is Image image ? (image.Source is BitmapSource bitmap ? bitmap.PixelWidth + "x" + bitmap.PixelHeight : "no image")
                    : element is ListPicker picker && picker.SelectedIndex >= 0 ? (picker.Items[picker.SelectedIndex] as ContentControl)?.Content as string
                    : null;
                screen.Append(new string(' ', pair.Value * 2)).Append(element.GetType().Name);
                if (element.Name != null) screen.Append(' ').Append(element.Name);
                if (value != null) screen.Append(": ").Append(value);
                screen.AppendLine(element.IsEnabled ? "" : " (disabled)");
            }
            foreach (var item in AppBar())
                screen.AppendLine("app bar " + item.GetType().Name + ": " + item.Text + (item.IsEnabled ? "" : " (disabled)"));
            return screen.ToString();
        }
    }
}
