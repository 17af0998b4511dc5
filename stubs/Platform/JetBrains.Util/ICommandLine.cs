// Stand-in for the platform's command line that options are mapped from: the arguments and the folder they are
// relative to, and the arguments read as keys (/key, /key:value, /key=value, -key...) and those without a key.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public interface ICommandLine
  {
    FileSystemPath RootPath { get; }

    string[] Arguments { get; }

    /// <summary>The keys given, as written.</summary>
    ICollection<string> Keys { get; }

    /// <summary>Each key with its value; null for a key given without one.</summary>
    IList<KeyValuePair<string, string>> Parameters { get; }

    IList<string> NonKeyedParameters { get; }

    /// <summary>Whether the key is given, whatever its case.</summary>
    bool IsKeyDefined(string key);

    /// <summary>The value of the key, whatever its case; null when it is not given or has no value.</summary>
    string TryGetKeyValue(string key);
  }
}
