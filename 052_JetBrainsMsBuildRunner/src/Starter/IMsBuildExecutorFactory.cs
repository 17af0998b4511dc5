/*
 * Hands out an executor for each acquiring context; an acquired executor is later passed back to
 * Release.
 */
using JetBrains.Annotations;

namespace JetBrains.MsBuildRunner.Starter
{  
  public interface IMsBuildExecutorFactory
  {
    [NotNull]
    IMsBuildExecutor Acquire(IMsBuildExecutorAcquiringContext acquiringContext);
    void Release([NotNull] IMsBuildExecutor executor);
  }
}
