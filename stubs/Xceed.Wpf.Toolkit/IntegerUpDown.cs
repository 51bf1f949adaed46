// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), which NuGet does not serve here;
// holds only the members this program calls. This file: IntegerUpDown, a text box with up and
// down buttons.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// An integer box: typed text is read when the box loses focus or Enter is pressed, and the
    /// buttons step by one, from Minimum (or 0) when empty. Value is null while the box is empty,
    /// and is kept within Minimum and Maximum when they are set.
    /// </summary>
    public class IntegerUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceToRange));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(null, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(null, OnRangeChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        private readonly EntryBox<int> box;

        public IntegerUpDown()
        {
            box = new EntryBox<int>(
                text => int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int number) ? number : null,
                number => number.ToString(CultureInfo.CurrentCulture),
                () => Value,
                value => Value = value);

            var buttons = new UniformGrid { Columns = 1 };
            buttons.Children.Add(StepButton("\u25B2", 1));
            buttons.Children.Add(StepButton("\u25BC", -1));

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(box);
            Content = panel;
        }

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int? Minimum
        {
            get => (int?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int? Maximum
        {
            get => (int?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>The text shown; setting it reads it as the new value at once.</summary>
        public string Text
        {
            get => box.Text;
            set
            {
                box.Text = value;
                box.Read();
            }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private RepeatButton StepButton(string glyph, int step)
        {
            var button = new RepeatButton { Content = glyph, FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            button.Click += (s, e) =>
            {
                box.Read();
                Value = Value.HasValue ? Value + step : Minimum ?? 0;
            };
            return button;
        }

        private static object CoerceToRange(DependencyObject d, object baseValue)
        {
            var control = (IntegerUpDown)d;
            var value = (int?)baseValue;
            if (value.HasValue && control.Minimum.HasValue && value < control.Minimum)
            {
                return control.Minimum;
            }
            if (value.HasValue && control.Maximum.HasValue && value > control.Maximum)
            {
                return control.Maximum;
            }
            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (IntegerUpDown)d;
            control.box.Show();
            control.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }
}
