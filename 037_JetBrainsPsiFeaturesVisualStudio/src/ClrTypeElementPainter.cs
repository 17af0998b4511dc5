using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util.Media;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// The colours of the debugger's value hints and data tips: those that the highlighters registered
  /// for them give (their dark colours in a dark theme), and those of the editor's kinds of text.
  /// </summary>
  [SolutionComponent]
  public class ClrTypeElementPainter
  {
    private const string StringAttributeId = "MelbeTra String Literal";
    private const string ErrorAttributeId = "MelbeTra Error";

    private readonly ITheming myTheming;

    public ClrTypeElementPainter(ITheming theming)
    {
      myTheming = theming;
    }

    private bool IsDark => myTheming.IsDarkTheme.Value;

    /// <summary>The foreground of the highlighter registered under the id; the theme's text colour for one not
    /// registered here.</summary>
    public JetRgbaColor GetColor(string attributeId) =>
      ToColor(Registered(attributeId) is { } attribute ? (IsDark ? attribute.DarkForegroundColor ?? attribute.ForegroundColor : attribute.ForegroundColor) : null)
      ?? DefaultColor(attributeId);

    public JetRgbaColor GetStringColor() => GetColor(StringAttributeId);

    public JetRgbaColor GetErrorColor() => GetColor(ErrorAttributeId);

    public JetRgbaColor GetDebuggerDataTipTextColor() => GetColor(DebuggerHighlightingAttributeIds.DEBUGGER_DATA_TIP_ATTRIBUTE);

    public JetRgbaColor GetDebuggerDataTipBackgroundColor() => GetBackground(DebuggerHighlightingAttributeIds.DEBUGGER_DATA_TIP_ATTRIBUTE);

    public JetRgbaColor GetPredictiveDebuggerDataTipBackground() => GetBackground(DebuggerHighlightingAttributeIds.PREDICTIVE_DATA_TIP_ATTRIBUTE);

    public JetRgbaColor GetPredictiveDebuggerWarnColour() => GetColor(DebuggerHighlightingAttributeIds.PREDICTIVE_WARN);

    public JetRgbaColor GetPredictiveDebuggerHaltColour() => GetColor(DebuggerHighlightingAttributeIds.PREDICTIVE_HALT);

    private JetRgbaColor GetBackground(string attributeId)
    {
      var attribute = Registered(attributeId);
      return ToColor(attribute == null ? null : IsDark ? attribute.DarkBackgroundColor ?? attribute.BackgroundColor : attribute.BackgroundColor)
             ?? (IsDark ? JetRgbaColor.FromRgb(30, 30, 30) : JetRgbaColor.FromRgb(255, 255, 255));
    }

    private JetRgbaColor DefaultColor(string attributeId)
    {
      if (attributeId == StringAttributeId)
        return IsDark ? JetRgbaColor.FromRgb(214, 157, 133) : JetRgbaColor.FromRgb(163, 21, 21);
      if (attributeId == ErrorAttributeId)
        return IsDark ? JetRgbaColor.FromRgb(255, 51, 51) : JetRgbaColor.FromRgb(255, 0, 0);
      return IsDark ? JetRgbaColor.FromRgb(220, 220, 220) : JetRgbaColor.FromRgb(0, 0, 0);
    }

    private static RegisterHighlighterAttribute Registered(string attributeId) =>
      typeof(DebuggerHighlightingAttributeIds).GetCustomAttributes<RegisterHighlighterAttribute>()
        .FirstOrDefault(attribute => attribute.AttributeId == attributeId);

    /// <summary>A colour by its name ("PowderBlue") or its hex value ("#FAFAFA"); null for none.</summary>
    private static JetRgbaColor? ToColor(string name)
    {
      if (string.IsNullOrEmpty(name))
        return null;
      var color = name.StartsWith("#") ? ColorTranslator.FromHtml(name) : Color.FromName(name);
      return color.A == 0 && !name.StartsWith("#") && !color.IsKnownColor ? null : JetRgbaColor.FromRgb(color.R, color.G, color.B);
    }
  }
}
