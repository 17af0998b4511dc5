// Stand-in for the stack trace explorer's options (an engine's, not rebuilt): whether its lines wrap.
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace
{
  [SolutionComponent]
  public class StackTraceOptions
  {
    public IProperty<bool> WrapLines { get; } = new Property<bool>("StackTraceOptions.WrapLines", false);
  }
}
