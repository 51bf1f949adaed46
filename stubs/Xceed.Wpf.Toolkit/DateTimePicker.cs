// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), which NuGet does not serve here;
// holds only the members this program calls. This file: DateTimePicker, a text box for a date and
// time.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A date and time typed in the current culture's general form ("G"); Value is null while the
    /// box is empty.
    /// </summary>
    public class DateTimePicker : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DateTimePicker)d).box.Show()));

        private readonly EntryBox<DateTime> box;

        public DateTimePicker()
        {
            box = new EntryBox<DateTime>(
                text => DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime value) ? value : null,
                value => value.ToString("G", CultureInfo.CurrentCulture),
                () => Value,
                value => Value = value);
            Content = box;
        }

        public DateTime? Value
        {
            get => (DateTime?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}
