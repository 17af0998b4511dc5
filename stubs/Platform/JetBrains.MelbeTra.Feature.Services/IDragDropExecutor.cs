// Stand-in for the refactorings' executor of a drag and drop in the solution (e.g. moving a file to a folder; the
// refactoring engine's, not rebuilt): its name, its parameters (filled in by the caller) and the run.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services
{
  public interface IDragDropExecutor
  {
    string PresentableName { get; }

    /// <summary>The executor's parameters by name, a new set each time.</summary>
    IDictionary<string, object> Parameters { get; }

    void Execute(IProjectItem item, IProjectFolder target, IDictionary<string, object> parameters);
  }
}
