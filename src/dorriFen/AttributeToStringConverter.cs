/*
 * Maps ATTRIBUTE_TYPE values to the display strings "List" and "String" for WPF bindings, and maps
 * text back to the enum. Any other value shows as "Type?".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace dorriFen
{
    public class AttributeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This cast unboxes to the enum, so a null value throws here.
            switch ((ATTRIBUTE_TYPE)value)
            {
                case ATTRIBUTE_TYPE.ATTRIBUTE_LIST: return "List";
                case ATTRIBUTE_TYPE.ATTRIBUTE_STRING: return "String";
                default:
                    return "Type?";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching ignores case, so "LIST" and "list" both give ATTRIBUTE_LIST. Unrecognised
            // text, including "Type?", also falls back to ATTRIBUTE_LIST.
            switch (value.ToString().ToLower())
            {
                case "list": return ATTRIBUTE_TYPE.ATTRIBUTE_LIST;
                case "string": return ATTRIBUTE_TYPE.ATTRIBUTE_STRING;
                default: return ATTRIBUTE_TYPE.ATTRIBUTE_LIST;
            }
        }
    }
}
