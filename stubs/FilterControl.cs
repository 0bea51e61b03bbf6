// Stand-in for the host program's page header control.
using System.Windows.Controls;

namespace PELVOVANCare.Common.Controls
{
    /// <summary>
    /// Shows the title that the page's view model gives as FilterPluginTitle.
    /// </summary>
    public class FilterControl : Label
    {
        public FilterControl()
        {
            SetBinding(ContentProperty, "FilterPluginTitle");
        }
    }
}
