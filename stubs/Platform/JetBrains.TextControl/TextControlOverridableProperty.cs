// Stand-in for the platform's option of a text control: a property of an overridable value, whose override can be set.
using JetBrains.DataFlow;

namespace JetBrains.TextControl
{
  public class TextControlOverridableProperty<T> : Property<TextControlOverridableValue<T>>
  {
    public TextControlOverridableProperty(string name, T defaultValue) : base(name, (TextControlOverridableValue<T>) defaultValue)
    {
    }

    public void SetOverrideValue(T value) => Value = Value.WithOverride(value);
  }
}
