// Stand-in of the phone: the app's isolated store, the phone folder's IsolatedStore/, and its
// settings, kept there in __ApplicationSettings so that a phone started again reads them back.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Microsoft.Phone;

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageException : Exception
    {
        public IsolatedStorageException(string message) : base(message)
        {
        }
    }

    public class IsolatedStorageFile : IDisposable
    {
        internal static string Root
        {
            get { return Path.Combine(StandIn.Folder, "IsolatedStore"); }
        }

        public static IsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStorageFile();
        }

        /// <summary>
        /// Paths run from the store's root, with or without a leading "/".
        /// </summary>
        private static string Full(string path)
        {
            return Path.Combine(Root, path.TrimStart('/'));
        }

        public Stream CreateFile(string path)
        {
            try
            {
                return File.Create(Full(path));
            }
            catch (IOException e)
            {
                throw new IsolatedStorageException(e.Message);
            }
        }

        public string[] GetFileNames(string searchPattern)
        {
            var full = Full(searchPattern);
            return Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full)).Select(Path.GetFileName).ToArray();
        }

        public void DeleteFile(string file)
        {
            // A missing file is passed over silently here, while the phone's DeleteFile throws
            // IsolatedStorageException for it.
            File.Delete(Full(file));
        }

        public void Dispose()
        {
        }
    }

    public sealed class IsolatedStorageSettings
    {
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private static string File
        {
            get { return Path.Combine(IsolatedStorageFile.Root, "__ApplicationSettings"); }
        }

        /// <summary>
        /// Read from the store on first use; each value is kept as its type's data contract.
        /// </summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    if (System.IO.File.Exists(File))
                        foreach (var entry in XElement.Load(File).Elements())
                        {
                            var serializer = new DataContractSerializer(Type.GetType((string)entry.Attribute("type"), true));
                            applicationSettings.values[(string)entry.Attribute("key")] = serializer.ReadObject(entry.Elements().First().CreateReader());
                        }
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object found;
            var exists = values.TryGetValue(key, out found);
            value = exists ? (T)found : default(T);
            return exists;
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        /// <summary>
        /// Only this call writes the file. The phone also saves the settings by itself when the app
        /// closes, and nothing does that here.
        /// </summary>
        public void Save()
        {
            var root = new XElement("settings");
            foreach (var pair in values.Where(pair => pair.Value != null))
            {
                var data = new XDocument();
                using (var writer = data.CreateWriter())
                {
                    new DataContractSerializer(pair.Value.GetType()).WriteObject(writer, pair.Value);
                }
                root.Add(new XElement("entry", new XAttribute("key", pair.Key),
                    new XAttribute("type", pair.Value.GetType().AssemblyQualifiedName), data.Root));
            }
            Directory.CreateDirectory(IsolatedStorageFile.Root);
            root.Save(File);
        }
    }
}
