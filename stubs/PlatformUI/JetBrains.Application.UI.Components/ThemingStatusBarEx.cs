// Stand-in for the platform's fonts and status bar colours of the theming: the dialog font, and the status bar's back
// and fore colours, those of the system here.
using System;
using System.Runtime.CompilerServices;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.Util.Media;
using JetBrains.Util.RichText;

namespace JetBrains.Application.UI.Components
{
  public static class ThemingStatusBarEx
  {
    private static readonly ConditionalWeakTable<ITheming, IProperty<JetFont>> ourFonts = new ConditionalWeakTable<ITheming, IProperty<JetFont>>();
    private static readonly ConditionalWeakTable<ITheming, StatusBarColors> ourColors = new ConditionalWeakTable<ITheming, StatusBarColors>();

    extension(ITheming theming)
    {
      public IProperty<JetFont> DialogFont =>
        ourFonts.GetValue(theming, _ => new Property<JetFont>("Theming.DialogFont", JetFont.FromGdi(System.Drawing.SystemFonts.DialogFont)));

      public StatusBarColors StatusBarColors => ourColors.GetValue(theming, _ => new StatusBarColors());
    }

    /// <summary>The status bar's colours: the back colour, then the fore colour.</summary>
    public sealed class StatusBarColors
    {
      public Tuple<IProperty<JetRgbaColor>, IProperty<JetRgbaColor>> CurrentStatusBarColors { get; } =
        Tuple.Create<IProperty<JetRgbaColor>, IProperty<JetRgbaColor>>(
          new Property<JetRgbaColor>("StatusBarColors.Back", From(System.Drawing.SystemColors.Control)),
          new Property<JetRgbaColor>("StatusBarColors.Fore", From(System.Drawing.SystemColors.ControlText)));

      private static JetRgbaColor From(System.Drawing.Color color) => new JetRgbaColor(color.R, color.G, color.B, color.A);
    }
  }
}
