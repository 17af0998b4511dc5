/*
 * Fixed color sets for the hot-spot control, one for dark and one for light themes; because the
 * setters are private, only these two instances carry chosen colors.
 */
using System.Windows.Media;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views
{
  public class HotSpotsControlColorTheme
  {
    public Color MinimumRiskTagsColor { get; private set; }

    public Color MaximumRiskTagsColor { get; private set; }

    public Color HighlightColor { get; private set; }

    public static readonly HotSpotsControlColorTheme Dark = new HotSpotsControlColorTheme
    {
      MinimumRiskTagsColor = Color.FromRgb(153, 153, 153),
      MaximumRiskTagsColor = Color.FromRgb(255, 183, 183),
      HighlightColor = Colors.YellowGreen
    };

    /// <summary>
    /// Differs from Dark only in the maximum-risk color, a deep red instead of a pale one.
    /// </summary>
    public static readonly HotSpotsControlColorTheme Light = new HotSpotsControlColorTheme
    {
      MinimumRiskTagsColor = Color.FromRgb(153, 153, 153),
      MaximumRiskTagsColor = Color.FromRgb(171, 1, 1),
      HighlightColor = Colors.YellowGreen
    };
  }
}
