/*
 * Holds one detail entry of a selection list: its submenu text and its on-menu, on-key and enabled
 * flags. It raises change events for data binding. OnMenu and OnKey changes also set
 * AppManager.FileDirty, while Enabled changes only notify and submenu text changes do neither.
 */
using System.ComponentModel;

namespace dorriFen
{
    //This class is for all selection list with detail items
    public class SelectionItemDetails : INotifyPropertyChanged
    {
        public string subMenuItem { get; set; }

        private bool _OnMenu;
        public bool OnMenu
        {
            get { return _OnMenu; }
            set { _OnMenu = value; NotifyPropertyChanged("OnMenu", true); }
        }

        private bool _OnKey ;
        public bool OnKey
        {
            get { return _OnKey; }
            // Notifies and marks dirty on every set, even if the value is the same.
            set { _OnKey = value; NotifyPropertyChanged("OnKey", true); }
        }
        private bool _enabled = false;
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    NotifyPropertyChanged("Enabled",false);
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// FileDirty is set only when a handler is subscribed; without one, the call does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propName, bool dirty)
        {
            if (PropertyChanged != null)
            {
                if (dirty)
                {
                    AppManager.FileDirty = true;
                }
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
