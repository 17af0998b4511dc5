// Stand-in for the commercial code editor's news of a change to its document's text: the snapshots before and after
// it, and the change.
using System;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class EditorSnapshotChangedEventArgs : EventArgs
  {
    public EditorSnapshotChangedEventArgs(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot, ITextChange textChange)
    {
      OldSnapshot = oldSnapshot;
      NewSnapshot = newSnapshot;
      TextChange = textChange;
    }

    public ITextSnapshot OldSnapshot { get; }

    public ITextSnapshot NewSnapshot { get; }

    public ITextChange TextChange { get; }
  }
}
