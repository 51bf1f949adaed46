using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Newtonsoft.Json;

namespace dorriFen
{
    /// <summary>
    /// Edits a copy of FeatureLogTab's feature definitions: features with their names and codes,
    /// and the list and string attributes of the selected feature. OK hands the copy back through
    /// get_editedFeatureDefinitions; Cancel leaves the page's definitions as they were.
    /// </summary>
    public partial class FeatureEditor : Window
    {
        private readonly List<FeatureDefinition> edited;

        public FeatureEditor(List<FeatureDefinition> featureDefinitions)
        {
            InitializeComponent();
            // A deep copy, so edits made before Cancel do not reach the page.
            edited = JsonConvert.DeserializeObject<List<FeatureDefinition>>(JsonConvert.SerializeObject(featureDefinitions ?? new List<FeatureDefinition>()));
            dgFeatures.ItemsSource = edited;
        }

        /// <summary>The definitions as edited, without features that have no name or code.</summary>
        public List<FeatureDefinition> get_editedFeatureDefinitions()
        {
            return edited.Where(f => !string.IsNullOrWhiteSpace(f.Name) && !string.IsNullOrWhiteSpace(f.Code)).ToList();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            dgFeatures.CommitEdit();
            DialogResult = true;
        }
    }

    /// <summary>A list attribute's items as one line of text, separated by ';'.</summary>
    public class ItemsTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is List<string> items ? string.Join("; ", items) : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((value as string) ?? "").Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }
    }
}
