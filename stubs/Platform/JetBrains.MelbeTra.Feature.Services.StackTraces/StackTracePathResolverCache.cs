// Stand-in for the stack trace explorer's cache of the files that a stack trace's paths name (an engine, not rebuilt:
// it holds nothing here).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.StackTraces
{
  [SolutionComponent]
  public class StackTracePathResolverCache
  {
  }
}
