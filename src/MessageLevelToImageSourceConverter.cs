/*
 * Turns a message level into a pack URI string naming a 16-pixel icon in this assembly's Images
 * folder, for use in WPF bindings; conversion works in one direction only.
 */
using System;
using System.Windows.Data;
using PELVOVANCareToolkit;

using PELVOVANCareToolkit.App.AppCore;
using PELVOVANCareToolkit.Plugins;


using PELVOVANCareToolkit.APIs;
using PELVOVANCare.Common;


namespace MessagePL
{
	public class MessageLevelToImageSourceConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string source = string.Empty;
			// A null or non-MessageLevel value skips both branches and returns the empty string.
			if (value is MessageLevel)
			{
				var level = (MessageLevel)value;
				if (level == MessageLevel.WARNING)
				{
					source = "/MessagePL;component/Images/warning_16.png";
				}
				else
				{
					// Every level other than WARNING gets the transparent image.
					source = "/MessagePL;component/Images/16x16_transparent.png";
				}
			}

			return source;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}

		#endregion
	}
}
