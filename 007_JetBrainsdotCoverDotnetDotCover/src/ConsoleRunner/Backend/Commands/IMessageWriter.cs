namespace JetBrains.dotCover.ConsoleRunner.Backend.Commands
{
  public interface IMessageWriter
  {
    void WriteDirectMessage(string message);

    void WriteWarning(string message);

    /// <summary>
    /// The value made safe to stand between quotes in a TeamCity service message.
    /// </summary>
    string EscapeTeamCityMessage(string value);
  }
}
