using System;
using System.IO;
using System.Linq;
using Phone;
using StbImageWriteSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomTiles.Tests
{
    /// <summary>
    /// A phone on a new folder, driven through the start program's device. Its photos: a landscape
    /// (600x400, oldest), a portrait (400x500) and a square (500x500, newest), each a gradient:
    /// red grows to the right, green downwards.
    /// </summary>
    internal sealed class TestPhone
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "customtiles-" + Guid.NewGuid().ToString("N"));
        public readonly StringWriter Output = new StringWriter();
        public Device Device;

        public TestPhone(bool photos = true)
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Pictures"));
            if (photos)
            {
                Photo("landscape.png", 600, 400, 1);
                Photo("portrait.png", 400, 500, 2);
                Photo("square.png", 500, 500, 3);
            }
            Device = new Device(Folder, Output);
        }

        private void Photo(string name, int width, int height, int day)
        {
            var data = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    data[(y * width + x) * 3] = (byte)(x * 255 / (width - 1));
                    data[(y * width + x) * 3 + 1] = (byte)(y * 255 / (height - 1));
                    data[(y * width + x) * 3 + 2] = 128;
                }
            var file = Path.Combine(Folder, "Pictures", name);
            using (var stream = File.Create(file))
                new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlue, stream);
            File.SetLastWriteTime(file, new DateTime(2012, 1, day));
        }

        /// <summary>
        /// Runs the commands and returns the screen after them, one trimmed line an element.
        /// </summary>
        public string[] Run(params string[] commands)
        {
            foreach (var command in commands) Device.Run(command);
            return Device.Screen().Split('\n').Select(line => line.Trim()).ToArray();
        }

        public string TakeOutput()
        {
            var text = Output.ToString().Trim();
            Output.GetStringBuilder().Clear();
            return text;
        }

        public T Find<T>(string name)
        {
            return (T)Device.Page.FindName(name);
        }

        public void Restart()
        {
            Device = new Device(Folder, Output);
        }

        /// <summary>
        /// Picks a layout and the tile photo: 0 the square, 1 the portrait, 2 the landscape.
        /// </summary>
        public string[] Choose(int layout, int photo)
        {
            return Run("pick LayoutsList " + layout, "tap select photo", "pick savedPhotosList " + photo);
        }
    }
}
