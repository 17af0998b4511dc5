// Stand-in for the command-line mapper's parser of a whole command line as the system gives it: split at spaces
// outside double quotes (a backslash before a quote keeps the quote), the program's name dropped.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JetBrains.Util.CommandLineMapper
{
  internal sealed class UniversalParser : ICommandLineParser
  {
    public UniversalParser(string commandLine, ParserConfig config)
    {
      Arguments = Split(commandLine).Skip(1).ToArray();
      TreatsUndefinedKeysAsIs = config.UndefinedKeysAsIs;
    }

    public string[] Arguments { get; }

    public bool TreatsUndefinedKeysAsIs { get; }

    private static IEnumerable<string> Split(string commandLine)
    {
      var current = new StringBuilder();
      var quoted = false;
      var any = false;
      for (var i = 0; i < commandLine.Length; i++)
      {
        var c = commandLine[i];
        if (c == '\\' && i + 1 < commandLine.Length && commandLine[i + 1] == '"')
        {
          current.Append('"');
          i++;
          any = true;
        }
        else if (c == '"')
        {
          quoted = !quoted;
          any = true;
        }
        else if (char.IsWhiteSpace(c) && !quoted)
        {
          if (any)
            yield return current.ToString();
          current.Clear();
          any = false;
        }
        else
        {
          current.Append(c);
          any = true;
        }
      }
      if (any)
        yield return current.ToString();
    }
  }
}
