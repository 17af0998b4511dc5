// Stand-in for the platform's news of a change to a text control's rows: the document's change it comes from.
using JetBrains.DocumentModel;

namespace JetBrains.TextControl.WinFormsImpl
{
  public class RowModelChangeInfo
  {
    public RowModelChangeInfo(DocumentChange change)
    {
      Change = change;
    }

    public DocumentChange Change { get; }
  }
}
