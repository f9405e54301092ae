/*
 * Checks that a tile's chosen action is stored with its group and runs its launcher when the app
 * is opened from that tile. Each test drives a TestPhone through text commands: it chooses a
 * layout and photo, picks an action in TileActionList, types its fields and pins. Then "launch N"
 * opens the app from tile N, where tile 0 is the app's own tile, and TakeOutput gives the line the
 * launcher stub's Show wrote.
 */
using Xunit;

namespace CustomTiles.Tests
{
    public class ActionTests
    {
        /// <summary>
        /// Pins a 1x1 tile of the square photo with the action and the values typed for it.
        /// </summary>
        private static void Pin(TestPhone phone, int action, params string[] typed)
        {
            // Layout 0 is the 1x1 frame, and photo 0 is the 500x500 one, since photos are listed
            // newest first. The closing TakeOutput drops what pinning wrote, so the next read
            // holds only what a launch writes.
            phone.Choose(0, 0);
            phone.Run("pick TileActionList " + action);
            foreach (var line in typed) phone.Run("type " + line);
            phone.Run("tap pin");
            phone.TakeOutput();
        }

        [Fact]
        public void EachPinnedActionRunsItsLauncher()
        {
            var phone = new TestPhone();
            var typed = new[]
            {
                new string[0],
                new[] { "DialNumberNumber 555 0100", "DialNumberName Ann" },
                new[] { "ComposeEmailAddress ann@example.com", "ComposeEmailSubject Hi", "ComposeEmailBody See you" },
                new[] { "SearchText tiles" },
                new[] { "BrowseWebUrl http://example.com/" },
                new[] { "SendSMSNumber 555 0101", "SendSMSMessage On my way" },
                new string[0], new string[0], new string[0], new string[0]
            };
            // Action 0 launches nothing. Actions 1 to 5 fill a task from the typed fields, and 6
            // to 9 open connection settings in the order WiFi, Bluetooth, AirplaneMode, Cellular,
            // which is not the enum's order.
            var launched = new[]
            {
                "",
                "PhoneCallTask PhoneNumber=\"555 0100\" DisplayName=\"Ann\"",
                "EmailComposeTask To=\"ann@example.com\" Subject=\"Hi\" Body=\"See you\"",
                "SearchTask SearchQuery=\"tiles\"",
                "WebBrowserTask Uri=\"http://example.com/\"",
                "SmsComposeTask To=\"555 0101\" Body=\"On my way\"",
                "ConnectionSettingsTask ConnectionSettingsType=\"WiFi\"",
                "ConnectionSettingsTask ConnectionSettingsType=\"Bluetooth\"",
                "ConnectionSettingsTask ConnectionSettingsType=\"AirplaneMode\"",
                "ConnectionSettingsTask ConnectionSettingsType=\"Cellular\""
            };
            // All ten groups are pinned before any launch. Tile 0 is the app's own tile, so action
            // N lands on tile N + 1; for example, the search action 3 runs on "launch 4".
            for (int action = 0; action < launched.Length; action++) Pin(phone, action, typed[action]);
            for (int action = 0; action < launched.Length; action++)
            {
                Assert.Equal("MainPage", phone.Run("launch " + (action + 1))[0]);
                Assert.Equal(launched[action], phone.TakeOutput());
            }
            Assert.Equal("MainPage", phone.Run("launch 0")[0]);
            Assert.Equal("", phone.TakeOutput());
        }

        [Fact]
        public void ActionRunsOnceForThePage()
        {
            var phone = new TestPhone();
            Pin(phone, 3, "SearchText tiles");
            phone.Run("launch 1");
            Assert.Equal("SearchTask SearchQuery=\"tiles\"", phone.TakeOutput());
            // Going to the about page and back to MainPage must not write the search line a second
            // time.
            Assert.Equal("MainPage", phone.Run("tap about", "back")[0]);
            Assert.Equal("", phone.TakeOutput());
        }

        [Fact]
        public void PieceLeftPinnedKeepsItsGroupsActionThroughCleanUp()
        {
            var phone = new TestPhone();
            phone.Choose(1, 0);
            // Pins both halves of a 2x1 group with the Wi-Fi action, then unpins the first half.
            // The new group's pin runs clean-up, which must keep the Wi-Fi action because the
            // second half, now tile 1, is still pinned.
            phone.Run("pick TileActionList 6", "tap pin", "tap List1 0", "tap List1 1", "back", "unpin 1");
            Pin(phone, 7);
            Assert.Equal("MainPage", phone.Run("launch 1")[0]);
            Assert.Equal("ConnectionSettingsTask ConnectionSettingsType=\"WiFi\"", phone.TakeOutput());
        }

        [Fact]
        public void RestartedPhoneRunsTheSavedAction()
        {
            var phone = new TestPhone();
            Pin(phone, 1, "DialNumberNumber 555 0100");
            phone.Restart();
            phone.Run("launch 1");
            // No name was typed, so DisplayName stays null and Show leaves it out of the line.
            Assert.Equal("PhoneCallTask PhoneNumber=\"555 0100\"", phone.TakeOutput());
        }
    }
}
