/*
 * Checks photo picking, the preview drawn for each layout, and how
 * HelperFunctions.GetRectFromPhoto places the pieces on a photo. Screen tests read the lines
 * TestPhone.Run prints, whose first line names the page. Pixel tests read the preview
 * WriteableBitmap, where pieces sit on a 173-pixel step and are drawn 172 pixels wide, so column
 * or row 172 between two pieces stays in the background colour.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Xunit;

namespace CustomTiles.Tests
{
    public class PhotoTests
    {
        /// <summary>
        /// Opaque black packed as ARGB, the form WriteableBitmap.Pixels holds. It needs unchecked
        /// because 0xFF000000 is larger than int.MaxValue.
        /// </summary>
        private const int Background = unchecked((int)0xFF000000);

        [Fact]
        public void TilePhotoIsPickedNewestFirstAndPreviewed()
        {
            var phone = new TestPhone();
            var list = phone.Run("tap select photo");
            Assert.Equal("SelectPhoto", list[0]);
            // Newest first, so the 600x400 photo is index 2 and the square one is index 0.
            Assert.Equal(new[] { "Image: 500x500", "Image: 400x500", "Image: 600x400" }, list.Where(line => line.StartsWith("Image")));
            var screen = phone.Run("pick savedPhotosList 2");
            Assert.Equal("MainPage", screen[0]);
            // 346x173 is two 173-pixel squares side by side, the 2x1 frame.
            Assert.Contains("Image PreviewImage: 346x173", screen);
            Assert.Contains("app bar ApplicationBarIconButton: pin", screen);
        }

        [Fact]
        public void BackPhotoIsPreviewedAndPinNeedsBothPhotos()
        {
            var phone = new TestPhone();
            Assert.Equal("SelectPhoto", phone.Run("tap back photo", "tap BackgroundButton")[0]);
            var screen = phone.Run("pick savedPhotosList 0");
            Assert.Contains("Image BackgroundPreviewImage: 346x173", screen);
            // With only the back photo chosen, pin stays disabled. It becomes enabled once a front
            // photo is picked too.
            Assert.Contains("app bar ApplicationBarIconButton: pin (disabled)", screen);
            Assert.Contains("app bar ApplicationBarIconButton: pin", phone.Run("tap select photo", "pick savedPhotosList 1"));
        }

        [Fact]
        public void EachLayoutCutsThePhotoIntoItsFrame()
        {
            var phone = new TestPhone();
            // Columns and rows of each layout, indexed as Choose takes them: for example, layout 4
            // is two columns of three rows, so a 346x519 preview.
            var frames = new[] { (1, 1), (2, 1), (2, 2), (1, 2), (2, 3) };
            for (int layout = 0; layout < frames.Length; layout++)
            {
                phone.Choose(layout, 1);
                var (columns, rows) = frames[layout];
                var preview = (WriteableBitmap)phone.Find<Image>("PreviewImage").Source;
                Assert.Equal(columns * 173, preview.PixelWidth);
                Assert.Equal(rows * 173, preview.PixelHeight);
                Func<int, int, int> pixel = (x, y) => preview.Pixels[y * preview.PixelWidth + x];
                for (int row = 0; row < rows; row++)
                    for (int column = 0; column < columns; column++)
                    {
                        // The bounds stop at 172, so only each piece's drawn area is checked, and
                        // the gap pixel at 172 is left out.
                        for (int y = row * 173; y < row * 173 + 172; y++)
                            for (int x = column * 173; x < column * 173 + 172; x++)
                                Assert.NotEqual(Background, pixel(x, y));
                        int centreX = column * 173 + 86, centreY = row * 173 + 86;
                        // In the test photos red rises to the right and green downward. So a piece
                        // right of another must be redder at its centre, and one below must be
                        // greener, which shows the pieces follow the photo in layout order.
                        if (column > 0) Assert.True((pixel(centreX, centreY) >> 16 & 255) > (pixel(centreX - 173, centreY) >> 16 & 255));
                        if (row > 0) Assert.True((pixel(centreX, centreY) >> 8 & 255) > (pixel(centreX, centreY - 173) >> 8 & 255));
                        // Only the first gap, at x or y = 172, is checked, at the current piece's
                        // centre line.
                        if (columns > 1) Assert.Equal(Background, pixel(172, centreY));
                        if (rows > 1) Assert.Equal(Background, pixel(centreX, 172));
                    }
            }
        }

        [Fact]
        public void TrimRedrawsWithTheGapStripsDroppedOrKept()
        {
            var phone = new TestPhone();
            phone.Choose(1, 2);
            // Row 86, column 173 is the first pixel of the right-hand piece in the 346-wide 2x1
            // preview, and the shifts take its red byte. With trim on, the pieces sit a gap strip
            // apart on the photo, so the right piece starts further right and is redder.
            Func<int> rightPieceLeftEdgeRed = () => ((WriteableBitmap)phone.Find<Image>("PreviewImage").Source).Pixels[86 * 346 + 173] >> 16 & 255;
            var trimmed = rightPieceLeftEdgeRed();
            // Trim starts checked, so one tap clears it, and the preview is redrawn with less red
            // at that pixel.
            Assert.Contains("CheckBox: [ ] trim the space between tiles", phone.Run("tap trim the space between tiles"));
            Assert.False(App.Settings.TrimBlankArea);
            Assert.True(rightPieceLeftEdgeRed() < trimmed);
        }

        [Fact]
        public void NoPhotosGiveAnEmptyListAndNoPin()
        {
            var phone = new TestPhone(photos: false);
            // With no photos the list holds no images, and pin stays disabled back on MainPage.
            Assert.DoesNotContain(phone.Run("tap select photo"), line => line.StartsWith("Image"));
            Assert.Contains("app bar ApplicationBarIconButton: pin (disabled)", phone.Run("back"));
        }

        /// <summary>
        /// Pieces are equal squares in the layout's order, a gap strip apart when trimmed, and
        /// their block lies on the photo, centred but for the pixels that whole-pixel pieces leave.
        /// </summary>
        [Theory]
        [InlineData(1200, 800)]
        [InlineData(800, 1000)]
        [InlineData(500, 1000)]
        [InlineData(1000, 1000)]
        public void PiecesAreSquaresCentredOnThePhoto(int width, int height)
        {
            foreach (TileLayouts layout in Enum.GetValues(typeof(TileLayouts)))
                foreach (var trim in new[] { true, false })
                {
                    Rect[] pieces, places;
                    // The photo's pixels do not matter here: only its size goes into
                    // GetRectFromPhoto.
                    HelperFunctions.GetRectFromPhoto(new WriteableBitmap(width, height), layout, out pieces, out places, trim);
                    Assert.Equal(places.Length, pieces.Length);
                    // A trimmed step skips 11 photo pixels of gap after each square; untrimmed,
                    // the squares touch.
                    double size = pieces[0].Width, step = size + (trim ? 11 : 0);
                    double left = pieces.Min(r => r.X), top = pieces.Min(r => r.Y);
                    double right = width - pieces.Max(r => r.X + size), bottom = height - pieces.Max(r => r.Y + size);
                    for (int i = 0; i < pieces.Length; i++)
                    {
                        Assert.Equal(size, pieces[i].Height);
                        // Places are in preview pixels on the 173 step, so a place at x = 346
                        // means column 2. That piece must start two steps right of the leftmost
                        // piece.
                        Assert.Equal(left + Math.Round(places[i].X / 173) * step, pieces[i].X);
                        Assert.Equal(top + Math.Round(places[i].Y / 173) * step, pieces[i].Y);
                    }
                    Assert.True(left >= 0 && top >= 0 && right >= 0 && bottom >= 0, layout + " runs off the photo");
                    // The margins on opposite sides may differ by up to 2 pixels, the rounding
                    // left by whole-pixel pieces.
                    Assert.InRange(left - right, -2, 2);
                    Assert.InRange(top - bottom, -2, 2);
                }
        }
    }
}
