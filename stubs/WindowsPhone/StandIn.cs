// Stand-in of the phone: what the phone holds for all of it, its folder (Pictures/, IsolatedStore/,
// the Start screen) and the writer that launchers, message boxes and new tiles write their lines to.
using System.IO;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone
{
    public static class StandIn
    {
        public static string Folder = ".";
        public static TextWriter Output = TextWriter.Null;

        /// <summary>
        /// The frame the app created last; the device navigates it.
        /// </summary>
        internal static PhoneApplicationFrame Frame;

        internal static void Write(string line)
        {
            Output.WriteLine(line);
        }
    }
}
