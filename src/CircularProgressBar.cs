using System.Windows.Controls;

/// <summary>
/// The Messages page's busy indicator while the messages load.
/// </summary>
public class CircularProgressBar : ProgressBar
{
    public CircularProgressBar()
    {
        IsIndeterminate = true;
        Width = 120;
        Height = 12;
    }
}
