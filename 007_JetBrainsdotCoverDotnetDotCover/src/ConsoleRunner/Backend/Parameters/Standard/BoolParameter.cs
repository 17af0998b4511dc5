using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard
{
  /// <summary>
  /// A switch: the default when not given, true when given without a value, else "true" or
  /// "false" in any case.
  /// </summary>
  public class BoolParameter : IParameter<bool>
  {
    public BoolParameter(IParametersBag bag, bool defaultValue, string name)
    {
      Name = name;
      Value = defaultValue;
      if (!bag.TryGetValue(name, out var value))
        return;
      IsExplicitlySet = true;
      Value = string.IsNullOrEmpty(value) || bool.Parse(value);
    }

    public bool IsExplicitlySet { get; }

    public bool HasValue => true;

    public bool Value { get; }

    public string Name { get; }
  }
}
