// Stand-in for the platform's parameters of a text control shown in place in a view: what it shows and whether its text
// may be edited, and its preferences that follow properties (long lines wrapped, the horizontal scroll bar).
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public class CreateInPlaceTextControlParams : CreateParams
  {
    public CreateInPlaceTextControlParams(Lifetime lifetime, IDocument document, WindowFrame frame) : base(lifetime, document, frame)
    {
    }

    public bool ReadOnly { get; set; }
    public bool ShowLineNumbers { get; set; } = true;
    public bool ShowWhiteSpaces { get; set; }
    public bool ZoomControl { get; set; } = true;
    public bool ShowCaretPositionOnVerticalScrollBar { get; set; } = true;
    public bool HighlightCurrentLine { get; set; } = true;
    public bool ShowFileHealthIndicator { get; set; } = true;
    public bool VerticalScrollBar { get; set; } = true;

    /// <summary>What kind of view the text control is hosted in.</summary>
    public TextControlHostedIn HostedIn { get; set; }

    /// <summary>The preference of wrapping long lines, set at creation.</summary>
    public bool WrapLongLines
    {
      get => Preferences.WrapLongLines.Value;
      set => Preferences.WrapLongLines.Value = value;
    }

    /// <summary>The preference of showing the horizontal scroll bar, set at creation.</summary>
    public bool HorizontalScrollBar
    {
      get => Preferences.ShowHorizontalScrollbar.Value;
      set => Preferences.ShowHorizontalScrollbar.Value = value;
    }

    public TextControlPreferences Preferences { get; } = new TextControlPreferences();

    public sealed class TextControlPreferences
    {
      public IProperty<bool> WrapLongLines { get; } = new Property<bool>("Preferences.WrapLongLines", false);
      public IProperty<bool> ShowHorizontalScrollbar { get; } = new Property<bool>("Preferences.ShowHorizontalScrollbar", true);
    }
  }
}
