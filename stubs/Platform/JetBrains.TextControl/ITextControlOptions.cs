// Stand-in for the platform's options of a text control: whether it is read-only, and what it shows and how (each an
// overridable value).
using JetBrains.DataFlow;

namespace JetBrains.TextControl
{
  public interface ITextControlOptions
  {
    IProperty<bool> ReadOnly { get; }

    TextControlOverridableProperty<bool> ZoomControl { get; }

    TextControlOverridableProperty<int> TabSize { get; }

    TextControlOverridableProperty<bool> UseTabs { get; }

    TextControlOverridableProperty<bool> WordWrap { get; }

    TextControlOverridableProperty<bool> LineNumbers { get; }

    TextControlOverridableProperty<bool> WhiteSpaces { get; }

    TextControlOverridableProperty<bool> VerticalScrollbar { get; }

    TextControlOverridableProperty<bool> HorizontalScrollbar { get; }
  }
}
