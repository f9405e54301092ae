using System;
using System.Runtime.Serialization;

namespace CustomTiles
{
    /// <summary>
    /// Values are serialized by name; renaming a member breaks stored actions, while adding one at
    /// the end keeps them.
    /// </summary>
    [DataContract]
    public enum ActionType
    {
        [EnumMember]
        NoAction,
        [EnumMember]
        DialNumber,
        [EnumMember]
        ComposeEmail,
        [EnumMember]
        SearchWeb,
        [EnumMember]
        OpenWeb,
        [EnumMember]
        SendSMS,
        [EnumMember]
        WifiSettings,
        [EnumMember]
        BluetoothSettings,
        [EnumMember]
        AirplaneModeSettings,
        [EnumMember]
        CellularSettings
    }

    [DataContract]
    public class TileAction
    {
        // Type of Action to take
        [DataMember]
        public ActionType Action {get; set;}

        // Number is for DialNumber & SendSMS
        [DataMember]
        public string PhoneNumber { get; set; }
        // Body is used in ComposeEmail and SendSMS
        [DataMember]
        public string Body { get; set; }
        // SearchText is for SearchWeb
        [DataMember]
        public string SearchText { get; set; }
        // OpenUrl is for OpenWeb
        [DataMember]
        public string OpenUrl { get; set; }

        // Name is for email, SMS (to) and EmailSubject is for the email
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Address for ComposeEmail.
        /// </summary>
        [DataMember]
        public string ToEmail { get; set; }
        [DataMember]
        public string EmailSubject { get; set; }

        /// <summary>
        /// Every field starts as null and Action starts as NoAction, the enum's zero value.
        /// </summary>
        public TileAction()
        {
        }
    }
}
