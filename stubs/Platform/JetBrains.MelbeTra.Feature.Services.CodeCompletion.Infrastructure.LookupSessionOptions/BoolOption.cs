// Stand-in for the completion engine's option of a lookup session that is on or off; its text may name its access key
// after an ampersand ("Show &all").
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupSessionOptions
{
  public class BoolOption : ILookupOption
  {
    public BoolOption(string text, bool value)
    {
      Text = text;
      Value = new Property<bool>("BoolOption." + text, value);
    }

    public string Text { get; }

    public IProperty<bool> Value { get; }
  }
}
