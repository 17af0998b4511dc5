// Stand-in for the product's owner of the trace point editor: it shows the editor with a text and hands the text
// committed (null when cancelled) to the commit.
using System;

namespace JetBrains.MelbeTra.Features.Navigation.Debugger
{
  public abstract class TracePointEditorDialogOwner
  {
    public abstract void Show(string initialValue, Action<string> commit);
  }
}
