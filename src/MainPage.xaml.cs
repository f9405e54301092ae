/*
 * Drives the tile-building page: the user picks a layout, a photo and an optional background
 * photo, sees a preview cut into tile pieces, chooses a tap action and creates the tile. All
 * choices live in App.Settings, which is also the data context, so handlers write there and
 * InitializePreview reads from there to redraw. On first load, an ID query parameter that matches
 * a stored action runs that action through HelperFunctions. Creating a tile runs GetValidateAction
 * first, which rebuilds App.Settings.Action from the visible form, then calls
 * HelperFunctions.CreateTile.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace CustomTiles
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // The cast assumes the list items are in the same order as the TileLayouts values.
            LayoutsList.SelectedIndex = (int)App.Settings.Layout;

            DataContext = App.Settings;
            CheckForActionPerform = false;

            // The pro panel is always shown and the non-pro panel always hidden.
            NotProFeatures.Visibility = Visibility.Collapsed;
            ProFeatures.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Loaded can fire again each time the page is shown, so the flag limits the stored action
        /// to the first load of this page instance, while the preview is redrawn on every load.
        /// </summary>
        void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!CheckForActionPerform)
            {
                CheckForActionPerform = true;

                // Each part of this test guards the next: the action runs only if there is a query
                // string with an ID key and the actions dictionary holds that ID.
                if (NavigationContext != null && NavigationContext.QueryString != null && NavigationContext.QueryString.Count > 0
                    && App.Settings.ActionsDictionary != null && NavigationContext.QueryString.ContainsKey("ID")
                    && App.Settings.ActionsDictionary.ContainsKey(NavigationContext.QueryString["ID"]))
                {
                    var action = App.Settings.ActionsDictionary[NavigationContext.QueryString["ID"]];
                    HelperFunctions.PerformAction(action);
                }
            }

            InitializePreview();
        }
        
        private void about_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The null check skips events raised before the LayoutsList field is set; after that, the
        /// new layout is saved and the preview is rebuilt with it.
        /// </summary>
        private void ListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LayoutsList != null)
            {
                App.Settings.Layout = (TileLayouts)LayoutsList.SelectedIndex;
                InitializePreview();
            }
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/SelectPhoto.xaml", UriKind.Relative));
        }

        private void BackgroundButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/SelectPhoto.xaml?Background=true", UriKind.Relative));
        }

        /// <summary>
        /// Redraws the main and background previews for the current layout and then sets whether
        /// the first app bar button can be used.
        /// </summary>
        private void InitializePreview()
        {
            Rect[] rects;
            Rect previewRect;
            // Only previewRect is used from this call; rects is overwritten by GetRectFromPhoto
            // below.
            HelperFunctions.GetRectForTile(App.Settings.Layout, out previewRect, out rects);
            if (App.Settings.SelectedPhoto != null)
            {
                var image = HelperFunctions.GetImageFromPicture(App.Settings.SelectedPhoto);
                if (image != null)
                {
                    Preview = new WriteableBitmap((int)previewRect.Width, (int)previewRect.Height);
                    // Filling with the theme background first means any area that no piece covers
                    // shows the phone's background color.
                    Preview.FillRectangle(0, 0, Preview.PixelWidth, Preview.PixelHeight,
                        ((SolidColorBrush)Application.Current.Resources["PhoneBackgroundBrush"]).Color);
                    Rect[] phoneRects;
                    // GetRectFromPhoto returns source rectangles in the photo and matching
                    // destination rectangles in the preview; the loop indexes phoneRects by the
                    // length of rects, so both arrays must be the same length.
                    HelperFunctions.GetRectFromPhoto(image, App.Settings.Layout, out rects, out phoneRects, App.Settings.TrimBlankArea);
                    for (int i = 0; i < rects.Length; i++)
                    {
                        Preview.Blit(phoneRects[i], image, rects[i]);
                    }
                    // Invalidate is needed after drawing so the bitmap's new pixels are shown.
                    Preview.Invalidate();
                    PreviewImage.Source = Preview;
                }
            }
            // The background preview is built in the same way as the main one, but only when
            // background photos are turned on and one has been chosen.
            if (App.Settings.ShowBackgroundPhoto && App.Settings.SelectedBackgroundPhoto != null)
            {
                var image = HelperFunctions.GetImageFromPicture(App.Settings.SelectedBackgroundPhoto);
                if (image != null)
                {
                    BackPreview = new WriteableBitmap((int)previewRect.Width, (int)previewRect.Height);
                    BackPreview.FillRectangle(0, 0, BackPreview.PixelWidth, BackPreview.PixelHeight,
                        ((SolidColorBrush)Application.Current.Resources["PhoneBackgroundBrush"]).Color);
                    Rect[] phoneRects;
                    HelperFunctions.GetRectFromPhoto(image, App.Settings.Layout, out rects, out phoneRects, App.Settings.TrimBlankArea);
                    for (int i = 0; i < rects.Length; i++)
                    {
                        BackPreview.Blit(phoneRects[i], image, rects[i]);
                    }
                    BackPreview.Invalidate();
                    BackgroundPreviewImage.Source = BackPreview;
                }
            }
            // With background photos on, the button needs both photos; otherwise it needs only the
            // main photo. For example, background on with only the main photo chosen leaves it
            // disabled.
            if (App.Settings.ShowBackgroundPhoto)
                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = App.Settings.SelectedBackgroundPhoto != null
                    && App.Settings.SelectedPhoto != null;
            else if (App.Settings.SelectedPhoto != null)
                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
            else
                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // A false result means a required field for the chosen action is empty, and no tile is
            // created.
            if (GetValidateAction())
            {
                HelperFunctions.CreateTile(App.Settings.Layout, App.Settings.SelectedPhoto, NavigationService);
            }
        }

        /// <summary>
        /// Changing the trim option only needs a redraw, as InitializePreview reads TrimBlankArea
        /// from settings.
        /// </summary>
        private void TrimNotVisibleArea_Click(object sender, RoutedEventArgs e)
        {
            InitializePreview();
        }

        /// <summary>
        /// The null check skips events raised before the TileActionList field is set.
        /// </summary>
        private void TileAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TileActionList != null)
            {
                ClearActionSelection();
            }
        }

        /// <summary>
        /// Hides all five input panels and then shows only the one for the selected action; actions
        /// with no inputs, such as the settings shortcuts, leave all of them hidden.
        /// </summary>
        private void ClearActionSelection()
        {
            DialNumber.Visibility = System.Windows.Visibility.Collapsed;
            ComposeEmail.Visibility = System.Windows.Visibility.Collapsed;
            Search.Visibility = System.Windows.Visibility.Collapsed;
            BrowseWeb.Visibility = System.Windows.Visibility.Collapsed;
            SendSMS.Visibility = System.Windows.Visibility.Collapsed;

            // The cast assumes the list items are in the same order as the ActionType values.
            switch ((ActionType)TileActionList.SelectedIndex)
            {
                case ActionType.DialNumber:
                    DialNumber.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionType.ComposeEmail:
                    ComposeEmail.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionType.SearchWeb:
                    Search.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionType.OpenWeb:
                    BrowseWeb.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionType.SendSMS:
                    SendSMS.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds App.Settings.Action from the selected action and its text boxes, returning
        /// false only when that action's required field is empty. For example, DialNumber with an
        /// empty number returns false and leaves Action null.
        /// </summary>
        private bool GetValidateAction()
        {
            // Clearing first ensures NoAction, unknown indexes and failed checks all leave no
            // action from an earlier attempt.
            App.Settings.Action = null;
            switch ((ActionType)TileActionList.SelectedIndex)
            {
                case ActionType.NoAction:
                    break;
                case ActionType.DialNumber:
                    if (string.IsNullOrEmpty(DialNumberNumber.Text))
                    {
                        return false;
                    }
                    // Only the phone number is checked; an empty name is stored as is.
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.DialNumber;
                    App.Settings.Action.PhoneNumber = DialNumberNumber.Text;
                    App.Settings.Action.Name = DialNumberName.Text;
                    break;
                case ActionType.ComposeEmail:
                    if (string.IsNullOrEmpty(ComposeEmailAddress.Text))
                    {
                        return false;
                    }
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.ComposeEmail;
                    App.Settings.Action.ToEmail = ComposeEmailAddress.Text;
                    App.Settings.Action.EmailSubject = ComposeEmailSubject.Text;
                    App.Settings.Action.Body = ComposeEmailBody.Text;
                    break;
                case ActionType.SearchWeb:
                    if (string.IsNullOrEmpty(SearchText.Text))
                    {
                        return false;
                    }
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.SearchWeb;
                    App.Settings.Action.SearchText = SearchText.Text;
                    break;
                case ActionType.OpenWeb:
                    if (string.IsNullOrEmpty(BrowseWebUrl.Text))
                    {
                        return false;
                    }
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.OpenWeb;
                    App.Settings.Action.OpenUrl = BrowseWebUrl.Text;
                    break;
                case ActionType.SendSMS:
                    if (string.IsNullOrEmpty(SendSMSNumber.Text))
                    {
                        return false;
                    }
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.SendSMS;
                    App.Settings.Action.PhoneNumber = SendSMSNumber.Text;
                    App.Settings.Action.Body = SendSMSMessage.Text;
                    break;
                // The settings shortcuts need no input, so they always pass.
                case ActionType.WifiSettings:
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.WifiSettings;
                    break;
                case ActionType.BluetoothSettings:
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.BluetoothSettings;
                    break;
                case ActionType.AirplaneModeSettings:
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.AirplaneModeSettings;
                    break;
                case ActionType.CellularSettings:
                    App.Settings.Action = new TileAction();
                    App.Settings.Action.Action = ActionType.CellularSettings;
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Opens the store's review page for this app.
        /// </summary>
        private void ApplicationBarReviewButton_Click(object sender, EventArgs e)
        {
            var task = new Microsoft.Phone.Tasks.MarketplaceReviewTask();
            task.Show();
        }

        /// <summary>
        /// Bitmaps of the latest main and background previews, replaced each time InitializePreview
        /// draws them.
        /// </summary>
        WriteableBitmap Preview { get; set; }
        WriteableBitmap BackPreview { get; set; }

        /// <summary>
        /// Set on the first Loaded so the stored action from the query string runs only once.
        /// </summary>
        bool CheckForActionPerform { get; set; }
    }
}
