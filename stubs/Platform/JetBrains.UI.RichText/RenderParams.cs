// Stand-in for the platform's parameters of painting rich text: the colours, the font in place of the control's and
// the effect drawn under or through the text.
using JetBrains.Util.Media;
using JetBrains.Util.RichText;

namespace JetBrains.UI.RichText
{
  public class RenderParams
  {
    public JetRgbaColor NeutralForegroundColor { get; set; }

    public JetRgbaColor EffectColor { get; set; }

    /// <summary>Null for the control's font.</summary>
    public JetFont FontOverride { get; set; }

    public TextStyle.EffectStyle Effect { get; set; }

    /// <summary>The font of a WinForms control's text.</summary>
    public System.Drawing.Font Font { get; set; }

    /// <summary>The colour in place of every part's own.</summary>
    public System.Drawing.Color OverrideForegroundColor { get; set; }

    /// <summary>The background the text is drawn on, so that its colours can be told apart from it.</summary>
    public JetRgbaColor ExpectedBackgroundColorHint { get; set; }

    public JetRgbaColor NeutralBackgroundColor { get; set; }

    /// <summary>How the background hint is taken.</summary>
    public ExpectedBackgroundColorHintMode ExpectedBackgroundColorHintMode { get; set; }

    /// <summary>Takes back every colour set: the neutral, effect, overriding and background hint ones.</summary>
    public void ResetColors()
    {
      NeutralForegroundColor = default(JetRgbaColor);
      NeutralBackgroundColor = default(JetRgbaColor);
      EffectColor = default(JetRgbaColor);
      OverrideForegroundColor = System.Drawing.Color.Empty;
      ExpectedBackgroundColorHint = default(JetRgbaColor);
    }

    /// <summary>The room, in pixels, left around a cell's text (half on each side).</summary>
    public int Padding { get; set; }

    public RenderParams Clone() => (RenderParams) MemberwiseClone();
  }
}
