using System;
using System.Text;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Commands
{
  /// <summary>
  /// Writes messages to the console's output.
  /// </summary>
  public class ConsoleMessageWriter : IMessageWriter
  {
    public void WriteDirectMessage(string message) => Console.WriteLine(message);

    public void WriteWarning(string message) => Console.WriteLine("Warning: " + message);

    /// <summary>
    /// Each of | ' [ ] and line breaks is preceded by |, line breaks written as n and r. Null gives
    /// an empty text.
    /// </summary>
    public string EscapeTeamCityMessage(string value)
    {
      var builder = new StringBuilder();
      foreach (var c in value ?? "")
      {
        if (c == '\n') builder.Append("|n");
        else if (c == '\r') builder.Append("|r");
        else if (c == '|' || c == '\'' || c == '[' || c == ']') builder.Append('|').Append(c);
        else builder.Append(c);
      }
      return builder.ToString();
    }
  }
}
