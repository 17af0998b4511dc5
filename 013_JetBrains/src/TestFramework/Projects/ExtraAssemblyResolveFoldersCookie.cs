/*
 * Adds each given path to the shared static ExtraFolders list on construction and removes it on
 * Dispose, so a using block scopes the registration.
 */
using System;
using JetBrains.Util;

namespace JetBrains.TestFramework.Projects;

public class ExtraAssemblyResolveFoldersCookie : IDisposable
{
  public ExtraAssemblyResolveFoldersCookie(params FileSystemPath[] paths)
  {
    myPaths = paths;

    myPaths.ForEach(path => ExtraFoldersReferencesResolver.ExtraFolders.Add(path));
  }

  public void Dispose()
  {
    myPaths.ForEach(path => ExtraFoldersReferencesResolver.ExtraFolders.Remove(path));
  }

  private readonly FileSystemPath[] myPaths;
}
