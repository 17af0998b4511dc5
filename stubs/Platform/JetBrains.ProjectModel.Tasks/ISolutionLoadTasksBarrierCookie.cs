// Stand-in for the platform's cookie of a barrier of solution load tasks: disposing it lifts the barrier.
using System;

namespace JetBrains.ProjectModel.Tasks
{
  public interface ISolutionLoadTasksBarrierCookie : IDisposable
  {
  }
}
