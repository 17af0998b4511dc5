// Stand-in for the platform's id of a running document, the same in both processes.
using System;

namespace JetBrains.DocumentModel
{
  /// <summary>An id that the running documents are told apart by; equal ids name one document.</summary>
  public readonly struct RunningDocumentId : IEquatable<RunningDocumentId>
  {
    public static readonly RunningDocumentId Invalid = new RunningDocumentId(0);

    public RunningDocumentId(int id)
    {
      Id = id;
    }

    public int Id { get; }

    /// <summary>Whether the id names no document.</summary>
    public bool IsInvalid() => Id == Invalid.Id;

    public bool Equals(RunningDocumentId other) => Id == other.Id;

    public override bool Equals(object obj) => obj is RunningDocumentId other && Equals(other);

    public override int GetHashCode() => Id;

    public override string ToString() => "Document#" + Id;
  }
}
