using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using uint8_t = System.Byte;
using int8_t = System.SByte;
using uint16_t = System.UInt16;
using int16_t = System.Int16;
using uint32_t = System.UInt32;
using int32_t = System.Int32;

namespace dorriFen
{
    // ============================================================================================
    // RTK settings
    // ============================================================================================
    /// <summary>
    /// Maps to json file config (eg. RtkSettings.json) 
    /// ": SelectionItem {" means that the file contains json items that each look like "typeName" = "StringValue" (type = string)
    /// </summary>
    public class RtkDatumItem : SelectionItem
    {
        /// <summary>
        /// Wrapper needed as itemSource of combobox
        /// </summary>
        public ObservableCollection<RtkDatumItemDetails> subMenuItems
        {
            // The setter does nothing, so the collection instance never changes. Items are only
            // added through MenuArray.
            get { return _subMenuItems; }
            set { }
        }

        /// <summary>
        /// The current selection in the combobox
        /// </summary>
        public string datumItem
        {
            get
            {
                // Entry 0 of the menu array. It also heads ValueArray but, unlike the other
                // entries, never gets a checkable sub-menu item.
                return ValueArray[0];
            }
        }

        /// <summary>
        /// The single-string values that need to appear in the combobox dropdown
        /// </summary>
        public EPSGtable.DatumItem[] MenuArray
        {
            get { return _menuArray; }
            set
            {
                _menuArray = value;
                // The assigned array must hold at least one item, or value[0] throws. An array of
                // length 1 produces no sub-menu items.
                ValueArray = new string[value.Length];

                ValueArray[0] = value[0].menuItem;
                for (int i = 1; i < ValueArray.Length; i++)
                {
                    // add a menu item
                    ValueArray[i] = value[i].menuItem;

                    // Add a sub-menu item
                    RtkDatumItemDetails subMenu = new RtkDatumItemDetails { subMenuItem = ValueArray[i], wkid = value[i].wkid, Enabled = true };
                    // Each assignment of MenuArray adds more items and never clears the old ones.
                    // Reassigning it therefore duplicates the sub-menu entries and their handlers.
                    subMenuItems.Add(subMenu);
                    PropertyChangedEventHandler handler = new PropertyChangedEventHandler(ChildChanged);
                    // Ticking or unticking an item rebuilds the combo box list through
                    // ChildChanged.
                    subMenu.PropertyChanged += handler;     // gets fired when check/ucheck occurs
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo box from the ticked sub-menu items, always starting with an empty
        /// entry.
        /// </summary>
        public void ChildChanged(object sender, PropertyChangedEventArgs e)
        {
            // preserve any existing selection, if possible
            string setting = Setting;

            // rebuild the menu from whats checked in the combobox selection Sub-list
            cboxItems.Clear();
            // The empty first entry stands for "no selection", so a removed datum can fall back to
            // "" and still match an item.
            cboxItems.Add(""); // to differentiate that a selection doesnt exist
            for (int i = 0; i < subMenuItems.Count; i++)
            {
                if (subMenuItems[i].OnMenu)
                {
                    cboxItems.Add(subMenuItems[i].subMenuItem);
                }
            }

            if (setting != null)
            {
                // reselect the old one, if its still present
                int newIndex = cboxItems.IndexOf(setting);
                // If the previous selection is no longer ticked, it is reset to "" rather than
                // left pointing at an item that has gone.
                Setting = (newIndex < 0) ? "" : setting;
            }
        }

        /// <summary>
        /// The EPSC table corresponding to the MenuArray values
        /// </summary>
        private EPSGtable.DatumItem[] _menuArray;

        private ObservableCollection<RtkDatumItemDetails> _subMenuItems = new ObservableCollection<RtkDatumItemDetails>();
    }
    /// <summary>
    /// A wrapper that is "checkable" and uses PropertyChanged
    /// </summary>
    public class RtkDatumItemDetails : SelectionItemDetails
    {
        /// <summary>
        /// The integer code corresponding to the well-known string datum
        /// </summary>
        public uint wkid { get; set; }
    }
}
