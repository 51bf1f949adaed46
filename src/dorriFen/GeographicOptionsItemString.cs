/*
 * Keeps a string array whose first slot is a name and the rest values, and exposes two bindable
 * properties. Each property setter raises a change notification, which also marks the application
 * file dirty when a handler is attached.
 */
using System;
using System.ComponentModel;

namespace dorriFen
{
    public class GeographicOptionsItemString:INotifyPropertyChanged
    {
        /// <summary>
        /// Slot 0 holds the name read by ValueName, so the array must be set and non-empty before
        /// either getter runs.
        /// </summary>
        private string[] _valueArray;
        public string ValueName
        {
            get { return _valueArray[0]; }           
        }
        public string[] ValueArray
        {
            get
            {
                // Returns a copy with slot 0 blanked, so {"Region","A","B"} comes back as
                // {"","A","B"} and edits never reach the stored array.
                string[] retval = new string[_valueArray.Length];
                Array.Copy(_valueArray, retval,_valueArray.Length);
                retval[0] = "";
                return retval;
            }
            set
            {               
                // Stores the caller's array reference as given.
                _valueArray = value;
            }
        }
        private string theProp;
        public string MyProp
        {
            get
            {
                return theProp;
            }
            set
            {
                theProp = value;
                NotifyPropertyChanged("MyProp");
            }
        }
        private bool theOption;
        public bool OptionChecked
        {
            get
            {
                return theOption;
            }
            set
            {
                theOption = value;
                NotifyPropertyChanged("OptionChecked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propName)
        {
            // With no handler attached, FileDirty is left unchanged and no event is raised.
            if(PropertyChanged!=null)
            {
                AppManager.FileDirty = true;
                PropertyChanged(this, new PropertyChangedEventArgs(propName));            
            }
        }
    }
}
