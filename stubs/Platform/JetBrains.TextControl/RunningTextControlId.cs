// Stand-in for the platform's id of a running text control, the same in both processes.
using System;

namespace JetBrains.TextControl
{
  /// <summary>An id that the running text controls are told apart by; equal ids name one text control.</summary>
  public readonly struct RunningTextControlId : IEquatable<RunningTextControlId>
  {
    public RunningTextControlId(int id)
    {
      Id = id;
    }

    public int Id { get; }

    /// <summary>An id of a text control of the running document.</summary>
    public RunningTextControlId(int id, JetBrains.DocumentModel.RunningDocumentId documentId)
    {
      Id = id;
      DocumentId = documentId;
    }

    /// <summary>The running document that the text control shows.</summary>
    public JetBrains.DocumentModel.RunningDocumentId DocumentId { get; }

    public bool Equals(RunningTextControlId other) => Id == other.Id;

    public override bool Equals(object obj) => obj is RunningTextControlId other && Equals(other);

    public override int GetHashCode() => Id;

    public override string ToString() => "TextControl#" + Id;
  }
}
