/*
 * Walks a project tree and records the item whose name matches case-insensitively and whose parent
 * folder equals the given folder.
 */
using System;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    //получить имя меняющегося проекта после рефаторинга движением
  internal class FindSpecificNameProjectsVisitor : RecursiveProjectVisitor
  {
    private readonly string myName;
    private readonly IProjectFolder myFolderToSearch;
    private IProjectItem myResult;

    public FindSpecificNameProjectsVisitor(string name, IProjectFolder folderToSearch)
    {
      myName = name;
      myFolderToSearch = folderToSearch;
    }

    public override void VisitProjectItem(IProjectItem projectItem)
    {
      base.VisitProjectItem(projectItem);
      if (projectItem.Name.Equals(myName, StringComparison.InvariantCultureIgnoreCase) && 
          Equals(myFolderToSearch, projectItem.ParentFolder))
      {
        // The field is overwritten on each match, so the last matching item visited is kept;
        // Result stays null if nothing matches.
        myResult = projectItem;
      }
    }

    public IProjectItem Result
    {
      get
      {
        return myResult;
      }
    }
  }
}
