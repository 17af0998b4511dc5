// Stand-in for the commercial code editor's news of a view opened or closed.
using System;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class TextViewEventArgs : EventArgs
  {
    public TextViewEventArgs(ITextView view)
    {
      View = view;
    }

    public ITextView View { get; }
  }
}
