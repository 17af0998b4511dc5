// Stand-in for the command-line mapper's length of time: a number with a unit (ms, s, m, h), units in a row such as
// 1m30s, or hh:mm:ss.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.CommandLine.Attributes
{
  public sealed class TimeSpanOptionAttribute : OptionAttribute
  {
    private static readonly Regex ourPart = new Regex(@"\G(\d+(?:\.\d+)?)(ms|s|m|h)", RegexOptions.IgnoreCase);

    public TimeSpanOptionAttribute(string key) : base(key)
    {
    }

    internal override string ValueSyntax => "<time>";

    internal override object Convert(string text)
    {
      if (TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var span) && text.Contains(":"))
        return span;
      var total = TimeSpan.Zero;
      var position = 0;
      for (var match = ourPart.Match(text); match.Success; match = match.NextMatch())
      {
        var amount = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        switch (match.Groups[2].Value.ToLowerInvariant())
        {
          case "ms": total += TimeSpan.FromMilliseconds(amount); break;
          case "s": total += TimeSpan.FromSeconds(amount); break;
          case "m": total += TimeSpan.FromMinutes(amount); break;
          default: total += TimeSpan.FromHours(amount); break;
        }
        position = match.Index + match.Length;
      }
      return position > 0 && position == text.Length ? total : throw Invalid(text);
    }

    internal override string Format(object value) => ((TimeSpan) value).TotalSeconds.ToString(CultureInfo.InvariantCulture) + "s";
  }
}
