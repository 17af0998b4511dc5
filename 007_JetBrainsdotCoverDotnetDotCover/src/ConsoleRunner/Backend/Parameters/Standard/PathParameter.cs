using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard
{
  /// <summary>
  /// A path, full or relative to the startup directory; given without a value it has none.
  /// </summary>
  public class PathParameter : IParameter<FileSystemPath>
  {
    public PathParameter(IParametersBag bag, PathConverter pathConverter, string name)
    {
      Name = name;
      if (bag.TryGetValue(name, out var value) && !string.IsNullOrEmpty(value))
        Value = pathConverter.Convert(value);
    }

    public bool HasValue => Value != null;

    public FileSystemPath Value { get; }

    public string Name { get; }
  }
}
