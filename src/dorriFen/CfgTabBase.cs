/*
 * Base for tab pages that hold configuration; it sets isConfigPage to true so IsConfigPage reports
 * them.
 */
using System.Windows;

namespace dorriFen
{
	public class CfgTabBase : TabBase
    {
        public CfgTabBase()
        {
            isConfigPage = true;

        }
    }
}
