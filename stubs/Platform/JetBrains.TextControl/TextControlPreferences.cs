// Stand-in for the platform's preferences of a text control hosted in a view: what it shows (current line, line numbers,
// scroll bars, zoom, file health, wrapped lines, white space) and whether it is read-only; a null scroll bar, wrap or
// white space preference is the default.
using JetBrains.DataFlow;

namespace JetBrains.TextControl
{
  public class TextControlPreferences
  {
    public IProperty<bool> HighlightCurrentLine { get; } = new Property<bool>("TextControlPreferences.HighlightCurrentLine", true);
    public IProperty<bool> ShowLineNumbers { get; } = new Property<bool>("TextControlPreferences.ShowLineNumbers", true);
    public IProperty<bool?> ShowVerticalScrollbar { get; } = new Property<bool?>("TextControlPreferences.ShowVerticalScrollbar");
    public IProperty<VerticalScrollbarMode> VerticalScrollbarMode { get; } =
      new Property<VerticalScrollbarMode>("TextControlPreferences.VerticalScrollbarMode", JetBrains.TextControl.VerticalScrollbarMode.Default);
    public IProperty<bool?> ShowHorizontalScrollbar { get; } = new Property<bool?>("TextControlPreferences.ShowHorizontalScrollbar");
    public IProperty<bool> ShowZoomControl { get; } = new Property<bool>("TextControlPreferences.ShowZoomControl", true);
    public IProperty<bool> ShowFileHealthIndicator { get; } = new Property<bool>("TextControlPreferences.ShowFileHealthIndicator", true);
    public IProperty<bool?> WrapLongLines { get; } = new Property<bool?>("TextControlPreferences.WrapLongLines");
    public IProperty<bool?> ShowWhiteSpaces { get; } = new Property<bool?>("TextControlPreferences.ShowWhiteSpaces");
    public IProperty<bool> ReadOnly { get; } = new Property<bool>("TextControlPreferences.ReadOnly", false);
  }
}
