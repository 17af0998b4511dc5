// Stand-in for the platform's parameter of a command line: a key, with a value or without.
using System.Collections.Generic;

namespace JetBrains.Application.Hosting
{
  public sealed class CommandLineParameter
  {
    public CommandLineParameter(string key, string value = null)
    {
      Key = key;
      Value = value;
    }

    public string Key { get; }

    public string Value { get; }

    public static implicit operator KeyValuePair<string, string>(CommandLineParameter parameter) =>
      new KeyValuePair<string, string>(parameter.Key, parameter.Value);
  }
}
