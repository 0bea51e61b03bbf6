/*
 * Maps a boolean to a font weight name for WPF bindings, true to "Normal" and false to "Bold"; a
 * null or non-boolean value yields an empty string, and conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MessagePL
{
    public class ReadToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           string weight = string.Empty;

           if (value is bool)
           {
               if ((bool) value == true)
               {
                   weight = "Normal";
               }
               else
               {
                   weight = "Bold";
               }
           }

           return weight;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
