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
    /// <summary>Preferences that follow the overrides' where they are set, else the defaults' (a plain bool is always
    /// set), while the lifetime lasts.</summary>
    public static TextControlPreferences OverridePreferencesLive(JetBrains.Lifetimes.Lifetime lifetime, TextControlPreferences defaults,
      TextControlPreferences overrides)
    {
      var result = new TextControlPreferences();
      void Follow<T>(IProperty<T> target, IProperty<T> value)
      {
        target.Value = value.Value;
        value.Change.Advise(lifetime, _ => target.Value = value.Value);
      }
      void FollowNullable(IProperty<bool?> target, IProperty<bool?> defaultValue, IProperty<bool?> value)
      {
        target.Value = value.Value ?? defaultValue.Value;
        value.Change.Advise(lifetime, _ => target.Value = value.Value ?? defaultValue.Value);
        defaultValue.Change.Advise(lifetime, _ => target.Value = value.Value ?? defaultValue.Value);
      }
      Follow(result.HighlightCurrentLine, overrides.HighlightCurrentLine);
      Follow(result.ShowLineNumbers, overrides.ShowLineNumbers);
      FollowNullable(result.ShowVerticalScrollbar, defaults.ShowVerticalScrollbar, overrides.ShowVerticalScrollbar);
      Follow(result.VerticalScrollbarMode, overrides.VerticalScrollbarMode);
      FollowNullable(result.ShowHorizontalScrollbar, defaults.ShowHorizontalScrollbar, overrides.ShowHorizontalScrollbar);
      Follow(result.ShowZoomControl, overrides.ShowZoomControl);
      Follow(result.ShowFileHealthIndicator, overrides.ShowFileHealthIndicator);
      FollowNullable(result.WrapLongLines, defaults.WrapLongLines, overrides.WrapLongLines);
      FollowNullable(result.ShowWhiteSpaces, defaults.ShowWhiteSpaces, overrides.ShowWhiteSpaces);
      Follow(result.ReadOnly, overrides.ReadOnly);
      return result;
    }

    public IProperty<bool> ReadOnly { get; } = new Property<bool>("TextControlPreferences.ReadOnly", false);
  }
}
