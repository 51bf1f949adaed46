using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace dorriFen
{
    /// <summary>
    /// One row of the menu page: a locator menu (menuType), whether it is on the locator's menu, its
    /// default option (Setting) and its options (subMenuItems), as MenuArray gives them for the row's
    /// variant.
    /// </summary>
    public class ProfMenuItem : SelectionItem
    {
        public ProfileItem menuType { get; set; }

        /// <summary>Set before MenuArray: an option shows only if its visibility mask holds this variant's bit.</summary>
        public LocatorVariant variant { get; set; }

        /// <summary>Key levels needed to edit the row; camSecurityLevel applies to camera locators.</summary>
        public int securityLevel { get; set; }
        public int camSecurityLevel { get; set; }

        public ObservableCollection<ProfMenuItemDetails> subMenuItems { get; } = new ObservableCollection<ProfMenuItemDetails>();

        private MenuItem[] _menuArray;

        /// <summary>
        /// The menu's entries: element 0 is the heading, which gives the row's name and security
        /// levels; the others are its options. Options hidden for the variant are left out, and
        /// ValueArray (the Default combo) holds the names of the rest in the same order, so an index
        /// in ValueArray is an index in MenuArray.
        /// </summary>
        public MenuItem[] MenuArray
        {
            get { return _menuArray; }
            set
            {
                List<MenuItem> shown = new List<MenuItem> { value[0] };
                for (int i = 1; i < value.Length; i++)
                {
                    if ((value[i].visibility & (1 << (int)variant)) != 0)
                        shown.Add(value[i]);
                }
                _menuArray = shown.ToArray();
                securityLevel = value[0].securityLevel;
                camSecurityLevel = value[0].camSecurityLevel;

                ValueArray = new string[_menuArray.Length];
                subMenuItems.Clear();
                for (int i = 0; i < _menuArray.Length; i++)
                {
                    ValueArray[i] = _menuArray[i].menuItem;
                    if (i > 0)
                    {
                        subMenuItems.Add(new ProfMenuItemDetails
                        {
                            subMenuItem = _menuArray[i].menuItem,
                            cfgBit = _menuArray[i].bitNumber,
                            securityLevel = _menuArray[i].securityLevel,
                            camSecurityLevel = _menuArray[i].camSecurityLevel,
                            Enabled = true
                        });
                    }
                }
            }
        }
    }

    /// <summary>One option of a menu row: on the menu, on the quick-select key, and its bit in the menu word.</summary>
    public class ProfMenuItemDetails : SelectionItemDetails
    {
        /// <summary>The option's bit in the menu's flag word (MenuItem.bitNumber); bit 0 is the menu itself.</summary>
        public int cfgBit { get; set; }
        public int securityLevel { get; set; }
        public int camSecurityLevel { get; set; }
    }
    /// <summary>
    /// One menu row as ProfileMenuTab moves it between the grid and a protobuf menu: whether the
    /// menu is shown, its default option (preset, a MenuItem.bitNumber; 0 is none), the options on
    /// the menu (items) and, for select menus, the options on the quick-select key (selectItems),
    /// both as cfgBits.
    /// </summary>
    public class UImenuItem
    {
        public bool OnMenu;
        public int preset;
        public List<int> items = new List<int>();
        public List<int> selectItems = new List<int>();
    }
}
