/*
 * Shell component describing a per-document diagnostics feed. Requests maps each running document
 * id to a Request, whose property holds the latest DiagnosticsSnapshot. A snapshot is an immutable
 * list of diagnostics tagged with its document and a modification stamp. BwdIsSupported is a flag
 * that starts as false.
 */
using System;
using System.Collections.Immutable;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Changes;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;

// MelbeTra disable once CheckNamespace
namespace JetBrains.Platform.VisualStudio.Protocol.Common.Ide
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadUnsafe)]
  public class RoslynDiagnosticsFeedTransport
  {
    public readonly UProperty<bool> BwdIsSupported = new UProperty<bool>("BwdIsSupported", false);

    /// <summary>
    /// Entries are kept per document; adding or removing one raises the dictionary's events, so
    /// listeners see documents appear and go away.
    /// </summary>
    public readonly IDictionaryEvents<RunningDocumentId, Request> Requests = new DictionaryEvents<RunningDocumentId, Request>("Requests");

    /// <summary>
    /// A readonly struct, so each diagnostic is copied by value and its fields cannot change after
    /// construction; ToString shows only the Id.
    /// </summary>
    public readonly struct DiagnosticData
    {
      public DiagnosticData(
        [NotNull] string id,
        [NotNull] string category,
        [CanBeNull] string message,
        ESeverity severity,
        TextRange range,
        bool isDeadCode)
      {
        Id = id;
        Category = category;
        Message = message;
        Severity = severity;
        Range = range;
        IsDeadCode = isDeadCode;
      }

      [NotNull] public readonly string Category;
      [NotNull] public readonly string Id;
      [CanBeNull] public readonly string Message;
      public readonly TextRange Range;
      public readonly ESeverity Severity;
      public readonly bool IsDeadCode;

      public override string ToString()
      {
        return Id;
      }

      /// <summary>
      /// Declared in rising order, so as integers Hidden is 0 and Error is 3, and numeric
      /// comparisons follow this order.
      /// </summary>
      public enum ESeverity { Hidden, Info, Warning, Error }
    }

    public class DiagnosticsSnapshot
    {
      public readonly ImmutableArray<DiagnosticData> DiagnosticData;
      public readonly RunningDocumentId Document;
      public readonly ModificationStamp ModificationStamp;

      public DiagnosticsSnapshot(ImmutableArray<DiagnosticData> diagnosticData, ModificationStamp stamp,
        RunningDocumentId document)
      {
        // A default ImmutableArray has no backing array and is rejected here; an empty array is
        // accepted and stands for a snapshot with no diagnostics.
        if (diagnosticData.IsDefault)
          throw new ArgumentNullException(nameof(diagnosticData));

        DiagnosticData = diagnosticData;
        ModificationStamp = stamp;
        Document = document;
      }
    }

    public class Request
    {
      public readonly IProperty<DiagnosticsSnapshot> BwdCurrentSnapshot =
        new Property<DiagnosticsSnapshot>("CurrentSnapshot");
    }
  }
}
