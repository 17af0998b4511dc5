// Stand-in for the platform's item of a project's tree (a file or a folder): its name, place and project, and the
// model's changes of it (renamed, moved to another folder).
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public interface IProjectItem : IProjectElement
  {
    string Name { get; }

    FileSystemPath Location { get; }

    /// <summary>Null for the project's own folder and for an item taken out of its folder.</summary>
    IProjectFolder ParentFolder { get; }

    IProject GetProject();

    /// <summary>True for a link to a file outside the project's folder.</summary>
    bool IsLinked { get; }

    /// <summary>False once the item is out of the model.</summary>
    bool IsValid();

    /// <summary>Gives the item a new name, and so a new place beside the old one.</summary>
    void DoRename(string newName);

    /// <summary>Moves the item into the folder.</summary>
    void DoMove(IProjectFolder newParent);

    void Accept(RecursiveProjectVisitor visitor);
  }
}
