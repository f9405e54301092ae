// Stand-in of the phone: the app bar, the app's lifetime events and the Start screen, which is
// kept in the phone folder (StartScreen.txt) so that it outlives the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public List<object> Buttons { get; } = new List<object>();
        public List<object> MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public event EventHandler<LaunchingEventArgs> Launching;
#pragma warning disable CS0067 // hooked by App.xaml; the stand-in starts the app afresh and raises only Launching
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
#pragma warning restore CS0067

        internal void OnLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }
    }

    /// <summary>
    /// Only the two image uris are kept; the phone's class also has Title, Count, BackTitle and
    /// BackContent.
    /// </summary>
    public class StandardTileData
    {
        public Uri BackgroundImage { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    public class ShellTile
    {
        private static List<ShellTile> tiles;

        internal string Front;
        internal string Back;

        public Uri NavigationUri { get; private set; }

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return Tiles; }
        }

        internal static List<ShellTile> Tiles
        {
            get
            {
                if (tiles == null)
                {
                    var file = StartScreen();
                    tiles = File.Exists(file)
                        ? File.ReadAllLines(file).Select(line => line.Split('\t')).Select(parts =>
                            new ShellTile { NavigationUri = new Uri(parts[0], UriKind.Relative), Front = parts[1], Back = parts[2] }).ToList()
                        : new List<ShellTile> { new ShellTile { NavigationUri = new Uri("/", UriKind.Relative), Front = "", Back = "" } };
                }
                return tiles;
            }
        }

        /// <summary>
        /// Pins a tile; a second tile with the same uri is refused, as on the phone.
        /// </summary>
        public static void Create(Uri navigationUri, StandardTileData initialData)
        {
            if (Tiles.Any(tile => tile.NavigationUri.OriginalString == navigationUri.OriginalString))
                throw new InvalidOperationException("Tiles can only be created once for each uri");
            var created = new ShellTile
            {
                NavigationUri = navigationUri,
                Front = initialData.BackgroundImage?.OriginalString ?? "",
                Back = initialData.BackBackgroundImage?.OriginalString ?? ""
            };
            // The app keeps running after the tile is added, whereas the phone leaves the app for
            // the Start screen once a tile is created.
            Tiles.Add(created);
            Save();
            StandIn.Write(("ShellTile.Create: " + created).TrimEnd());
        }

        public void Delete()
        {
            Tiles.Remove(this);
            Save();
        }

        public override string ToString()
        {
            return NavigationUri.OriginalString + " " + Front + " " + Back;
        }

        private static string StartScreen()
        {
            return Path.Combine(StandIn.Folder, "StartScreen.txt");
        }

        private static void Save()
        {
            File.WriteAllLines(StartScreen(), Tiles.Select(tile => tile.NavigationUri.OriginalString + "\t" + tile.Front + "\t" + tile.Back));
        }
    }
}
