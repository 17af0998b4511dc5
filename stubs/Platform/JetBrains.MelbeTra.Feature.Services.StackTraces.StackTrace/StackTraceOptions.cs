// Stand-in for the stack trace explorer's options (an engine's, not rebuilt): whether its lines wrap, and their state now.
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace
{
  [SolutionComponent]
  public class StackTraceOptions
  {
    public IProperty<bool> WrapLines { get; } = new Property<bool>("StackTraceOptions.WrapLines", false);

    /// <summary>The options as they stand now.</summary>
    public StackTraceOptionsState GetState() => new StackTraceOptionsState(WrapLines.Value);
  }
}
