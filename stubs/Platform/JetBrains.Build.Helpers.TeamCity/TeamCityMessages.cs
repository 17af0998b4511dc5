// Stand-in for the build helpers' TeamCity service messages, written to the standard output as
// ##teamcity[name key='value' ...] with TeamCity's escapes.
using System;
using System.Text;

namespace JetBrains.Build.Helpers.TeamCity
{
  public static class TeamCityMessages
  {
    public static Message BeginMessage(string name) => new Message(name);

    /// <summary>Reports a test that started and failed with the exception.</summary>
    public static void EmitFailedTest(string testName, string suite, string message, Exception exception)
    {
      BeginMessage("testStarted").Param("name", testName).Send();
      BeginMessage("testFailed").Param("name", testName).Param("message", suite + ": " + message).Param("details", exception.ToString()).Send();
      BeginMessage("testFinished").Param("name", testName).Send();
    }

    public static string Escape(string value)
    {
      var builder = new StringBuilder();
      foreach (var c in value)
        switch (c)
        {
          case '|': builder.Append("||"); break;
          case '\'': builder.Append("|'"); break;
          case '\n': builder.Append("|n"); break;
          case '\r': builder.Append("|r"); break;
          case '[': builder.Append("|["); break;
          case ']': builder.Append("|]"); break;
          default: builder.Append(c); break;
        }
      return builder.ToString();
    }

    public sealed class Message
    {
      private readonly StringBuilder myText;

      internal Message(string name)
      {
        myText = new StringBuilder("##teamcity[").Append(name);
      }

      public Message Param(string key, string value)
      {
        myText.Append(' ').Append(key).Append("='").Append(Escape(value ?? "")).Append('\'');
        return this;
      }

      public void Send() => Console.Out.WriteLine(myText + "]");
    }
  }
}
