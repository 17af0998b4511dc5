// Stand-in for the platform's command line of the host process: the arguments and the folder they are relative to. An
// argument that starts with '/' or '-' is a key, up to a ':' or '=' that starts its value; the others are without a key.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.Application.Hosting
{
  public class HostCommandLine : ICommandLine, IProductCommandLine, IHostCommandLine
  {
    public HostCommandLine(FileSystemPath rootPath, string[] arguments, string commandLine)
    {
      RootPath = rootPath;
      Arguments = arguments;
      CommandLine = commandLine;
      foreach (var argument in arguments)
      {
        if (argument.Length > 1 && (argument[0] == '/' || argument[0] == '-'))
        {
          var body = argument.TrimStart('-').TrimStart('/');
          var separator = body.IndexOfAny(new[] {':', '='});
          Parameters.Add(separator < 0
            ? new KeyValuePair<string, string>(body, null)
            : new KeyValuePair<string, string>(body.Substring(0, separator), body.Substring(separator + 1)));
        }
        else
          NonKeyedParameters.Add(argument);
      }
    }

    public HostCommandLine(FileSystemPath rootPath, string[] arguments) : this(rootPath, arguments, System.Environment.CommandLine)
    {
    }

    /// <summary>A command line of no arguments, relative to the folder.</summary>
    public HostCommandLine(FileSystemPath rootPath) : this(rootPath, new string[0])
    {
    }

    public FileSystemPath RootPath { get; }

    /// <summary>The folder that the program was started in: the one the arguments are relative to.</summary>
    public FileSystemPath StartupDirectory => RootPath;

    public string[] Arguments { get; }

    /// <summary>The whole command line of the process, as the system gave it.</summary>
    public string CommandLine { get; }

    public IList<KeyValuePair<string, string>> Parameters { get; } = new List<KeyValuePair<string, string>>();

    public IList<string> NonKeyedParameters { get; } = new List<string>();

    public ICollection<string> Keys => Parameters.Select(p => p.Key).ToList();

    public bool IsKeyDefined(string key) => Parameters.Any(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));

    public bool IsKeyDefined(string key, bool caseSensitive) =>
      Parameters.Any(p => string.Equals(p.Key, key, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));

    public string TryGetKeyValue(string key) => Parameters.LastOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
  }
}
