/*
 * Creates and attaches a text buffer for a document from text, and releases the document again
 * when the lifetime terminates.
 */
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using System.Threading.Tasks;
using JetBrains.Annotations;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  public static class IVsDocumentWhidbeyBackToFrontEx
  {
    public static Task CreateAndAttachTextBufferForTheDocumentFromTextAsync(this IVsDocumentWhidbeyBackToFront vsDocumentWhidbeyBackToFront, Lifetime lifetime, RunningDocumentId documentId, string moniker, string text)
    {
      lifetime.Bracket(() => vsDocumentWhidbeyBackToFront.CreateAndAttachTextBufferForTheDocumentFromTextAsync(documentId, moniker, text), () => vsDocumentWhidbeyBackToFront.ReleaseDocumentFromTextAsync(documentId));
      // The task returned here is already complete, so it does not wait for the buffer creation
      // started above.
      return Task.CompletedTask;
    }
  }
}
