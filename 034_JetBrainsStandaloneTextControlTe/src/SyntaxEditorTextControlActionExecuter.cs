using System;
using JetBrains.Annotations;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// Runs the actions of a text control over the editor: one at a time (an action started from another one is not run) while
  /// the text control lives; kept in the text control's data. Written from its caller (the text control).
  /// </summary>
  internal sealed class SyntaxEditorTextControlActionExecuter
  {
    private static readonly Key<SyntaxEditorTextControlActionExecuter> ourKey = new Key<SyntaxEditorTextControlActionExecuter>("SyntaxEditorTextControlActionExecuter");

    private readonly SyntaxEditorTextControl myTextControl;
    private readonly JetBrains.Threading.ReentrancyGuard myGuard = new JetBrains.Threading.ReentrancyGuard();

    private SyntaxEditorTextControlActionExecuter(SyntaxEditorTextControl textControl)
    {
      myTextControl = textControl;
    }

    public static void SetActionExecuter(SyntaxEditorTextControl textControl) =>
      textControl.PutData(ourKey, new SyntaxEditorTextControlActionExecuter(textControl));

    [CanBeNull]
    public static SyntaxEditorTextControlActionExecuter GetActionExecuter(ITextControl textControl) => (textControl as UserDataHolder)?.GetData(ourKey);

    /// <summary>Runs the action unless the text control is closed or the guard is busy; whether it ran.</summary>
    public bool Execute(string name, Action action) => myTextControl.Lifetime.IsAlive && myGuard.TryExecute(name, action);
  }
}
