/*
 * Walks a project tree and records an item whose name matches the given name and whose parent
 * folder equals the given folder. Names are compared ignoring case under the invariant culture.
 * Result stays null if nothing matches, and if several items match, the last one visited wins.
 */
using System;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    internal class FindSpecificNameProjectsVisitor: RecursiveProjectVisitor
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
            if (projectItem.Name.Equals(myName, StringComparison.InvariantCultureIgnoreCase) && Equals(myFolderToSearch, projectItem.ParentFolder))
                myResult = projectItem;
        }

        public IProjectItem Result
        {
            get { return myResult; }
        }
    }
}
