// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), which NuGet does not serve here;
// holds only the members this program calls. This file: the text box that both controls type in.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// The text box of a nullable value. Its text is read when it loses focus or Enter is pressed:
    /// empty text stores null, text that parses stores its value, and the box then shows the stored
    /// value again, so text that does not parse is undone.
    /// </summary>
    internal sealed class EntryBox<T> : TextBox where T : struct
    {
        private readonly Func<string, T?> parse;
        private readonly Func<T, string> format;
        private readonly Func<T?> load;
        private readonly Action<T?> store;

        public EntryBox(Func<string, T?> parse, Func<T, string> format, Func<T?> load, Action<T?> store)
        {
            this.parse = parse;
            this.format = format;
            this.load = load;
            this.store = store;
            VerticalContentAlignment = VerticalAlignment.Center;
            LostFocus += (s, e) => Read();
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    Read();
                }
            };
        }

        public void Read()
        {
            string text = Text.Trim();
            T? value = text.Length == 0 ? null : parse(text);
            if (text.Length == 0 || value.HasValue)
            {
                store(value);
            }
            Show();
        }

        public void Show()
        {
            T? value = load();
            Text = value.HasValue ? format(value.Value) : "";
        }
    }
}
