/*
 * Drives a fresh TestPhone through text commands and checks the trimmed screen lines it returns.
 * The tests cover the main page's start-up defaults, which action panel a picked tile action
 * shows, the back-photo toggle checked against the static App.Settings, the About page and back
 * navigation, and the review launcher written to output. Each test builds its own phone on a new
 * folder.
 */
using System.Linq;
using Xunit;

namespace CustomTiles.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensMainPageWithItsDefaults()
        {
            var screen = new TestPhone().Run();
            Assert.Equal("MainPage", screen[0]);
            Assert.Contains("TextBlock ApplicationTitle: CustomTiles", screen);
            Assert.Contains("ListPicker LayoutsList: 2x1", screen);
            Assert.Contains("ListPicker TileActionList: NoAction", screen);
            Assert.Contains("StackPanel ProFeatures", screen);
            Assert.DoesNotContain(screen, line => line.Contains("NotProFeatures"));
            Assert.Contains("app bar ApplicationBarIconButton: pin (disabled)", screen);
        }

        [Fact]
        public void ChosenActionShowsOnlyItsPanel()
        {
            var phone = new TestPhone();
            var panels = new[] { "DialNumber", "ComposeEmail", "Search", "BrowseWeb", "SendSMS" };
            // Action 6 must show none of the five panels, so the expected sequence is empty;
            // actions 1 and 5 must show only the first and the last panel.
            foreach (var (action, shown) in new[] { (1, "DialNumber"), (5, "SendSMS"), (6, null) })
            {
                var screen = phone.Run("pick TileActionList " + action);
                Assert.Equal(shown == null ? new string[0] : new[] { shown },
                    panels.Where(panel => screen.Contains("StackPanel " + panel)));
            }
        }

        [Fact]
        public void BackPhotoSwitchShowsAndHidesItsButton()
        {
            var phone = new TestPhone();
            // The first tap switches the setting on and the button appears; a second tap on the
            // same phone switches it off again.
            Assert.Contains("Button BackgroundButton: select back photo", phone.Run("tap back photo"));
            Assert.True(App.Settings.ShowBackgroundPhoto);
            Assert.DoesNotContain("Button BackgroundButton: select back photo", phone.Run("tap back photo"));
            Assert.False(App.Settings.ShowBackgroundPhoto);
        }

        [Fact]
        public void AboutShowsTheVersionAndBackReturns()
        {
            var phone = new TestPhone();
            var screen = phone.Run("tap about");
            Assert.Equal("About", screen[0]);
            Assert.Contains("TextBlock AppVersion: - Version: 1.0.0.0", screen);
            Assert.Equal("MainPage", phone.Run("back")[0]);
        }

        [Fact]
        public void ReviewOpensTheReviewLauncher()
        {
            var phone = new TestPhone();
            phone.Run("tap review");
            // TakeOutput trims and then clears the phone's output, so the comparison covers
            // everything written since the phone was created.
            Assert.Equal("MarketplaceReviewTask", phone.TakeOutput());
        }
    }
}
