// Stand-in for the platform's value of a text control's option: its default, and the value that overrides it when one
// is set; the effective value is the override if any.
namespace JetBrains.TextControl
{
  public readonly struct TextControlOverridableValue<T>
  {
    private readonly bool myHasOverride;
    private readonly T myOverride;

    public TextControlOverridableValue(T defaultValue, bool hasOverride = false, T overrideValue = default)
    {
      Default = defaultValue;
      myHasOverride = hasOverride;
      myOverride = overrideValue;
    }

    public T Default { get; }

    public T Effective => myHasOverride ? myOverride : Default;

    public TextControlOverridableValue<T> WithOverride(T value) => new TextControlOverridableValue<T>(Default, true, value);

    public static explicit operator TextControlOverridableValue<T>(T defaultValue) => new TextControlOverridableValue<T>(defaultValue);
  }
}
