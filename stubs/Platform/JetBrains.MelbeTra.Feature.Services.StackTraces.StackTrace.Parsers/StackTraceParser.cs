// Stand-in for the stack trace explorer's parser (an engine, not rebuilt): a line of the text becomes the node of the
// identifier it starts with (the qualified name before its parameters), then a node of the rest; the code model is not
// here, so no identifier resolves.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Nodes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Parsers
{
  public class StackTraceParser
  {
    private static readonly Regex ourIdentifier = new Regex(@"^\s*(?:at\s+)?([\w.`<>:\[\],]+?)(?=\(|\s|$)");
    private readonly string myText;

    public StackTraceParser(string text, ISolution solution, StackTracePathResolverCache cache, StackTraceOptionsState options)
    {
      myText = text ?? string.Empty;
    }

    public ParsedStackTrace Parse()
    {
      var nodes = new List<StackTraceNode>();
      foreach (var line in myText.Split('\n'))
      {
        var match = ourIdentifier.Match(line);
        if (!match.Success)
        {
          nodes.Add(new StackTraceNode(line));
          continue;
        }
        nodes.Add(new IdentifierNode(match.Groups[1].Value, new IdentifierResolveState(null)));
        if (match.Index + match.Length < line.Length)
          nodes.Add(new StackTraceNode(line.Substring(match.Index + match.Length)));
      }
      return new ParsedStackTrace(nodes);
    }
  }
}
