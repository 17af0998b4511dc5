// Stand-in for the coverage workspace's checksum of a source document: the algorithm's id and the hash, as debug symbols
// give them, to tell whether coverage data was taken from the document's text.
using System;

namespace JetBrains.dotCover.Workspace.Contract.DocumentsMarkup
{
  public sealed class DocumentChecksum
  {
    public DocumentChecksum(Guid algorithmId, byte[] checksum)
    {
      AlgorithmId = algorithmId;
      Checksum = checksum;
    }

    public Guid AlgorithmId { get; }

    public byte[] Checksum { get; }

    public override string ToString() => AlgorithmId + ":" + BitConverter.ToString(Checksum).Replace("-", "");
  }
}
