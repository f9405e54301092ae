/*
 * Checks pinning: the tiles each layout creates, the front and back images written to the shared
 * ShellContent folder, the actions saved in App.Settings, and the clean-up that drops files and
 * actions that no pinned tile uses. In the tile listing, ID names a pinned group and Part a piece
 * of it, and each image is named ID.Part.jpg, with .b before .jpg for a back image.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Phone.Shell;
using StbImageSharp;
using Xunit;

namespace CustomTiles.Tests
{
    public class PinTests
    {
        private static string[] Tiles(TestPhone phone)
        {
            // Drops earlier output first, so the split lines are only the "tiles" listing, one
            // tile per line.
            phone.TakeOutput();
            phone.Run("tiles");
            return phone.TakeOutput().Split('\n').Select(line => line.Trim()).ToArray();
        }

        private static string ShellContent(TestPhone phone, string file)
        {
            return Path.Combine(phone.Folder, "IsolatedStore", "Shared", "ShellContent", file);
        }

        [Fact]
        public void OneByOnePinsTheCentredSquareAtOnce()
        {
            var phone = new TestPhone();
            phone.Choose(0, 2);
            phone.Run("pick TileActionList 1", "type DialNumberNumber 555 0100", "tap pin");
            // The 1x1 layout pins straight away, with no details page: tile 1 is group 0, part 0,
            // after the app's own tile 0 at "/".
            Assert.Equal(new[] { "0 /", "1 /MainPage.xaml?ID=0&Part=0 isostore:/Shared/ShellContent/0.0.jpg" }, Tiles(phone));
            var image = ImageResult.FromMemory(File.ReadAllBytes(ShellContent(phone, "0.0.jpg")), ColorComponents.RedGreenBlue);
            Assert.Equal((173, 173), (image.Width, image.Height));
            // The 600x400 photo's centred square runs from x = 100 to 500: red from 42 to 212.
            Assert.InRange(image.Data[86 * 173 * 3], 30, 55);
            Assert.InRange(image.Data[(86 * 173 + 172) * 3], 200, 225);
            // Actions are keyed by the group ID as a string, not by tile.
            Assert.Equal("555 0100", App.Settings.ActionsDictionary["0"].PhoneNumber);
        }

        [Fact]
        public void OtherLayoutsPinPartByPart()
        {
            var phone = new TestPhone();
            phone.Choose(2, 0);
            phone.Run("tap back photo", "tap BackgroundButton", "pick savedPhotosList 1", "pick TileActionList 6");
            phone.TakeOutput();
            var screen = phone.Run("tap pin");
            Assert.Equal("MessageBox: Ready to pin to Start screen? {Yes}, then select the tile you would like to pin", phone.TakeOutput());
            Assert.Equal("AddTileDetails", screen[0]);
            // A 2x2 group gives four pieces, and each gets its own pin button on AddTileDetails.
            Assert.Equal(4, screen.Count(line => line.StartsWith("Button: pin")));
            // A piece once pinned has its button disabled, and its tile lists the back image after
            // the front one.
            Assert.Contains("Button: pin (disabled)", phone.Run("tap List1 2"));
            Assert.Contains("1 /MainPage.xaml?ID=0&Part=2 isostore:/Shared/ShellContent/0.2.jpg isostore:/Shared/ShellContent/0.2.b.jpg", Tiles(phone));
            Assert.True(File.Exists(ShellContent(phone, "0.2.b.jpg")));
            phone.Run("tap List1 0", "tap List1 1", "tap List1 3");
            Assert.Equal(5, Tiles(phone).Length);
            // All four pieces share a single action, stored under the group's ID.
            Assert.Equal(ActionType.WifiSettings, App.Settings.ActionsDictionary.Single().Value.Action);
            // One pin button per piece: the 2x1 and 1x2 layouts give two each, and the 2x3 layout
            // gives six.
            foreach (var (layout, rows) in new[] { (1, 2), (3, 2), (4, 6) })
                Assert.Equal(rows, phone.Run("back", "pick LayoutsList " + layout, "tap pin").Count(line => line.StartsWith("Button: pin")));
        }

        [Fact]
        public void EmptyRequiredFieldPinsNothing()
        {
            var phone = new TestPhone();
            phone.Choose(0, 0);
            // The field each of actions 1 to 5 needs. Pinning while it is empty stays on MainPage
            // and adds no tile; typing any text lets the pin through.
            var required = new[] { "DialNumberNumber", "ComposeEmailAddress", "SearchText", "BrowseWebUrl", "SendSMSNumber" };
            for (int action = 1; action <= required.Length; action++)
            {
                Assert.Equal("MainPage", phone.Run("pick TileActionList " + action, "tap pin")[0]);
                Assert.Equal(action, Tiles(phone).Length);
                phone.Run("type " + required[action - 1] + " x", "tap pin");
                Assert.Equal(action + 1, Tiles(phone).Length);
            }
        }

        [Fact]
        public void NextPinCleansUpWhatUnpinnedTilesLeft()
        {
            var phone = new TestPhone();
            phone.Choose(0, 0);
            phone.Run("pick TileActionList 6", "tap pin", "pick LayoutsList 1", "tap pin", "tap List1 0", "tap List1 1", "back");
            // Unpinning tile 3 (group 1, part 1) and tile 1 (group 0) leaves only group 1's part
            // 0. The next pin removes 1.1.jpg, keeps 1.0.jpg and group 1's action, and the new
            // group reuses the freed ID 0.
            phone.Run("unpin 3", "unpin 1", "pick LayoutsList 0", "tap pin");
            Assert.False(File.Exists(ShellContent(phone, "1.1.jpg")));
            Assert.True(File.Exists(ShellContent(phone, "1.0.jpg")));
            Assert.Equal(new[] { "0", "1" }, App.Settings.ActionsDictionary.Keys.OrderBy(key => key));
            Assert.Equal("2 /MainPage.xaml?ID=0&Part=0 isostore:/Shared/ShellContent/0.0.jpg", Tiles(phone)[2]);
        }

        [Fact]
        public void RestartedPhoneKeepsTilesAndActions()
        {
            var phone = new TestPhone();
            phone.Choose(0, 0);
            phone.Run("pick TileActionList 3", "type SearchText tiles", "tap pin");
            var tiles = Tiles(phone);
            phone.Restart();
            Assert.Equal(tiles, Tiles(phone));
            Assert.Equal("tiles", App.Settings.ActionsDictionary["0"].SearchText);
        }

        /// <summary>
        /// Clean-up keeps a pinned piece's front and back images, and an action while any piece of
        /// its group is pinned; SaveAction keeps a group's first action; new groups take the lowest
        /// free ID.
        /// </summary>
        [Fact]
        public void PinningRules()
        {
            var phone = new TestPhone();
            foreach (var id in new[] { "0", "2", "3" })
                ShellTile.Create(new Uri("/MainPage.xaml?ID=" + id + "&Part=" + (id == "3" ? 1 : 0), UriKind.Relative), new StandardTileData());
            foreach (var file in new[] { "0.0.jpg", "0.0.b.jpg", "4.0.jpg", "3.0.jpg" })
                File.WriteAllText(ShellContent(phone, file), "");
            HelperFunctions.SaveAction("0", new TileAction { Action = ActionType.DialNumber });
            HelperFunctions.SaveAction("0", new TileAction { Action = ActionType.SendSMS });
            HelperFunctions.SaveAction("3", new TileAction());
            HelperFunctions.SaveAction("4", new TileAction());
            HelperFunctions.RemoveUnusedTiles();
            // The 4.0.jpg file has no tile, and 3.0.jpg belongs to part 0 of group 3 while only
            // part 1 is pinned, so both go.
            Assert.Equal(new[] { "0.0.b.jpg", "0.0.jpg" }, Directory.GetFiles(ShellContent(phone, "")).Select(Path.GetFileName).OrderBy(name => name));
            Assert.Equal(new[] { "0", "3" }, App.Settings.ActionsDictionary.Keys.OrderBy(key => key));
            Assert.Equal(ActionType.DialNumber, App.Settings.ActionsDictionary["0"].Action);
            // IDs 0, 2 and 3 are taken by pinned tiles, so "1" is the lowest free one.
            Assert.Equal("1", HelperFunctions.GetUniqueID());
        }
    }
}
