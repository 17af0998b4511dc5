// Stand-in for the platform's cookie of a batch of changes of the project model: the changes made until it is disposed
// are told as one.
using System;
using JetBrains.Application.Progress;

namespace JetBrains.ProjectModel.Transaction
{
  public sealed class ProjectModelBatchChangeCookie : IDisposable
  {
    /// <summary>The executor (that shows the progress of the batch) is for reading only.</summary>
    public ProjectModelBatchChangeCookie(ISolution solution, ITaskExecutor executor)
    {
    }

    public void Dispose()
    {
    }
  }
}
