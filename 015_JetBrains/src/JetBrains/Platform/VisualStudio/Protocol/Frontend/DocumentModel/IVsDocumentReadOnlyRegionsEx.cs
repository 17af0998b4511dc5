/*
 * Ties a read-only region to a lifetime. The range is made read-only through Lifetime.Bracket, and
 * the same document id and range are made writable again when the lifetime terminates.
 */
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Util;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  public static class IVsDocumentReadOnlyRegionsEx
  {
    public static void MakeReadonly(this IVsDocumentReadOnlyRegions vsDocumentReadOnlyRegions, Lifetime lifetime, RunningDocumentId documentId, TextRange range)
    {
      lifetime.Bracket(() => vsDocumentReadOnlyRegions.MakeReadonly(documentId, range), () => vsDocumentReadOnlyRegions.MakeWritable(documentId, range));
    }
  }
}
