// Stand-in for the platform's collection of files to make writable: its cookie clears their read-only flag and tells
// whether all of them are writable; a handler of the platform's base makes it itself.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.DocumentModel;

namespace JetBrains.ProjectModel.Model2.Transaction
{
  public sealed class EnsureWritableCollection
  {
    private readonly List<IProjectFile> myFiles = new List<IProjectFile>();
    private readonly EnsureWritableHandler myHandler;

    public EnsureWritableCollection()
    {
    }

    /// <summary>A collection whose cookie the handler makes.</summary>
    public EnsureWritableCollection(EnsureWritableHandler handler) => myHandler = handler;

    public EnsureWritableCollection AddFiles(params IProjectFile[] projectFiles)
    {
      myFiles.AddRange(projectFiles.Where(file => file != null));
      return this;
    }

    public ModificationCookie CreateCookie()
    {
      if (myHandler != null)
        return myHandler.MakeWritable(myFiles);
      foreach (var file in myFiles.Select(file => new FileInfo(file.Location.FullPath)).Where(file => file.Exists && file.IsReadOnly))
        try
        {
          file.IsReadOnly = false;
        }
        catch (IOException)
        {
          return new ModificationCookie(EnsureWritableResult.FAILURE);
        }
        catch (System.UnauthorizedAccessException)
        {
          return new ModificationCookie(EnsureWritableResult.FAILURE);
        }
      return new ModificationCookie(EnsureWritableResult.SUCCESS);
    }
  }
}
