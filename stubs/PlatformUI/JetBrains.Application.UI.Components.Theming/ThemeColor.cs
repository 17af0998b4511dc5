// Stand-in for the platform's named colours of the color theme.
namespace JetBrains.Application.UI.Components.Theming
{
  /// <summary>
  /// Named colours of the color theme, each holding the name the theme keeps it under and its
  /// colour in the light theme, which here is one of the Windows system colours that GDI+ gives.
  /// </summary>
  public class ThemeColor
  {
    public static readonly ThemeColor ToolWindowBackground = new ThemeColor("ToolWindowBackground", System.Drawing.SystemColors.Window);
    public static readonly ThemeColor ToolWindowForeground = new ThemeColor("ToolWindowForeground", System.Drawing.SystemColors.WindowText);
    public static readonly ThemeColor ControlLinkText = new ThemeColor("ControlLinkText", System.Drawing.SystemColors.HotTrack);
    public static readonly ThemeColor ControlLinkTextPressed = new ThemeColor("ControlLinkTextPressed", System.Drawing.SystemColors.Highlight);
    public static readonly ThemeColor DialogFooterBackground = new ThemeColor("DialogFooterBackground", System.Drawing.SystemColors.Control);
    public static readonly ThemeColor ScrollBarTrack = new ThemeColor("ScrollBarTrack", System.Drawing.SystemColors.ScrollBar);
    public static readonly ThemeColor WindowText = new ThemeColor("WindowText", System.Drawing.SystemColors.WindowText);
    public static readonly ThemeColor TextBoxBackground = new ThemeColor("TextBoxBackground", System.Drawing.SystemColors.Window);
    public static readonly ThemeColor SearchHighlightForeground = new ThemeColor("SearchHighlightForeground", System.Drawing.SystemColors.HighlightText);
    public static readonly ThemeColor SearchHighlightBackground = new ThemeColor("SearchHighlightBackground", System.Drawing.SystemColors.Highlight);
    public static readonly ThemeColor Control = new ThemeColor("Control", System.Drawing.SystemColors.Control);
    public static readonly ThemeColor DialogFooterForeground = new ThemeColor("DialogFooterForeground", System.Drawing.SystemColors.ControlText);
    public static readonly ThemeColor ActiProDockSiteBackground = new ThemeColor("ActiProDockSiteBackground", System.Drawing.SystemColors.AppWorkspace);
    public static readonly ThemeColor StatusBarBackground = new ThemeColor("StatusBarBackground", System.Drawing.SystemColors.Highlight);
    public static readonly ThemeColor ToolbarBackgroundGradientMiddle = new ThemeColor("ToolbarBackgroundGradientMiddle", System.Drawing.SystemColors.Control);
    public static readonly ThemeColor ToolbarForeground = new ThemeColor("ToolbarForeground", System.Drawing.SystemColors.ControlText);
    public static readonly ThemeColor ToolbarBorder = new ThemeColor("ToolbarBorder", System.Drawing.SystemColors.ControlDark);
    public static readonly ThemeColor StatusBarForeground = new ThemeColor("StatusBarForeground", System.Drawing.SystemColors.HighlightText);
    public static readonly ThemeColor ToolWindowTreeBackground = new ThemeColor("ToolWindowTreeBackground", System.Drawing.SystemColors.Window);
    public static readonly ThemeColor ToolWindowTreeForeground = new ThemeColor("ToolWindowTreeForeground", System.Drawing.SystemColors.WindowText);
    public static readonly ThemeColor Highlight = new ThemeColor("Highlight", System.Drawing.SystemColors.Highlight);

    public ThemeColor(string name, System.Drawing.Color lightColor)
    {
      Name = name;
      LightColor = lightColor;
    }

    /// <summary>A colour of the theme; the stand-in has the light theme only, so the flags change nothing here.</summary>
    protected ThemeColor(string name, System.Drawing.Color lightColor, bool isSystemColor, bool isOverridable) : this(name, lightColor)
    {
    }

    public string Name { get; }

    /// <summary>The key of the colour's brush among a WPF element's resources.</summary>
    public object BrushKey => "ThemeColor.Brush." + Name;

    /// <summary>The colour in the light theme, the only theme here.</summary>
    public System.Drawing.Color LightColor { get; }
  }
}
