/*
 * Pairs a region name with its URL, both supplied through the constructor.
 */
namespace dorriFen
{
    public class VmMapRegionItem
    {
        public string regionName;
        public string regionUrl;
        public VmMapRegionItem(string name, string url)
        {
            regionName = name;
            regionUrl = url;
        }
    }

}
