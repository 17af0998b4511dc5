// Stand-in for the platform's normalisation of a pasted stack trace: one frame a line ("at" starts a frame), the lines'
// own indentation and the blank lines dropped.
using System.Linq;
using System.Text.RegularExpressions;

namespace JetBrains.Util.StackTraceParser
{
  public static class StackTraceLexerUtil
  {
    public static string Normalize(string text)
    {
      var framed = Regex.Replace(text ?? string.Empty, @"\s+at\s+", "\n   at ");
      var lines = framed.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0)
        .Select(line => line.StartsWith("at ") ? "   " + line : line);
      return string.Join("\n", lines);
    }
  }
}
