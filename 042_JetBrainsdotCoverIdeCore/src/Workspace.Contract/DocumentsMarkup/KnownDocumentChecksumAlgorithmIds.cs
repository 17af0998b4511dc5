using System;

namespace JetBrains.dotCover.Workspace.Contract.DocumentsMarkup
{
  /// <summary>
  /// Ids of the algorithms of a document's checksum, the ones that debug symbols give with each
  /// source document.
  /// </summary>
  public static class KnownDocumentChecksumAlgorithmIds
  {
    public static readonly Guid MD5 = new Guid("406ea660-64cf-4c82-b6f0-42d48172a799");
    public static readonly Guid SHA1 = new Guid("ff1816ec-aa5e-4d10-87f7-6f4963833460");
    public static readonly Guid SHA256 = new Guid("8829d00f-11b8-4213-878b-770e8597ac16");
  }
}
