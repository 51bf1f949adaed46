/*
 * Holds the state of one combo-box option list: its choices, an extra string array, the chosen
 * setting, and the on-menu and enabled flags. It raises change events for data binding. Changes to
 * OnMenu and Setting also set the shared AppManager.FileDirty flag, while Enabled changes only
 * notify.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace dorriFen
{
    //This class is for all selection list combo boxes
    //Class provides options to include in menu and an enable flag.
    public class SelectionItem : INotifyPropertyChanged
    {
        private ObservableCollection<string> _cboxItems = new ObservableCollection<string>();
        public ObservableCollection<string> cboxItems
        {
            get { return _cboxItems; }
            // The setter ignores any assigned value, so the list keeps the same collection object
            // and callers change its items in place.
            set { }
        }
        public string[] ValueArray
        {
            get { return _valueArray; }
            set { _valueArray = value; }
        }
        private string[] _valueArray;

        private bool _OnMenu;
        public bool OnMenu
        {
            get { return _OnMenu; }
            // Unlike Setting and Enabled, OnMenu notifies and marks the file dirty on every set,
            // even when the value is unchanged.
            set { _OnMenu = value; NotifyPropertyChanged("OnMenu",true); }
        }
        private string _Setting;
        public string Setting
        {
            get { return _Setting; }
            set
            {
                if (_Setting != value)
                {
                    _Setting = value;
                    NotifyPropertyChanged("Setting",true);
                }
            }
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
        /// The dirty flag is set only when at least one handler is subscribed, so with no listener
        /// a change neither notifies nor marks the file dirty.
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
