using System;
using System.IO;
using System.Reflection;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Commands
{
  public static class HelpResource
  {
    /// <summary>
    /// The text of a help resource embedded in the assembly under the given name.
    /// </summary>
    public static string GetStringFromHelpResource(Assembly assembly, string resourceName)
    {
      using (var stream = assembly.GetManifestResourceStream(resourceName))
      {
        if (stream == null)
          throw new InvalidOperationException($"Help resource '{resourceName}' not found");
        using (var reader = new StreamReader(stream))
          return reader.ReadToEnd();
      }
    }
  }
}
