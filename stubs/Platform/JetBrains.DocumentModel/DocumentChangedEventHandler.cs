// Stand-in for the platform's handler of a document's change: told the document and the change.
using JetBrains.DataFlow;

namespace JetBrains.DocumentModel
{
  public delegate void DocumentChangedEventHandler(object sender, EventArgs<DocumentChange> args);
}
