/*
 * Holds one menu entry as a name, two security levels, a bit number and a visibility value, all
 * set by the constructor and kept in public fields.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    public class MenuItem
    {
        public string menuItem;
        public int bitNumber;
        public int securityLevel;
        public int camSecurityLevel;
        public int visibility;

        public MenuItem(string name, int security, int camSecurity, int bit, int viz)
        {
            menuItem = name;
            securityLevel = security;
            camSecurityLevel = camSecurity;
            bitNumber = bit;
            visibility = viz;
        }
    }
}
