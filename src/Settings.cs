/*
 * Holds the app's tile-making choices, reached through the lazily created App.Settings. Photo,
 * layout and action choices live only in memory; ActionsDictionary is read from and written to
 * IsolatedStorageSettings and saved on every assignment.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Media;


namespace CustomTiles
{
    public class Settings : MyNotifyPropertyChanged
    {
        private bool _ShowBackgroundPhoto;
        private bool _TrimBlankArea = true;
        /// <summary>
        /// A new instance starts with the TwoxOne layout and with trimming on.
        /// </summary>
        public Settings()
        {
            Layout = TileLayouts.TwoxOne;
        }

        public bool TrimBlankArea
        {
            get { return _TrimBlankArea; }
            set
            {
                _TrimBlankArea = value;
                NotifyPropertyChanged("TrimBlankArea");
            }
        }

        public Picture SelectedPhoto { get; set; }
        public Picture SelectedBackgroundPhoto { get; set; }
        public bool ShowBackgroundPhoto
        {
            get { return _ShowBackgroundPhoto; }
            set
            {
                _ShowBackgroundPhoto = value;
                NotifyPropertyChanged("ShowBackgroundPhoto");
            }
        }

        public TileLayouts Layout { get; set; }
        public TileAction Action { get; set; }

        /// <summary>
        /// Returns the stored value for storageName, or defaultValue when the key is missing.
        /// TryGetValue sets setting to the type's default on a miss, so it is reset afterwards.
        /// </summary>
        public T GetSetting<T>(T defaultValue, string storageName)
        {
            T setting = defaultValue;
            if (!IsolatedStorageSettings.ApplicationSettings.TryGetValue(storageName, out setting))
            {
                setting = defaultValue;
            }
            return setting;
        }

        /// <summary>
        /// Adds or replaces the value in memory and raises a change for storageName. It does not
        /// call Save, so callers that need the value persisted must save afterwards, as
        /// ActionsDictionary does.
        /// </summary>
        public void SetSetting<T>(T newValue, string storageName)
        {
            if (!IsolatedStorageSettings.ApplicationSettings.Contains(storageName))
            {
                IsolatedStorageSettings.ApplicationSettings.Add(storageName, newValue);
            }
            else
            {
                IsolatedStorageSettings.ApplicationSettings[storageName] = newValue;
            }
            this.NotifyPropertyChanged(storageName);
        }

        public Dictionary<string, TileAction> ActionsDictionary
        {
            // Null until a dictionary has been stored.
            get { return GetSetting<Dictionary<string, TileAction>>(null, "ActionsDictionary"); }
            set
            {
                SetSetting<Dictionary<string, TileAction>>(value, "ActionsDictionary");
                IsolatedStorageSettings.ApplicationSettings.Save();
            }
        }

        /// <summary>
        /// Writes every in-memory application setting to isolated storage.
        /// </summary>
        public void Save()
        {
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}
