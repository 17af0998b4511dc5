/*
 * Dispatches a project item identifier to one of three abstract handlers by its runtime type, so
 * subclasses turn each kind of identifier into a T.
 */
using System;
using JetBrains.Platform.MsBuildModel;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
  public abstract class ProjectItemIdVisitor<T>
  {
    protected abstract T VisitThisProjectItem(RdThisProjectItemId id);
    protected abstract T VisitImportedProjectItem(RdImportedProjectItemId id);
    protected abstract T VisitEvaluatedProjectItem(RdEvaluatedProjectItemId id);

    protected T Visit(RdProjectItemId id)
    {
      if (id is RdThisProjectItemId thisProjectItemId) return VisitThisProjectItem(thisProjectItemId);
      if (id is RdImportedProjectItemId importedProjectItemId) return VisitImportedProjectItem(importedProjectItemId);
      if (id is RdEvaluatedProjectItemId evaluatedProjectItemId) return VisitEvaluatedProjectItem(evaluatedProjectItemId);

      // Any other subtype throws ArgumentException; a null id throws NullReferenceException here.
      throw new ArgumentException("Unknown projectItemId " + id.GetType().Name);
    }
  }
}
