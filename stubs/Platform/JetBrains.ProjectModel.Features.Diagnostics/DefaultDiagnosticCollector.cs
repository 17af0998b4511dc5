// Stand-in for the platform's base of collectors of diagnostics: each diagnostic goes through the decorators, then
// the collector's own work takes them.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.Diagnostics
{
  public abstract class DefaultDiagnosticCollector : IDiagnosticCollector
  {
    private readonly IImmutableEnumerable<IDiagnosticDecorator> myDecorators;

    protected DefaultDiagnosticCollector(IImmutableEnumerable<IDiagnosticDecorator> decorators)
    {
      myDecorators = decorators;
    }

    public void Collect(Lifetime lifetime, IReadOnlyCollection<IDiagnostic> diagnostics) =>
      PerformCollect(lifetime, diagnostics.Select(diagnostic => myDecorators.Aggregate(diagnostic, (current, decorator) => decorator.Decorate(current))).ToList());

    protected abstract void PerformCollect(Lifetime lifetime, IReadOnlyCollection<IDiagnostic> diagnostics);
  }
}
