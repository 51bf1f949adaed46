using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace dorriFen
{
    public class ComboBoxItemString : INotifyPropertyChanged
    {
        /// <summary>
        /// Element 0 holds the entry's name (ValueName); the remaining elements are the selectable
        /// values.
        /// </summary>
        private string[] _valueArray;
        private string theProp;

        public int Visibility { get; set; }

        public string ValueName { get { return _valueArray[0]; } }
        public string[] AllValues
        {
            get
            {
                string[] strarray = new string[_valueArray.Length];
                Array.Copy(_valueArray, strarray, _valueArray.Length);
                // Slot 0 is blanked so the name is never offered as a choice.
                strarray[0] = "";
                return strarray;
            }
        }

        public string[] FilteredValues
        {
            get
            {
                string[] strarray = new string[_valueArray.Length];
                if (Visibility == -1)
                {
                    Array.Copy(_valueArray, strarray, _valueArray.Length);
                    strarray[0] = "";
                }
                else
                {
                    List<string> strarray2 = new List<string>();

                    // Bit n of Visibility keeps element n; e.g. Visibility 5 (binary 101) keeps
                    // elements 0 and 2.
                    int mask = 1;
                    for (int n = 0; n < _valueArray.Length; n++)
                    {
                        if ((Visibility & mask) == mask)
                        {
                            strarray2.Add(_valueArray[n]);
                        }
                        mask = mask << 1;
                    }
                    strarray = strarray2.ToArray();
                    strarray[0] = "";
                }
                return strarray;
            }
            set
            {
                _valueArray = value;
            }

        }
        /// <summary>
        /// The update property for this group of value pairs
        /// Also will take care of changing the variant if that's what it's doing
        /// </summary>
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
                // Runs only when this list contains Locator.VariantNames[1].
                if (Array.IndexOf(_valueArray, Locator.VariantNames[1]) != -1)
                {
                    // Indexing AllValues keeps hidden entries from shifting the number, so a variant
                    // read from a locator keeps its number even when the mask hides it from the
                    // list; only a value missing from the list (none selected) falls back to
                    // variant 1.
                    int variant = Array.IndexOf(AllValues, value);  //tell the variant the real number not the displayed
                    if (variant < 0)
                        variant = 1;
                    //set the variant
                    AppManager.configInstance.Variant = (LocatorVariant)variant;
                }
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String propName)
        {
            if (this.PropertyChanged != null)
            {
                // The file is marked modified only while a listener is attached.
                AppManager.FileDirty = true;

                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
