/*
 * Factory interface that supplies a new, non-null MSBuild ProjectCollection.
 */
using JetBrains.Annotations;
using Microsoft.Build.Evaluation;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
  public interface IProjectCollectionFactory
  {
    [NotNull] ProjectCollection Create();
  }
}
