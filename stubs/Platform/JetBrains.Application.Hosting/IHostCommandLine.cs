// Stand-in for the platform's command line of the host as the environment's components take it: its parameters.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.Application.Hosting
{
  public interface IHostCommandLine
  {
    IList<KeyValuePair<string, string>> Parameters { get; }

    /// <summary>The arguments given without a key, in order.</summary>
    IList<string> NonKeyedParameters { get; }

    /// <summary>The folder that the program was started in.</summary>
    FileSystemPath StartupDirectory { get; }

    bool IsKeyDefined(string key);

    /// <summary>The value of the key, null when it is not given or has none.</summary>
    string TryGetKeyValue(string key);
  }
}
