// Stand-in for the platform's transaction of the project model: the files added in it stay when it ends with a commit,
// and are taken out again when it ends with a rollback.
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public sealed class ProjectModelTransactionCookie : IDisposable
  {
    private readonly DefaultAction myDefaultAction;
    private readonly List<KeyValuePair<IProjectFolder, IProjectFile>> myAdded = new List<KeyValuePair<IProjectFolder, IProjectFile>>();

    /// <summary>The name is for reading only.</summary>
    public ProjectModelTransactionCookie(DefaultAction defaultAction, string name)
    {
      myDefaultAction = defaultAction;
    }

    /// <summary>Adds a project file of the path to the folder.</summary>
    public IProjectFile AddFile(IProjectFolder folder, FileSystemPath path)
    {
      var file = new ProjectFileImpl(path);
      folder.Add(file);
      myAdded.Add(new KeyValuePair<IProjectFolder, IProjectFile>(folder, file));
      return file;
    }

    public void Dispose()
    {
      if (myDefaultAction == DefaultAction.Rollback)
        foreach (var added in myAdded)
          added.Key.Remove(added.Value);
      myAdded.Clear();
    }
  }
}
