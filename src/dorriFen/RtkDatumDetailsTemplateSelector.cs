using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    /// <summary>
    /// Chooses the WPF data template for RTK datum details; SelectTemplate returns StandardTemplate
    /// whatever item or container it is given.
    /// </summary>
    public class RtkDatumDetailsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StandardTemplate { get; set; }
        public DataTemplate CheckboxTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return StandardTemplate;
        }
    }
}
