// Stand-in for the platform's making a document writable for an edit (e.g. checking its file out of version control):
// the stand-ins' documents are always writable, so the cookie of the edit holds nothing.
using System;

namespace JetBrains.DocumentModel
{
  public static class DocumentWritableEx
  {
    public static IDisposable EnsureWritable(this IDocument document) => JetBrains.DataFlow.Disposable.CreateAction(() => { });
  }
}
