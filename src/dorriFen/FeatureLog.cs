/*
 * Holds one feature record with a validity flag, name, code and attributes, which start out
 * invalid and empty through clear.
 */
using System.Collections.Generic;

namespace dorriFen
{
    public class FeatureLog
    {
        public bool featureValid;
        public string featureName;
        public string featureCode;
        public IList<logFiles_featureAttr_t> attributeList;

        public FeatureLog()
        {
            this.clear();
        }
        /// <summary>
        /// MemberwiseClone copies references, so both objects share one attributeList.
        /// </summary>
        public FeatureLog ShallowCopy() { return (FeatureLog)this.MemberwiseClone(); }


        internal void clear()
        {
            featureValid = false;
            featureName = "";
            featureCode = "";
            attributeList = new List<logFiles_featureAttr_t>();
        }

    }
}
