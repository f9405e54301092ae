/*
 * Holds two small helpers for XAML bindings: a converter that turns a bool into a Visibility, and
 * a single shared CTResource instance exposed through a static property.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using CustomTiles.resources;

namespace CustomTiles
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only true maps to Visible; false maps to Collapsed, and a null or non-bool value
            // throws on the cast.
            bool flag = (bool)value;
            return flag ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ResourceSupplier
    {

        /// <summary>
        /// One instance is created for the whole app.
        /// </summary>
        private static CTResource LocalResource = new CTResource();
        
        public static CTResource Resource
        {
            get { return LocalResource; }
        }
    }
}
