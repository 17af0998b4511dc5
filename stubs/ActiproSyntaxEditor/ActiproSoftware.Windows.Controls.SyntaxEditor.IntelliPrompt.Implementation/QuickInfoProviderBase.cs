// Stand-in for the commercial code editor's base of a provider of quick info, which a language holds: the context of a
// point of a view (of an offset), and the session it opens for it, as the editor asks when the mouse rests.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
  public abstract class QuickInfoProviderBase
  {
    protected QuickInfoProviderBase(string key)
    {
      Key = key;
    }

    public string Key { get; }

    protected virtual IEnumerable<Type> ContextTypes => new Type[0];

    public virtual object GetContext(IHitTestResult hitTestResult) => null;

    public virtual object GetContext(IEditorView view, int offset) => null;

    protected abstract bool RequestSession(IEditorView view, object context);

    /// <summary>The editor asks for quick info where the mouse rests.</summary>
    public bool RequestSession(IHitTestResult hitTestResult)
    {
      var context = GetContext(hitTestResult);
      return context != null && RequestSession(hitTestResult.View, context);
    }
  }
}
