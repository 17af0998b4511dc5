/*
 * Dispatches an RdProjectItemId to a handler chosen by its runtime type. Subclasses must handle
 * this-project and imported ids. Evaluated ids have no editable element, so by default they throw
 * InvalidOperationException unless a subclass overrides that handler. Any other id type gives an
 * ArgumentException.
 */
using System;
using JetBrains.Platform.MsBuildModel;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
    public abstract class ProjectItemIdVisitor
    {
        protected abstract void VisitThisProjectItem(RdThisProjectItemId id);
        protected abstract void VisitImportedProjectItem(RdImportedProjectItemId id);

        protected void Visit(RdProjectItemId id)
        {
            // Type checks run in a fixed order and each one returns after its handler, so exactly
            // one handler runs for each id.
            var thisId = id as RdThisProjectItemId;
            if (thisId != null)
            {
                VisitThisProjectItem(thisId);
                return;
            }

            var importedId = id as RdImportedProjectItemId;
            if (importedId != null)
            {
                VisitImportedProjectItem(importedId);
                return;
            }

            var evaluatedId = id as RdEvaluatedProjectItemId;
            if (evaluatedId != null)
            {
                VisitEvaluatedProjectItem(evaluatedId);
                return;
            }
            
            throw new ArgumentException("Unknown projectItemId " + id.GetType().Name);
        }

        protected virtual void VisitEvaluatedProjectItem(RdEvaluatedProjectItemId id)
        {
            throw new InvalidOperationException("Can't change an evaludated item");
        }
    }
}
