/*
 * Installs a final typing handler on each text control as it is added, so typed characters pass
 * through the alter machinery. The handler first asks AlterOutcomeActionEmulation to apply a
 * pending outcome from BackendAlter. Only when that returns false does it edit the document
 * itself: it replaces the selection and inserts the character at the caret.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Util;
using JetBrains.TextControl;
using JetBrains.TextControl.BaseImpl.UselessTextControl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class FinalTypingHandlerAlter
  {
    private static readonly ILogger ourLog = Logger.GetLogger<FinalTypingHandlerAlter>();
    private readonly BackendAlter myBackendAlter;

    public FinalTypingHandlerAlter(Lifetime lifetime, ITextControlManager textControlManager, BackendAlter backendAlter)
    {
      myBackendAlter = backendAlter;
      // Each control added while the component lifetime lives gets its own handler instance,
      // stored as user data under TextControlFinalTypingHandlerUserDataKey on that control.
      textControlManager.TextControls.AddRemove.Advise_Add(lifetime, args =>
      {
        args.Value.PutData(TextControlFinalTypingHandler.TextControlFinalTypingHandlerUserDataKey,
          new TextControlFinalTypingHandler(ExplicitTypingHandler));
      });
    }

    /// <summary>
    /// Shared by all instances and raised once per handler call, whether or not the call falls back
    /// to emulation.
    /// </summary>
    public static int ExplicitTypingHandlerCounter;

    private void ExplicitTypingHandler(ITypingContext context)
    {
      ExplicitTypingHandlerCounter++;

      if (!AlterOutcomeActionEmulation.TryApplyOutcome(myBackendAlter, ourLog))
      {
        EmulateTyping(context);
      }
    }
    
    private static void EmulateTyping(ITypingContext context)
    {
      var textControl = context.TextControl;
      // The selection is deleted first so the character replaces it. Virtual space up to the caret
      // is filled so the caret offset read next is a real document position.
      textControl.Selection.Delete();
      textControl.Transport.FillVirtualSpaceUntilCaret(textControl.Document);

      var offset = textControl.Caret.DocumentOffset();
      textControl.Document.InsertText(offset, context.Char.ToString());
    }
  }
}
