using System.Drawing;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  /// <summary>The colours of the parameter info popup in the color theme: the active and other signatures, the line
  /// between them and the marks of the signatures not shown.</summary>
  public class ParameterInfoThemeColor : ThemeColor
  {
    public static readonly ThemeColor ParameterInfoActiveBackground = new ParameterInfoThemeColor("ParameterInfoActiveBackground", SystemColors.Info);
    public static readonly ThemeColor ParameterInfoActiveForeground = new ParameterInfoThemeColor("ParameterInfoActiveForeground", SystemColors.InfoText);
    public static readonly ThemeColor ParameterInfoInactiveBackground = new ParameterInfoThemeColor("ParameterInfoInactiveBackground", SystemColors.Control);
    public static readonly ThemeColor ParameterInfoInactiveForeground = new ParameterInfoThemeColor("ParameterInfoInactiveForeground", SystemColors.ControlText);
    public static readonly ThemeColor ParameterInfoSeparator = new ParameterInfoThemeColor("ParameterInfoSeparator", SystemColors.ControlDark);
    public static readonly ThemeColor ParameterInfoDottedBlockForeground = new ParameterInfoThemeColor("ParameterInfoDottedBlockForeground", SystemColors.GrayText);

    private ParameterInfoThemeColor(string name, Color lightColor) : base(name, lightColor)
    {
    }
  }
}
