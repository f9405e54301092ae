/*
 * Shows the running assembly's version on the About page; if reading or formatting it throws, the
 * text set in the markup stays as it is.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Reflection;

namespace CustomTiles
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
            try
            {
                // The version is parsed out of the full assembly name and placed into the
                // localized STRX_VERSION format string.
                string assemblyName = Assembly.GetExecutingAssembly().FullName;
                var version = new AssemblyName(assemblyName).Version.ToString();
                AppVersion.Text = string.Format(CustomTiles.resources.CTResource.STRX_VERSION, version);
            }
            catch (Exception)
            {
            }
        }
    }
}
