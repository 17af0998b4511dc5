// Stand-in for the platform's view model of an icon with a tooltip (a status bar's indicator, say).
using JetBrains.Application.UI.UIAutomation;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Automation
{
  public sealed class IconAndTooltipAutomation : AAutomation
  {
    public IconAndTooltipAutomation(IconId icon, RichText tooltip)
    {
      Icon = icon;
      Tooltip = tooltip;
    }

    public IconId Icon { get; }

    public RichText Tooltip { get; }

    /// <summary>The view model of the icon class's icon (its static Id), with the tooltip.</summary>
    public static IconAndTooltipAutomation Create<TIcon>(RichText tooltip) =>
      new IconAndTooltipAutomation((IconId) typeof(TIcon).GetProperty("Id")?.GetValue(null) ?? (IconId) typeof(TIcon).GetField("Id")?.GetValue(null), tooltip);
  }
}
