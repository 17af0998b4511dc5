using JetBrains.ProjectModel;

namespace JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface
{
  /// <summary>
  /// Tells which solution is open, for components that live longer than a solution.
  /// </summary>
  public interface ISolutionStateTracker
  {
    /// <summary>
    /// Null while no solution is open.
    /// </summary>
    ISolution Solution { get; }
  }
}
