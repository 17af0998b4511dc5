using System;
using System.Windows.Media;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl;
using JetBrains.dotCover.Workspace.Contract.HotSpots;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views
{
  /// <summary>
  /// A hot spot in the tag cloud: the type's name, the larger and the nearer the maximum risk's colour the riskier the type
  /// is between the normal and the critical risk; its tool tip tells its details.
  /// </summary>
  public class HotSpotTag : ITag
  {
    public HotSpotTag(TypeRiskMetricPresentableInfo hotSpot, TypeRiskMetricPresentableDetails details, int normalRiskMetric, int criticalRiskMetric,
      double minimumFontSize, double maximumFontSize, Color minimumRiskColor, Color maximumRiskColor)
    {
      var share = criticalRiskMetric <= normalRiskMetric
        ? 1.0
        : Math.Max(0, Math.Min(1, (double) (hotSpot.RiskMetric - normalRiskMetric) / (criticalRiskMetric - normalRiskMetric)));
      Text = hotSpot.TypeName;
      FontSize = minimumFontSize + share * (maximumFontSize - minimumFontSize);
      Color = Color.FromRgb(Mix(minimumRiskColor.R, maximumRiskColor.R, share), Mix(minimumRiskColor.G, maximumRiskColor.G, share),
        Mix(minimumRiskColor.B, maximumRiskColor.B, share));
      if (details != null)
        ToolTip = (RichTextBlock) $"{details.TypeName}: {details.CoveragePercent}% of {details.Statements} statements covered; risk {hotSpot.RiskMetric}" +
                  (details.RiskiestMethodName == null ? "" : $"; the riskiest method is {details.RiskiestMethodName}");
    }

    private static byte Mix(byte from, byte to, double share) => (byte) Math.Round(from + share * (to - from));

    public string Text { get; }
    public double FontSize { get; }
    public Color Color { get; }
    public RichTextBlock ToolTip { get; }
  }
}
