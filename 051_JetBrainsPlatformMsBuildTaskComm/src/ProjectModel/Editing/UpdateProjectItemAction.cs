/*
 * Rewrites the type, include and optionally the metadata of project items matched by an
 * RdProjectItemId, then returns an id that describes the new values. Visit runs one handler, and
 * that handler sets myNewItemId, which Execute reads. Execute fails if no handler set it. A
 * this-project id edits the non-imported evaluation items. An imported id edits the raw elements
 * in every import of the named file and then reevaluates.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using Microsoft.Build.Evaluation;
using Project = Microsoft.Build.Evaluation.Project;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel.Editing
{
    public class UpdateProjectItemAction : ProjectItemIdVisitor
    {
        private readonly Project myProject;
        private readonly RdProjectItemId myItemId;
        private readonly string myItemType;
        private readonly string myUnevaluatedInclude;
        private readonly Dictionary<string, string> myMetadata;

        /// <summary>
        /// This field starts unset and receives a value only inside the visit handlers.
        /// </summary>
        private RdProjectItemId myNewItemId;

        public UpdateProjectItemAction([NotNull] Project project, [NotNull] RdProjectItemId itemId, [NotNull] string itemType,
            [NotNull] string unevaluatedInclude, [CanBeNull] Dictionary<string, string> metadata)
        {
            myProject = project;
            myItemId = itemId;
            myItemType = itemType;
            myUnevaluatedInclude = unevaluatedInclude;
            myMetadata = metadata;
        }

        public RdProjectItemId Execute()
        {
            Visit(myItemId);
            // Throws if the visit handled no id kind that sets this field.
            return myNewItemId.NotNull();
        }

        protected override void VisitThisProjectItem(RdThisProjectItemId id)
        {
            // The new id is built even when no item matches, so Execute still returns it.
            myNewItemId = new RdThisProjectItemId(myUnevaluatedInclude, myItemType);

            // Items are selected by the old type and include, and every non-imported match is
            // rewritten.
            foreach (var projectItem in myProject.GetItems(id.ItemType).ToList())
            {
                if (!projectItem.IsImported && Equals(projectItem.UnevaluatedInclude, id.UnevaluatedInclude))
                {
                    projectItem.ItemType = myItemType;
                    projectItem.UnevaluatedInclude = myUnevaluatedInclude;

                    // Null metadata leaves the existing metadata untouched, while a dictionary
                    // replaces all direct metadata, and an empty dictionary just clears it.
                    if (myMetadata != null)
                    {
                        // The metadata is copied first because RemoveMetadata changes
                        // DirectMetadata during the loop.
                        foreach (var projectMetadata in projectItem.DirectMetadata.ToList())
                        {
                            projectItem.RemoveMetadata(projectMetadata.Name);
                        }
                        
                        foreach (var pair in myMetadata)
                        {
                            projectItem.SetMetadataValue(pair.Key, pair.Value);
                        }
                    }
                }
            }

            //We can't call  myProject.ReevaluateIfNecessary() due to bug with unability of to update any items w/o require of evaluation
        }

        protected override void VisitImportedProjectItem(RdImportedProjectItemId id)
        {
            // The new id keeps the original import file, because the element stays in that file.
            myNewItemId = new RdImportedProjectItemId(myUnevaluatedInclude, id.ImportProjectFile, myItemType);

            var allImports = InternalUtil.GetAllImports(myProject, id.ImportProjectFile);
            foreach (var import in allImports)
            {
                foreach (var projectItemElement in import.Items.ToList())
                {
                    if (Equals(projectItemElement.ItemType, id.ItemType) && Equals(projectItemElement.Include, id.UnevaluatedInclude))
                    {
                        projectItemElement.ItemType = myItemType;
                        projectItemElement.Include = myUnevaluatedInclude;
                        
                        if (myMetadata != null)
                        {
                            // The existing metadata child elements are cleared before the new ones
                            // are added, so none of the old ones remain.
                            projectItemElement.RemoveAllChildren();
                            foreach (var metadata in myMetadata)
                            {
                                projectItemElement.AddMetadata(metadata.Key, metadata.Value);
                            }
                        }
                    }
                }
            }

            // Reevaluation lets the Project see the changes made to the imported XML.
            myProject.ReevaluateIfNecessary();
        }
    }
}
