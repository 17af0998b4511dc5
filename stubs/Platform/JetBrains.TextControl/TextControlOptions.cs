// Stand-in for the platform's options of a text control, with their defaults (editable, four spaces a tab, no wrap,
// line numbers and scroll bars shown).
using JetBrains.DataFlow;

namespace JetBrains.TextControl
{
  public class TextControlOptions : ITextControlOptions
  {
    public IProperty<bool> ReadOnly { get; } = new Property<bool>("TextControlOptions.ReadOnly", false);

    public TextControlOverridableProperty<bool> ZoomControl { get; } = new TextControlOverridableProperty<bool>("TextControlOptions.ZoomControl", true);

    public TextControlOverridableProperty<int> TabSize { get; } = new TextControlOverridableProperty<int>("TextControlOptions.TabSize", 4);

    public TextControlOverridableProperty<bool> UseTabs { get; } = new TextControlOverridableProperty<bool>("TextControlOptions.UseTabs", false);

    public TextControlOverridableProperty<bool> WordWrap { get; } = new TextControlOverridableProperty<bool>("TextControlOptions.WordWrap", false);

    public TextControlOverridableProperty<bool> LineNumbers { get; } = new TextControlOverridableProperty<bool>("TextControlOptions.LineNumbers", true);

    public TextControlOverridableProperty<bool> WhiteSpaces { get; } = new TextControlOverridableProperty<bool>("TextControlOptions.WhiteSpaces", false);

    public TextControlOverridableProperty<bool> VerticalScrollbar { get; } = new TextControlOverridableProperty<bool>("TextControlOptions.VerticalScrollbar", true);

    public TextControlOverridableProperty<bool> HorizontalScrollbar { get; } = new TextControlOverridableProperty<bool>("TextControlOptions.HorizontalScrollbar", true);
  }
}
