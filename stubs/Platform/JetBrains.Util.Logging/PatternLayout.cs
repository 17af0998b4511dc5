// Stand-in for the platform's pattern layout of log records: %d{format} time, %l level, %c{n} the last n
// parts of the category, %M or %m message, %n line break; a width such as %-16c pads (left-aligned with -).
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace JetBrains.Util.Logging
{
  public class PatternLayout
  {
    private static readonly Regex ourConversion = new Regex(@"%(?<align>-?)(?<width>\d*)(?<kind>[dlcMmn])(\{(?<arg>[^}]*)\})?");
    private readonly string myPattern;

    public PatternLayout(string pattern)
    {
      myPattern = pattern;
    }

    public string Format(LoggingLevel level, string category, string message, Exception exception)
    {
      var text = ourConversion.Replace(myPattern, match =>
      {
        var arg = match.Groups["arg"].Value;
        string value;
        switch (match.Groups["kind"].Value)
        {
          case "d":
            value = DateTime.Now.ToString(arg.Length > 0 ? arg : "yyyy-MM-dd HH:mm:ss.fff");
            break;
          case "l":
            value = level.ToString();
            break;
          case "c":
            var parts = (category ?? "").Split('.');
            var count = arg.Length > 0 ? Math.Min(int.Parse(arg), parts.Length) : parts.Length;
            value = string.Join(".", parts, parts.Length - count, count);
            break;
          case "n":
            return Environment.NewLine;
          default:
            value = message;
            break;
        }
        var width = match.Groups["width"].Value.Length > 0 ? int.Parse(match.Groups["width"].Value) : 0;
        return match.Groups["align"].Value == "-" ? value.PadRight(width) : value.PadLeft(width);
      });
      return exception == null ? text : new StringBuilder(text).AppendLine(exception.ToString()).ToString();
    }
  }
}
