/*
 * Shows every picture in the media library, newest first, and lets the user pick one. Each picture
 * is wrapped in a CheckBoxPhoto, which loads its thumbnail when asked and sorts by date. The page
 * checks whether it was opened with a query string. If so, the pick is stored as the background
 * photo in App.Settings; otherwise it becomes the main photo. After the pick, the page navigates
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;

namespace CustomTiles
{
    public partial class SelectPhoto : PhoneApplicationPage
    {
        private App MyApp;
        private bool IsBackgroundPhoto;
        private List<CheckBoxPhoto> m_photosList;

        public SelectPhoto()
        {
            InitializeComponent();

            MyApp = (Application.Current as App);

            m_photosList = new List<CheckBoxPhoto>();

            foreach (var v in this.MyApp.MediaLibrary.Pictures)
            {
                m_photosList.Add(new CheckBoxPhoto(v, this));
            }

            // Sort relies on CheckBoxPhoto.CompareTo, which puts the latest date first.
            m_photosList.Sort();

            this.savedPhotosList.ItemsSource = m_photosList;
        }

        //*************************************************************//
        // When page is Navigate'd to
        //*************************************************************//
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Any query parameter at all selects background mode; its keys and values are not
            // read.
            this.IsBackgroundPhoto = NavigationContext.QueryString.Count > 0;
        }

        private void savedPhotosList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and the range check skips that
            // case.
            if (this.savedPhotosList.SelectedIndex >= 0 && this.savedPhotosList.SelectedIndex < m_photosList.Count)
            {
                if (this.IsBackgroundPhoto)
                {
                    App.Settings.SelectedBackgroundPhoto = m_photosList[savedPhotosList.SelectedIndex].Photo;
                }
                else
                {
                    App.Settings.SelectedPhoto = m_photosList[savedPhotosList.SelectedIndex].Photo;
                }
                this.NavigationService.GoBack();
            }
        }
    }

    public class CheckBoxPhoto : IComparable<CheckBoxPhoto>
    {
        private SelectPhoto Parent { get; set; }
        public Picture Photo { get; private set; }
        /// <summary>
        /// Each read decodes a new BitmapImage from the thumbnail stream. It returns null when
        /// there is no thumbnail or when decoding throws.
        /// </summary>
        public BitmapImage Bitmap
        {
            get
            {
                try
                {
                    BitmapImage bm = new BitmapImage();
                    Stream s = Photo.GetThumbnail();
                    if (s == null) return null;
                    using (s)
                    {
                        bm.SetSource(s);
                        return bm;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        public CheckBoxPhoto(Picture photo, SelectPhoto parent)
        {
            this.Photo = photo;
            this.Parent = parent;
        }

        /// <summary>
        /// When a stream is given, it is read into a bitmap and then rewound to position 0.
        /// </summary>
        public void SetPhoto(Picture picture, Stream stream)
        {
            this.Photo = picture;
            if (stream != null)
            {
                BitmapImage bm = new BitmapImage();
                bm.SetSource(stream);
                stream.Seek(0, SeekOrigin.Begin);
            }                
        }

        public int CompareTo(CheckBoxPhoto other)
        {
            // Comparing other to this reverses the order: a photo dated later sorts before an
            // earlier one.
            return other.Photo.Date.CompareTo(this.Photo.Date);
        }
    }    
}
