namespace JetBrains.MelbeTra.Build.Tools
{
  /// <summary>
  /// Writes the output file generated from a library description; returns false when the
  /// description could not be turned into output.
  /// </summary>
  public interface ILibGenerator
  {
    bool Generate();
  }
}
