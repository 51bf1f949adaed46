/*
 * Holds one datum choice: a menu label, its numeric WKID and its WKT definition, set by the
 * constructor.
 */
namespace EPSGtable
{
    public class DatumItem
    {
        public string menuItem;
        public uint wkid;
        public string wkt;

        public DatumItem(string name, uint id, string wkt)
        {
            this.menuItem = name;
            this.wkid = id;
            this.wkt = wkt;
        }
    }
}
