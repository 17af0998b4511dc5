// Stand-in for the profiler's title of a configuration: the value it stands for, the text shown and the full text of its
// tooltip.
namespace JetBrains.Profiler.Configuration
{
  public sealed class TitleProperty
  {
    public TitleProperty(string value, TitlePropertyFlags flags, string displayValue, string tooltipValue)
    {
      Value = value;
      Flags = flags;
      DisplayValue = displayValue;
      TooltipValue = tooltipValue;
    }

    public string Value { get; }

    public TitlePropertyFlags Flags { get; }

    public string DisplayValue { get; }

    public string TooltipValue { get; }
  }
}
