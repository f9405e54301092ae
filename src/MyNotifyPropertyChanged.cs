/*
 * Raises PropertyChanged for a named property, copying the handler to a local first so a
 * subscriber leaving between the check and the call causes no null call.
 */
using System.ComponentModel;

namespace CustomTiles
{
    public class MyNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            var propChange = PropertyChanged;
            if (propChange != null)
            {
                propChange(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
