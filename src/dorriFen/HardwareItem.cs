/*
 * Pairs a set of hardware item strings with a visibility value, stored as given.
 */
namespace dorriFen
{
    public class HardwareItem
    {
        public string[] hardwareItems;
        public int visibility;

        public HardwareItem(string [] items, int viz)
        {
            hardwareItems = items;
            visibility = viz;
        }
    }

}
