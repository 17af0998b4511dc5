/*
 * Writes the cleanup-policy readme from resources into the workspaces directory once, leaving an
 * existing file untouched.
 */
using System;
using JetBrains.Annotations;
using JetBrains.dotMemoryUnit.Server.Properties;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  public static class CleanupPolicyReadMe
  {
    public const string ReadmeFileName = "cleanup.readme.txt";

    public static void PlaceReadme([NotNull] FileSystemPath workspacesDirectory)
    {
      if (workspacesDirectory == null) throw new ArgumentNullException(nameof(workspacesDirectory));
      var readmeFilePath = workspacesDirectory / ReadmeFileName;
      // An existing readme is kept as it is and is not overwritten.
      if (readmeFilePath.ExistsFile)
        return;

      readmeFilePath.WriteAllText(Resources.CleanupPolicyReadme);
    }
  }
}
