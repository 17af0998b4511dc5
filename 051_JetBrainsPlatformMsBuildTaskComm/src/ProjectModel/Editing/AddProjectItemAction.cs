/*
 * Adds the item described by an RdProjectItemId to the project, and Execute returns that same id.
 * A this-project id is added directly to the project. An imported id is added to every import
 * element of the named file, and the project is then reevaluated. Evaluated ids end in the base
 * visitor's exception.
 */
using System.Collections.Generic;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Project = Microsoft.Build.Evaluation.Project;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel.Editing
{
    public class AddProjectItemAction : ProjectItemIdVisitor
    {
        private readonly Project myProject;
        private readonly RdProjectItemId myItemId;
        private readonly Dictionary<string, string> myMetadata;

        public AddProjectItemAction(Project project, RdProjectItemId itemId, Dictionary<string, string> metadata)
        {
            myProject = project;
            myItemId = itemId;
            myMetadata = metadata;
        }

        public RdProjectItemId Execute()
        {
            Visit(myItemId);
            return myItemId;
        }

        protected override void VisitThisProjectItem(RdThisProjectItemId id)
        {
            myProject.AddItem(id.ItemType, id.UnevaluatedInclude, myMetadata);
        }

        protected override void VisitImportedProjectItem(RdImportedProjectItemId id)
        {
            // Every import element of that file gets its own copy of the item with the same
            // metadata.
            var importElements = InternalUtil.GetAllImports(myProject, id.ImportProjectFile);
            foreach (var importElement in importElements)
            {
                importElement.AddItem(id.ItemType, id.UnevaluatedInclude, myMetadata);
            }

            // Reevaluation lets the Project see the items added to the imported XML.
            myProject.ReevaluateIfNecessary();
        }
    }
}
