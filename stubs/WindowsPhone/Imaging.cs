// Stand-in of the phone: bitmaps as plain ARGB pixel arrays, decoded with StbImageSharp and
// encoded with StbImageWriteSharp; nothing is drawn.
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public class SolidColorBrush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions
    {
        None,
        DelayCreation,
        IgnoreImageCache,
        BackgroundCreation
    }

    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        /// <summary>
        /// One int a pixel, 0xAARRGGBB, row by row.
        /// </summary>
        public int[] Pixels { get; protected set; } = new int[0];

        internal void SavePng(Stream targetStream)
        {
            new ImageWriter().WritePng(Rgba(), PixelWidth, PixelHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, targetStream);
        }

        internal byte[] Rgba()
        {
            var data = new byte[Pixels.Length * 4];
            for (int i = 0; i < Pixels.Length; i++)
            {
                data[i * 4] = (byte)(Pixels[i] >> 16);
                data[i * 4 + 1] = (byte)(Pixels[i] >> 8);
                data[i * 4 + 2] = (byte)Pixels[i];
                data[i * 4 + 3] = (byte)(Pixels[i] >> 24);
            }
            return data;
        }
    }

    public class BitmapImage : BitmapSource
    {
        /// <summary>
        /// Stored but never read: SetSource decodes at once whatever this holds. Silverlight's
        /// DelayCreation, its default, waits to decode until the image is needed.
        /// </summary>
        public BitmapCreateOptions CreateOptions { get; set; }

        public void SetSource(Stream streamSource)
        {
            var image = ImageResult.FromStream(streamSource, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            PixelWidth = image.Width;
            PixelHeight = image.Height;
            Pixels = new int[image.Width * image.Height];
            // Pixels are kept with straight alpha as decoded, while Silverlight's WriteableBitmap
            // holds premultiplied ARGB32.
            for (int i = 0; i < Pixels.Length; i++)
                Pixels[i] = image.Data[i * 4 + 3] << 24 | image.Data[i * 4] << 16 | image.Data[i * 4 + 1] << 8 | image.Data[i * 4 + 2];
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Pixels = new int[pixelWidth * pixelHeight];
        }

        public WriteableBitmap(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
            Pixels = (int[])source.Pixels.Clone();
        }

        /// <summary>
        /// Does nothing, as nothing is drawn; in Silverlight this asks for the bitmap to be redrawn
        /// from its changed Pixels.
        /// </summary>
        public void Invalidate()
        {
        }

        public void FillRectangle(int x1, int y1, int x2, int y2, Color color)
        {
            var argb = color.A << 24 | color.R << 16 | color.G << 8 | color.B;
            for (int y = Math.Max(0, y1); y < Math.Min(PixelHeight, y2); y++)
                for (int x = Math.Max(0, x1); x < Math.Min(PixelWidth, x2); x++)
                    Pixels[y * PixelWidth + x] = argb;
        }

        /// <summary>
        /// Scales sourceRect of source into destRect, nearest pixel, clipped to both bitmaps.
        /// </summary>
        public void Blit(Rect destRect, WriteableBitmap source, Rect sourceRect)
        {
            double scaleX = sourceRect.Width / destRect.Width, scaleY = sourceRect.Height / destRect.Height;
            for (int y = Math.Max(0, (int)destRect.Y); y < Math.Min(PixelHeight, destRect.Y + destRect.Height); y++)
            {
                var v = (int)Math.Floor(sourceRect.Y + (y - destRect.Y + 0.5) * scaleY);
                if (v < 0 || v >= source.PixelHeight) continue;
                for (int x = Math.Max(0, (int)destRect.X); x < Math.Min(PixelWidth, destRect.X + destRect.Width); x++)
                {
                    var u = (int)Math.Floor(sourceRect.X + (x - destRect.X + 0.5) * scaleX);
                    if (u >= 0 && u < source.PixelWidth)
                        Pixels[y * PixelWidth + x] = source.Pixels[v * source.PixelWidth + u];
                }
            }
        }

        /// <summary>
        /// Encodes as JPEG at the size and quality given; orientation is not used.
        /// </summary>
        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var sized = new WriteableBitmap(targetWidth, targetHeight);
            sized.Blit(new Rect(0, 0, targetWidth, targetHeight), this, new Rect(0, 0, PixelWidth, PixelHeight));
            new ImageWriter().WriteJpg(sized.Rgba(), targetWidth, targetHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, targetStream, quality);
        }
    }
}
