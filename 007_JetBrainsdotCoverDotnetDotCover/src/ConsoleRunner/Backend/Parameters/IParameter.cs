namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters
{
  /// <summary>
  /// A named value of a command, read once when the parameter is made.
  /// </summary>
  public interface IParameter<out T>
  {
    bool HasValue { get; }

    T Value { get; }

    string Name { get; }
  }
}
