/*
 * Builds a page that cuts the chosen photo into tile-sized pieces and lets the user pin each
 * piece. The constructor reads the selected photo, layout and trim option from App.Settings. It
 * asks HelperFunctions for one source rectangle per tile, and gets rectangles for the background
 * photo too when that is enabled. It then fills a bound list with a preview and an enabled button
 * per piece. Pressing a button disables it and passes that piece's index, along with the shared
 * ID, photos and rectangles, to HelperFunctions.CreateTilePart.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Resources;

namespace CustomTiles
{
    public partial class AddTileDetails : PhoneApplicationPage
    {
        private string ID;
        private Rect[] SourceImageRects;
        private Rect[] BackSourceImageRects;
        private WriteableBitmap Bitmap;
        private WriteableBitmap BitmapBack;

        ObservableCollection<MyListItem> ListOfTiles;

        // Constructor
        public AddTileDetails()
        {
            InitializeComponent();

            // One ID is made per page instance and shared by every tile part created from it.
            this.ID = HelperFunctions.GetUniqueID();

            Bitmap = HelperFunctions.GetImageFromPicture(App.Settings.SelectedPhoto);
            Rect[] unusedRects;
            // Only the first set of rectangles is kept; the second out value is ignored.
            HelperFunctions.GetRectFromPhoto(this.Bitmap, App.Settings.Layout, out SourceImageRects, out unusedRects, App.Settings.TrimBlankArea);
            // Without both conditions, BitmapBack and BackSourceImageRects stay null and are
            // passed to CreateTilePart as null.
            if (App.Settings.ShowBackgroundPhoto && App.Settings.SelectedBackgroundPhoto != null)
            {
                BitmapBack = HelperFunctions.GetImageFromPicture(App.Settings.SelectedBackgroundPhoto);
                HelperFunctions.GetRectFromPhoto(this.BitmapBack, App.Settings.Layout, out BackSourceImageRects, out unusedRects, App.Settings.TrimBlankArea);
            }

            ListOfTiles = new ObservableCollection<MyListItem>();
            for (int i = 0; i < SourceImageRects.Length; ++i)
            {
                WriteableBitmap b = new WriteableBitmap((int)HelperFunctions.TileSize, (int)HelperFunctions.TileSize);
                // Copies the i-th source rectangle of the photo into the square preview, so there
                // is one preview per rectangle.
                b.Blit(new Rect(0, 0, HelperFunctions.TileSize, HelperFunctions.TileSize), this.Bitmap, SourceImageRects[i]);
                b.Invalidate();

                MyListItem item = new MyListItem();
                item.Index = i;
                item.Preview = b;
                item.ButtonEnabled = true;
                this.ListOfTiles.Add(item);
            }

            this.List1.ItemsSource = this.ListOfTiles;
            this.List1.DataContext = this.ListOfTiles;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(CustomTiles.resources.CTResource.STRX_PIN_TILE_WALKTHROUGH);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                // The cast requires the button's Tag to hold a boxed int; each item's Index equals
                // its list position, so it can index ListOfTiles directly.
                int index = (int)b.Tag;
                if (index >= 0 && index < this.ListOfTiles.Count)
                {
                    // The setter raises a change notification, so the bound button turns disabled
                    // before the tile is created.
                    this.ListOfTiles[index].ButtonEnabled = false;

                    HelperFunctions.CreateTilePart(index, SourceImageRects, ID, Bitmap, BitmapBack, BackSourceImageRects);
                }
            }
        }
    }

    public class MyListItem : MyNotifyPropertyChanged
    {
        public WriteableBitmap Preview { get; set; }
        public int Index { get; set; }

        private bool _ButtonEnabled;
        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool ButtonEnabled
        {
            get { return _ButtonEnabled; }
            set { 
                _ButtonEnabled = value;
                NotifyPropertyChanged("ButtonEnabled");
            }
        }
    }
}
