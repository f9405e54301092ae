/*
 * Cuts a photo into square pieces, pins each piece as its own Start tile, and runs the action
 * saved for a tile group. GetRectForTile gives the layout of the pieces in tile space, and
 * GetRectFromPhoto gives the matching source squares in the photo. CreateTilePart crops one piece,
 * writes it as a JPEG to shared isolated storage and pins it with a navigation URI that carries
 * the group ID and the piece index. Actions live in App.Settings.ActionsDictionary, keyed by group
 * ID, and RemoveUnusedTiles deletes images and actions that no pinned tile refers to any more.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;
using CustomTiles.resources;
using Microsoft.Phone.Tasks;
namespace CustomTiles
{
    public class HelperFunctions
    {
        /// <summary>
        /// Side length, in pixels, of one square tile piece. It sets the size of each saved tile
        /// image and the step between piece positions in GetRectForTile.
        /// </summary>
        public static double TileSize = 173;

        /// <summary>
        /// Fills rects with one rectangle per piece in row order (left to right, then down) and
        /// totalRect with the bounding size of the whole layout. Pieces are placed TileSize apart,
        /// but most are 172 square, which leaves a one-unit strip before the next piece; OnexOne
        /// and OnexTwo use TileSize for some sides.
        /// </summary>
        public static void GetRectForTile(TileLayouts layout, out Rect totalRect, out Rect[] rects)
        {
            switch (layout)
            {
                case TileLayouts.OnexOne:
                    rects = new Rect[1];
                    rects[0] = new Rect(0,0, TileSize, TileSize);
                    totalRect = new Rect(0, 0, TileSize ,TileSize);
                    break;
                case TileLayouts.TwoxOne:
                    rects = new Rect[2];
                    rects[0] = new Rect(0, 0, 172, 172);
                    rects[1] = new Rect(TileSize, 0, 172, 172);
                    totalRect = new Rect(0, 0, TileSize * 2, TileSize);
                    break;
                case TileLayouts.OnexTwo:
                    rects = new Rect[2];
                    rects[0] = new Rect(0, 0, TileSize, 172);
                    rects[1] = new Rect(0, TileSize, TileSize, TileSize);
                    totalRect = new Rect(0, 0, TileSize, TileSize * 2);
                    break;
                case TileLayouts.TwoxTwo:
                    rects = new Rect[4];
                    rects[0] = new Rect(0, 0, 172, 172);
                    rects[1] = new Rect(TileSize, 0, 172, 172);
                    rects[2] = new Rect(0, TileSize, 172, 172);
                    rects[3] = new Rect(TileSize, TileSize, 172, 172);
                    totalRect = new Rect(0, 0, TileSize *2, TileSize * 2);
                    break;
                // Any layout not matched above, TwoxThree included, gets a six-piece grid two
                // pieces wide and three high, 346 by 519 in total.
                default:
                    rects = new Rect[6];
                    rects[0] = new Rect(0, 0, 172, 172);
                    rects[1] = new Rect(TileSize, 0, 172, 172);
                    rects[2] = new Rect(0, TileSize, 172, 172);
                    rects[3] = new Rect(TileSize, TileSize, 172, 172);
                    rects[4] = new Rect(0, TileSize * 2, 172, 172);
                    rects[5] = new Rect(TileSize, TileSize * 2, 172, 172);
                    totalRect = new Rect(0, 0, TileSize *2, TileSize * 3);
                    break;
            }
        }


        /// <summary>
        /// Computes the square region of the photo that each piece shows, in the same order as the
        /// destination rectangles from GetRectForTile. The block of pieces is sized from one
        /// dimension of the photo and centred along the other. With TrimSpace, an 11-pixel strip is
        /// left out between neighbouring columns and rows, so the photo is cut as if a gap
        /// separated the pinned tiles.
        /// </summary>
        public static void GetRectFromPhoto(BitmapSource bmp, TileLayouts layout,
            out Rect[] SourceImageRects,
            out Rect[] destinationTileRects, bool TrimSpace)
        {
            // Integer division would give 0 or 1 for most photos, so the width is cast to double
            // first.
            var aspectRatio = (double)bmp.PixelWidth / bmp.PixelHeight;

            Rect sourceRect;
            GetRectForTile(layout, out sourceRect, out destinationTileRects);
            //Compute Starting and Ending points for image source

            var SourceWidth = bmp.PixelWidth; var SourceHeight = bmp.PixelHeight;
            // Gap, in source pixels, skipped between neighbouring columns (WidthExtra) and rows
            // (HeightExtra). Both stay 0 when TrimSpace is false, so the pieces then touch.
            var WidthExtra = 0;
            var HeightExtra = 0;

            if(TrimSpace)
            {
                // Only the two-column layouts get a column gap.
                switch (layout)
                {
                    case TileLayouts.TwoxOne:
                    case TileLayouts.TwoxThree:
                    case TileLayouts.TwoxTwo:
                        WidthExtra += 11;
                        break;
                }
                // Only layouts with more than one row get a row gap.
                if (layout == TileLayouts.OnexTwo || layout == TileLayouts.TwoxTwo || layout == TileLayouts.TwoxThree)
                {
                    HeightExtra += 11;
                }
                // The gaps are taken out of the usable size first, so the piece sizes computed
                // below leave room for them.
                SourceWidth -= WidthExtra;
                SourceHeight -= HeightExtra;


                // Three rows have two row gaps, so TwoxThree loses 22 pixels of height in total.
                if (layout == TileLayouts.TwoxThree)
                {
                    SourceHeight -= HeightExtra;
                }
            }
            // One piece: the largest centred square. Example: a 1200 by 800 photo gives
            // aspectRatio 1.5, x = (1200 - 800) / 2 = 200, and the square (200, 0, 800, 800).
            if (layout == TileLayouts.OnexOne)
            {
                SourceImageRects = new Rect[1];
                if (aspectRatio > 1)
                {
                    SourceImageRects[0] = new Rect(ComputeStartingPointFor(SourceWidth, SourceHeight),
                                                   0, SourceHeight, SourceHeight);
                }
                else if (aspectRatio < 1)
                {
                    SourceImageRects[0] = new Rect(0, ComputeStartingPointFor(SourceHeight, SourceWidth),
                                                   SourceWidth, SourceWidth);
                }
                else
                {
                    SourceImageRects[0] = new Rect(0, 0, SourceHeight, SourceHeight);
                }
            }
            else if (layout == TileLayouts.TwoxOne)
            {
                // Two side-by-side pieces, each with a side of half the usable width, centred
                // vertically; the second starts after the first plus the column gap. Example: 1000
                // by 800 trimmed to 989 wide gives sides of 494 (integer division), y = (800 -
                // 494) / 2 = 153, and x positions 0 and 505.
                SourceImageRects = new Rect[2];
                if (aspectRatio > 1)
                {
                    SourceImageRects[0] = new Rect(0, ComputeStartingPointFor(SourceHeight, (SourceWidth / 2)),
                                                   SourceWidth / 2, SourceWidth / 2);
                    SourceImageRects[1] = new Rect(SourceWidth / 2 + WidthExtra, ComputeStartingPointFor(SourceHeight, (SourceWidth / 2)), SourceWidth / 2, SourceWidth / 2);
                }
                else if (aspectRatio <= 1)
                {
                    SourceImageRects[0] = new Rect(0, ComputeStartingPointFor(SourceHeight, (SourceWidth / 2)),
                                                   SourceWidth / 2, SourceWidth / 2);
                    SourceImageRects[1] = new Rect(SourceWidth / 2 + WidthExtra, ComputeStartingPointFor(SourceHeight, (SourceWidth / 2)), SourceWidth / 2, SourceWidth / 2);
                }

            }
            else if (layout == TileLayouts.OnexTwo)
            {
                // Two stacked pieces, each with a side of half the usable height, centred
                // horizontally; the second starts below the first plus the row gap. Example: 800
                // by 1000 trimmed to 989 high gives sides of 494, x = 153, and y positions 0 and
                // 505.
                SourceImageRects = new Rect[2];
                if (aspectRatio > 1)
                {
                    SourceImageRects[0] = new Rect(ComputeStartingPointFor(SourceWidth, SourceHeight / 2), 0,
                                                   SourceHeight / 2, SourceHeight / 2);
                    SourceImageRects[1] = new Rect(ComputeStartingPointFor(SourceWidth, (SourceHeight / 2)), SourceHeight / 2 + HeightExtra, SourceHeight / 2, SourceHeight / 2);
                }
                else if (aspectRatio <= 1)
                {
                    SourceImageRects[0] = new Rect(ComputeStartingPointFor(SourceWidth, SourceHeight / 2), 0,
                                                   SourceHeight / 2, SourceHeight / 2);
                    SourceImageRects[1] = new Rect(ComputeStartingPointFor(SourceWidth, (SourceHeight / 2)), SourceHeight / 2 + HeightExtra, SourceHeight / 2, SourceHeight / 2);

                }

            }
            else if (layout == TileLayouts.TwoxTwo)
            {
                // Four pieces in a two-by-two block. For a wide photo the block is sized from the
                // usable height and centred on the width; for a tall one it is sized from the
                // usable width and centred on the height; a square photo starts at the corner.
                // Example: 1000 by 800 trimmed to 989 by 789 gives xx = 100, sides of 394, and
                // pieces at (100, 0), (505, 0), (100, 405) and (505, 405).
                SourceImageRects = new Rect[4];
                if (aspectRatio > 1)
                {
                    var xx = ComputeStartingPointFor(SourceWidth, SourceHeight); var yy = 0d;
                    // Integer division of the int sizes, so an odd size drops its last pixel.
                    var w = SourceHeight / 2; var h = SourceHeight / 2;
                    SourceImageRects[0] = new Rect(xx, yy, w, h);
                    SourceImageRects[1] = new Rect(xx + w + WidthExtra, yy, w, h);
                    SourceImageRects[2] = new Rect(xx, yy + h + HeightExtra, w, h);
                    SourceImageRects[3] = new Rect(xx + w + WidthExtra, yy + h + HeightExtra, w, h);
                }
                else if (aspectRatio < 1)
                {
                    var xx = 0d; var yy = ComputeStartingPointFor(SourceHeight, SourceWidth);
                    var w = SourceWidth / 2; var h = SourceWidth / 2;
                    SourceImageRects[0] = new Rect(xx, yy, w, h);
                    SourceImageRects[1] = new Rect(xx + w + WidthExtra, yy, w, h);
                    SourceImageRects[2] = new Rect(xx, yy + h + HeightExtra, w, h);
                    SourceImageRects[3] = new Rect(xx + w + WidthExtra, yy + h + HeightExtra, w, h);
                }
                else
                {
                    var xx = 0d; var yy = 0d;
                    var w = SourceWidth / 2; var h = SourceWidth / 2;
                    SourceImageRects[0] = new Rect(xx, yy, w, h);
                    SourceImageRects[1] = new Rect(xx + w + WidthExtra, yy, w, h);
                    SourceImageRects[2] = new Rect(xx, yy + h + HeightExtra, w, h);
                    SourceImageRects[3] = new Rect(xx + w + WidthExtra, yy + h + HeightExtra, w, h);
                }
            }
            else
            {
                SourceImageRects = new Rect[6];
                // Photos at least about two-thirds as wide as tall take their piece size from the
                // height, and the two-piece block is centred on the width. Narrower photos take it
                // from the width and are centred vertically over three piece-heights.
                if (aspectRatio >= .67)
                {
                    // Example: 800 by 1000 trimmed to 789 by 978 gives aspectRatio 0.8, sides of
                    // 326, a block 652 wide, xx = 68.5, columns at 68.5 and 405.5, and rows at 0,
                    // 337 and 674.
                    double xx = ComputeStartingPointFor(SourceWidth, (SourceHeight / 3) * 2); double yy = 0;
                    double w = SourceHeight / 3; double h = SourceHeight / 3;

                    SourceImageRects[0] = new Rect(xx, yy, w, h);
                    SourceImageRects[1] = new Rect(xx + w + WidthExtra, yy, w, h);
                    SourceImageRects[2] = new Rect(xx, yy + h + HeightExtra, w, h);
                    SourceImageRects[3] = new Rect(xx + w + WidthExtra, yy + h + HeightExtra, w, h);
                    SourceImageRects[4] = new Rect(xx, yy + h * 2 + HeightExtra * 2, w, h);
                    SourceImageRects[5] = new Rect(xx + w + WidthExtra, yy + h * 2 + HeightExtra * 2, w, h);
                }
                else
                {
                    // Example: 600 by 1000 gives aspectRatio 0.6; trimmed to 589 by 978 it gives
                    // sides of 294, a block 882 high, and yy = 48.
                    double xx = 0; double yy = ComputeStartingPointFor(SourceHeight, (SourceWidth / 2) * 3);
                    double w = SourceWidth / 2; double h = SourceWidth / 2;
                    SourceImageRects[0] = new Rect(xx, yy, w, h);
                    SourceImageRects[1] = new Rect(xx + w + WidthExtra, yy, w, h);
                    SourceImageRects[2] = new Rect(xx, yy + h + HeightExtra, w, h);
                    SourceImageRects[3] = new Rect(xx + w + WidthExtra, yy + h + HeightExtra, w, h);
                    SourceImageRects[4] = new Rect(xx, yy + h * 2 + HeightExtra * 2, w, h);
                    SourceImageRects[5] = new Rect(xx + w + WidthExtra, yy + h * 2 + HeightExtra * 2, w, h);
                }
            }
        }

        /// <summary>
        /// Offset that centres a span of chunkwidth inside width, such as (1200 - 800) / 2 = 200.
        /// It is negative when chunkwidth is larger than width.
        /// </summary>
        public static double ComputeStartingPointFor(double width, double chunkwidth)
        {
            return (width - chunkwidth) / 2;
        }

        /// <summary>
        /// Decodes the picture's full image into a writable bitmap, or returns null when the
        /// picture gives no stream. CreateOptions None makes SetSource decode at once instead of
        /// delaying, so the WriteableBitmap built from it has the pixels. The stream is disposed
        /// after the copy.
        /// </summary>
        public static WriteableBitmap GetImageFromPicture(Picture photo)
        {
            var srcImg = new BitmapImage();
            srcImg.CreateOptions = BitmapCreateOptions.None;
            var s = photo.GetImage();
            if (s == null) return null;
            using (s)
            {
                srcImg.SetSource(s);
                return new WriteableBitmap(srcImg);
            }
        }

        /// <summary>
        /// Clears stale images and actions first, then pins a single-piece tile at once for
        /// OnexOne; every other layout goes to the details page instead. The cleanup runs before
        /// CreateTilePart saves the new action, because a group with no pinned piece yet would
        /// otherwise lose its action.
        /// </summary>
        public static void CreateTile(TileLayouts layout, Picture picture, NavigationService NavigationService)
        {
            RemoveUnusedTiles();

            if (layout == TileLayouts.OnexOne)
            {
                Rect[] destinationRects, srcRects;
                WriteableBitmap bi = HelperFunctions.GetImageFromPicture(picture);
                GetRectFromPhoto(bi, layout, out srcRects, out destinationRects, App.Settings.TrimBlankArea);
                // A group ID that no pinned tile uses yet; the single piece gets index 0, so its
                // tile ID is that ID followed by .0.
                var TileID = GetUniqueID();
                CreateTilePart(0, srcRects, TileID, bi, null, null);
            }
            else
            {
                NavigationService.Navigate(new Uri("/AddTileDetails.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Pins the piece at index of group TileGroupId. The piece's region of bmp, and of backBmp
        /// when one is given, is scaled into a TileSize square, saved under Shared/ShellContent as
        /// ID.jpg and ID.b.jpg, and used as the tile's front and back images. Each piece registers
        /// the group's action, and SaveAction keeps whichever came first.
        /// </summary>
        public static void CreateTilePart(int index, Rect[] SourceImageRects, string TileGroupId,
                                          WriteableBitmap bmp, WriteableBitmap backBmp, Rect[] BackSourceImageRects)
        {
            SaveAction(TileGroupId, App.Settings.Action);

            // Piece IDs take the form "group.index", such as "3.1". RemoveUnusedTiles rebuilds
            // this same form from the navigation URI.
            var TileId = string.Format("{0}.{1}", TileGroupId, index);

            // Blit scales the source region to fill the whole 173-pixel square, and Invalidate
            // marks the changed pixels for redraw before the save.
            var bi = new WriteableBitmap((int)TileSize, (int)TileSize);
            bi.Blit(new Rect(0, 0, TileSize, TileSize), bmp, SourceImageRects[index]);
            bi.Invalidate();
            WriteableBitmap backbi = null;
            if (backBmp != null)
            {
                backbi = new WriteableBitmap((int)TileSize, (int)TileSize);
                backbi.Blit(new Rect(0, 0, TileSize, TileSize), backBmp, BackSourceImageRects[index]);
                backbi.Invalidate();
            }
            // Local images for Start tiles must sit under Shared/ShellContent in isolated storage;
            // the isostore:/ URIs below point the tile at these same files.
            using (var userStoreForApplication = IsolatedStorageFile.GetUserStoreForApplication())
            {
                try
                {
                    using (var imageFile = userStoreForApplication.CreateFile(GetSaveUrlForTile(TileId)))
                    {
                        // Quality 100 and orientation 0, at the bitmap's own 173 by 173 size.
                        bi.SaveJpeg(imageFile, bi.PixelWidth, bi.PixelHeight, 0, 100);
                    }
                    if (backbi != null)
                    {
                        using (var backFile = userStoreForApplication.CreateFile(GetSaveUrlForTile(TileId + ".b")))
                        {
                            backbi.SaveJpeg(backFile, backbi.PixelWidth, backbi.PixelHeight, 0, 100);
                        }
                    }
                    var tileData = new StandardTileData
                                       {
                                           BackgroundImage = new Uri(GetIsoStoreUrlForTile(TileId), UriKind.Absolute)
                                       };
                    if (backBmp != null)
                        tileData.BackBackgroundImage = new Uri(GetIsoStoreUrlForTile(TileId + ".b"), UriKind.Absolute);
                    // The tile opens MainPage with ID and Part in the query; GetUniqueID and
                    // RemoveUnusedTiles parse this same form back from ShellTile.ActiveTiles.
                    ShellTile.Create(new Uri(GetNavigateUrlForTile(TileGroupId, index), UriKind.Relative), tileData);
                }
                catch (IsolatedStorageException)
                {
                    // Storage errors while writing the images or pinning show the disk-full
                    // message; any other exception ends the method without a message.
                    MessageBox.Show(CTResource.STRX_DISK_FULL);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// File URI form of the tile image path, which the tile uses as its image source.
        /// </summary>
        private static string GetIsoStoreUrlForTile(string ID)
        {
            return string.Format("isostore:/Shared/ShellContent/{0}.jpg", ID);
        }

        /// <summary>
        /// The same path relative to the store root, used to create the file.
        /// </summary>
        private static string GetSaveUrlForTile(string ID)
        {
            return string.Format("Shared/ShellContent/{0}.jpg", ID);
        }

        private static string GetNavigateUrlForTile(string ID, int Part)
        {
            return string.Format("/MainPage.xaml?ID={0}&Part={1}", ID, Part);
        }

        /// <summary>
        /// Returns the lowest number from 0 to 99 that no pinned tile's navigation URI contains as
        /// ID=n. If all 100 are taken, the loop ends with ID at 100 and returns "100".
        /// </summary>
        public static string GetUniqueID()
        {
            int ID = 0;
            for (ID = 0; ID < 100; ID++)
            {
                bool found = false;
                foreach (ShellTile item in ShellTile.ActiveTiles)
                {
                    if (item.NavigationUri.ToString().Contains(string.Format("ID={0}", ID)))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found) return ID.ToString();
            }
            return ID.ToString();
        }

        /// <summary>
        /// Deletes tile images and saved actions that no pinned tile refers to. Example: a tile
        /// with URI /MainPage.xaml?ID=3&amp;Part=1 yields key 3.1; the files 3.1.jpg and 3.1.b.jpg
        /// both strip to 3.1 and are kept, and the action keyed 3 is kept because 3.1 starts with 3
        /// followed by a dot.
        /// </summary>
        public static void RemoveUnusedTiles()
        {
            var foundTile = new System.Collections.Generic.Dictionary<string, bool>();
            foreach (ShellTile item in ShellTile.ActiveTiles)
            {
                var s = item.NavigationUri.ToString();
                // Tiles with an empty or root URI, such as the app's own main tile, are skipped.
                if (string.IsNullOrEmpty(s) || s == "/") continue;
                // Only URIs holding an & are parsed: everything up to the first = is dropped, and
                // &Part= becomes the dot, which gives group.index.
                if (s.Contains("&"))
                {
                    s = s.Remove(0, s.IndexOf('=') + 1);
                    s = s.Replace("&Part=", ".");
                    if (!foundTile.ContainsKey(s)) foundTile.Add(s, true);
                }
            }
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store != null)
                {
                    // Every file in the tile folder is deleted unless its name, without .jpg or
                    // .b.jpg, matches a pinned piece key, whatever created the file.
                    string[] files = store.GetFileNames("/Shared/ShellContent/*.*");
                    foreach (var fileName in files)
                    {
                        string s1 = fileName;
                        if (s1.Contains(".b.jpg"))
                            s1 = s1.Replace(".b.jpg", "");
                        else if (s1.Contains(".jpg"))
                            s1 = s1.Replace(".jpg", "");
                        if (!foundTile.ContainsKey(s1))
                            store.DeleteFile("/Shared/ShellContent/" + fileName);
                    }
                }
                if (App.Settings.ActionsDictionary != null)
                {
                    // The keys are copied to an array first, because removing from a dictionary
                    // while enumerating its Keys throws.
                    var keys = new string[App.Settings.ActionsDictionary.Keys.Count];
                    App.Settings.ActionsDictionary.Keys.CopyTo(keys, 0);
                    foreach (var s in keys)
                    {
                        // A group's action is kept while any of its pieces is still pinned.
                        if (!foundTile.Keys.Any(key => key.StartsWith(s + ".")))
                        {
                            App.Settings.ActionsDictionary.Remove(s);
                        }
                    }
                    // Saves even when nothing was removed.
                    App.Settings.Save();
                }

            }
        }


        /// <summary>
        /// Registers an action for a tile group. If the group already has one, it is left
        /// unchanged, so the first piece's action wins. When no dictionary is stored yet a new one
        /// is created, and assigning it back through the property stores and saves it.
        /// </summary>
        public static void SaveAction(string ID, TileAction action)
        {
            var dict = App.Settings.ActionsDictionary;
            if (dict == null) dict = new System.Collections.Generic.Dictionary<string, TileAction>();
            if (dict.ContainsKey(ID)) return;
            dict.Add(ID, action);
            App.Settings.ActionsDictionary = dict;
        }


        /// <summary>
        /// Launches the phone task that matches action.Action, using the fields that this type
        /// needs; optional empty fields are left unset. Any exception while building or showing a
        /// task is caught and ignored, so nothing opens.
        /// </summary>
        public static void PerformAction(TileAction action)
        {
            try
            {
                switch (action.Action)
                {
                    case ActionType.DialNumber:
                        var phoneCall = new PhoneCallTask();
                        phoneCall.PhoneNumber = action.PhoneNumber;
                        if (!string.IsNullOrEmpty(action.Name))
                            phoneCall.DisplayName = action.Name;
                        phoneCall.Show();
                        break;
                    case ActionType.ComposeEmail:
                        var email = new EmailComposeTask();
                        if (!string.IsNullOrEmpty(action.Body))
                            email.Body = action.Body;
                        if (!string.IsNullOrEmpty(action.ToEmail))
                            email.To = action.ToEmail;
                        if (!string.IsNullOrEmpty(action.EmailSubject))
                            email.Subject = action.EmailSubject;
                        email.Show();
                        break;
                    case ActionType.SearchWeb:
                        var search = new SearchTask();
                        search.SearchQuery = action.SearchText;
                        search.Show();
                        break;
                    case ActionType.OpenWeb:
                        var browser = new WebBrowserTask();
                        // RelativeOrAbsolute accepts the stored text even when it has no scheme;
                        // the browser then gets it as an http address.
                        browser.Uri = new Uri(action.OpenUrl, UriKind.RelativeOrAbsolute);
                        if (!browser.Uri.IsAbsoluteUri) browser.Uri = new Uri("http://" + action.OpenUrl);
                        browser.Show();
                        break;
                    case ActionType.SendSMS:
                        var sms = new SmsComposeTask();
                        sms.To = action.PhoneNumber;
                        sms.Body = action.Body;
                        sms.Show();
                        break;
                    case ActionType.WifiSettings:
                        var wifiSettings = new ConnectionSettingsTask();
                        wifiSettings.ConnectionSettingsType = ConnectionSettingsType.WiFi;
                        wifiSettings.Show();
                        break;
                    case ActionType.BluetoothSettings:
                        var bluetoothSettings = new ConnectionSettingsTask();
                        bluetoothSettings.ConnectionSettingsType = ConnectionSettingsType.Bluetooth;
                        bluetoothSettings.Show();
                        break;
                    case ActionType.AirplaneModeSettings:
                        var airplaneModeSettings = new ConnectionSettingsTask();
                        airplaneModeSettings.ConnectionSettingsType = ConnectionSettingsType.AirplaneMode;
                        airplaneModeSettings.Show();
                        break;
                    case ActionType.CellularSettings:
                        var cellularSettings = new ConnectionSettingsTask();
                        cellularSettings.ConnectionSettingsType = ConnectionSettingsType.Cellular;
                        cellularSettings.Show();
                        break;
                    case ActionType.NoAction:
                        break;
                }
            }
            catch
            {
            }
        }
    }
}
