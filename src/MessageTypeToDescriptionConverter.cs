/*
 * Turns a message type into its localized section heading from the "Message" resources for a WPF
 * binding. SYSTEM and PROMOTION each map to their own subheading key, and any other type yields an
 * empty string; conversion is one-way.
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
	public class MessageTypeToDescriptionConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string strType = string.Empty;

            // The value is cast directly, so it must be a boxed MessageType; a null or other-typed
            // value throws instead of reaching the empty result.
            var messageType = (MessageType)value;

            var l10n = ApplicationService.GetInstanceOf<PELVOVANCareToolkit.Localization.ILocalizationService>();

			switch (messageType)
			{
				case MessageType.SYSTEM:
					strType = l10n.GetLocalizedResource<string>("Message", "04.00_Subheading_1");
					break;
				case MessageType.PROMOTION:
					strType = l10n.GetLocalizedResource<string>("Message", "04.00_Subheading_2");
					break;
				default:
					break;
			}

			return strType;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}

		#endregion
	}
}
