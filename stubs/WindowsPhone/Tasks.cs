// Stand-in of the phone: the launchers. Show() writes one line naming the task and the values set
// on it, in place of the phone's own screen for that task.
using System;
using System.Linq;

namespace Microsoft.Phone.Tasks
{
    public abstract class Launcher
    {
        public void Show()
        {
            StandIn.Write(string.Join(" ", new[] { GetType().Name }.Concat(GetType().GetProperties()
                .Where(property => property.GetValue(this) != null)
                .Select(property => property.Name + "=\"" + property.GetValue(this) + "\""))));
        }
    }

    public class PhoneCallTask : Launcher
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }
    }

    public class EmailComposeTask : Launcher
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class SearchTask : Launcher
    {
        public string SearchQuery { get; set; }
    }

    public class WebBrowserTask : Launcher
    {
        public Uri Uri { get; set; }
    }

    public class SmsComposeTask : Launcher
    {
        public string To { get; set; }
        public string Body { get; set; }
    }

    public enum ConnectionSettingsType
    {
        WiFi,
        Bluetooth,
        Cellular,
        AirplaneMode
    }

    public class ConnectionSettingsTask : Launcher
    {
        public ConnectionSettingsType ConnectionSettingsType { get; set; }
    }

    public class MarketplaceReviewTask : Launcher
    {
    }
}
