// Stand-in for the platform's collector of diagnostics of loading the project model.
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.Diagnostics
{
  public interface IDiagnosticCollector
  {
    /// <summary>The diagnostics stand while the lifetime lasts.</summary>
    void Collect(Lifetime lifetime, IReadOnlyCollection<IDiagnostic> diagnostics);
  }
}
