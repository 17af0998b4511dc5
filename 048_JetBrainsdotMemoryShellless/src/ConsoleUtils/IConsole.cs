namespace JetBrains.dotMemory.Shellless.ConsoleUtils
{
  /// <summary>
  /// Where a console program writes its messages.
  /// </summary>
  public interface IConsole
  {
    void Info (string message);

    void Error (string message);
  }
}
