/*
 * Logs each project-load diagnostic and forwards the errors and warnings to a consumer that a
 * caller installs for a lifetime; MyLoadDiagnosticConsumer is such a consumer, turning forwarded
 * diagnostics into text grouped by title.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Annotations;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.Diagnostic;
using JetBrains.Util;
using System.Text;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  [ProjectsHostComponent]
  public class BackendProjectModelLoadDiagnosticConsumer : LoadDiagnosticConsumerBase
  {
    private readonly ILogger myLogger;

    /// <summary>
    /// Null until ConsumeErrors installs one; while it is null, Consume still logs but publishes
    /// nothing.
    /// </summary>
    [CanBeNull]
    private ILoadDiagnosticConsumer myConsumer;

    public BackendProjectModelLoadDiagnosticConsumer(ILogger logger)
    {
      myLogger = logger;
    }

    public override void Consume(IEnumerable<ILoadDiagnostic> diagnostics)
    {
      var diagnosticsToPublish = new List<ILoadDiagnostic>();
      foreach (var diagnostic in diagnostics)
      {
        // Errors and warnings are logged at WARN and published; every other kind is only logged at
        // INFO.
        if (diagnostic.Kind == LoadDiagnosticKind.ERROR ||
            diagnostic.Kind == LoadDiagnosticKind.WARNING)
        {
          myLogger.LogMessage(LoggingLevel.WARN, "{0}: {1}", diagnostic.Title, diagnostic.PresentableText);
          diagnosticsToPublish.Add(diagnostic);
        }
        else
        {
          myLogger.LogMessage(LoggingLevel.INFO, "{0}: {1}", diagnostic.Title, diagnostic.PresentableText);
        }
      }

      // Called even when nothing qualified, so an installed consumer receives an empty batch.
      myConsumer?.Consume(diagnosticsToPublish);
    }

    public void ConsumeErrors(Lifetime lifetime, [NotNull] ILoadDiagnosticConsumer consumer)
    {
      // When the lifetime ends, whichever consumer was installed before this call is put back,
      // which may be null.
      var old = myConsumer;
      lifetime.Bracket(() => myConsumer = consumer, () => myConsumer = old);
    }
  }

  public class MyLoadDiagnosticConsumer : ILoadDiagnosticConsumer
  {
    /// <summary>
    /// Accumulates across every Consume call on this instance; nothing here clears it.
    /// </summary>
    public readonly StringBuilder Errors = new StringBuilder();

    public void Consume(IEnumerable<ILoadDiagnostic> diagnostics)
    {
      // Texts are grouped under their title line. Each text goes on its own line after a tab.
      foreach (var grouping in diagnostics.GroupBy(x => x.Title))
      {
        Errors.AppendLine(grouping.Key + ":");
        foreach (var x in grouping)
        {
          Errors.AppendFormat("\t{0}", x.PresentableText).AppendLine();
        }
      }
    }
  }
}
