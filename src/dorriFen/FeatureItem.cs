/*
 * Pairs a string array of features with an unsigned position, both set by the constructor.
 */
namespace dorriFen
{
    public class FeatureItem
    {
        public string[] featureItem;
        public uint position;

        public FeatureItem(string[] features, uint pos)
        {
            featureItem = features;
            position = pos;
        }
    }
}
