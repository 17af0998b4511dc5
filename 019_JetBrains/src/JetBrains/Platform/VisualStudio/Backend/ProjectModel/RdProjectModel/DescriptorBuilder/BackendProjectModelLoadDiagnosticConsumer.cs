/*
 * Filters project-load diagnostics and reports them to a log, to an observable list and, while one
 * is installed, to a second collector. PerformCollect drops Unreal Blueprint and unsupported .NET
 * SDK diagnostics. It skips load diagnostics of projects listed as unloaded, logs each remaining
 * one, and passes only warnings and errors on. ConsumeErrors installs the second collector and the
 * unloaded-project set for a lifetime, so they affect only diagnostics collected while that
 * lifetime is alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.Diagnostics;
using JetBrains.ProjectModel.ProjectsHost.Diagnostic;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  [SolutionInstanceComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class BackendProjectModelLoadDiagnosticConsumer : DefaultDiagnosticCollector
  {
    [NotNull]
    private readonly ILogger myLogger;

    /// <summary>
    /// Null outside any ConsumeErrors lifetime; warnings and errors then reach only Diagnostics.
    /// </summary>
    [CanBeNull]
    private IDiagnosticCollector myConsumer;

    /// <summary>
    /// Null means no project-load diagnostic is skipped, because the Contains result below is
    /// compared with true.
    /// </summary>
    [CanBeNull]
    private JetHashSet<Guid> myUnloadedProjectGuids;

    public BackendProjectModelLoadDiagnosticConsumer([NotNull] ILogger logger,
      [NotNull] IImmutableEnumerable<IDiagnosticDecorator> decorators) : base(decorators)
    {
      myLogger = logger;
      Diagnostics = new ListEvents<IDiagnostic>("Diagnostics");
    }

    public ICollectionEvents<IDiagnostic> Diagnostics { get; }

    protected override void PerformCollect(Lifetime lifetime, IReadOnlyCollection<IDiagnostic> diagnostics)
    {
      // The Any test avoids building a new list in the common case where nothing needs removing.
      if (diagnostics.Any(d => d is IUnrealBlueprintDiagnostic || d is SolutionToolsetDiagnostic.UnsupportedDotNetSdkDiagnostic))
        diagnostics = diagnostics.Where(d => !(d is IUnrealBlueprintDiagnostic || d is SolutionToolsetDiagnostic.UnsupportedDotNetSdkDiagnostic))
          .ToList();
      // Returns before anything is logged or forwarded, so listeners never get an empty batch.
      if (diagnostics.IsEmpty())
        return;

      var filteredDiagnostics = new List<IDiagnostic>();
      foreach (var diagnostic in diagnostics)
      {
        if (diagnostic is ProjectLoadDiagnostic projectLoadDiagnostic &&
            myUnloadedProjectGuids?.Contains(projectLoadDiagnostic.ProjectMark.Guid) == true)
          continue;

        if (diagnostic.AttentionKind == DiagnosticAttentionKind.Warning ||
            diagnostic.AttentionKind == DiagnosticAttentionKind.Error)
        {
          myLogger.LogMessage(LoggingLevel.WARN, "{0}: {1}", diagnostic.Title, diagnostic.PresentableText);
          filteredDiagnostics.Add(diagnostic);
        }
        else
          myLogger.LogMessage(LoggingLevel.INFO, "{0}: {1}", diagnostic.Title, diagnostic.PresentableText);
      }

      myConsumer?.Collect(lifetime, filteredDiagnostics);
      Diagnostics.AddRange(lifetime, filteredDiagnostics);
    }

    public void ConsumeErrors(Lifetime lifetime, [NotNull] IDiagnosticCollector collector,
      [NotNull] JetHashSet<Guid> unloadedProjectsGuids)
    {
      var oldConsumer = myConsumer;
      // On termination the previous value is restored, not null, so nested calls unwind back to
      // the outer collector and set.
      lifetime.Bracket(() => myConsumer = collector, () => myConsumer = oldConsumer);

      var oldUnloadedProjectGuids = myUnloadedProjectGuids;
      lifetime.Bracket(() => myUnloadedProjectGuids = unloadedProjectsGuids,
        () => myUnloadedProjectGuids = oldUnloadedProjectGuids);
    }
  }
}
