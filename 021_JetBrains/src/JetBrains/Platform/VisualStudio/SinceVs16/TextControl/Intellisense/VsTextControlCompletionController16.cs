/*
 * Decides, for each triggered VS async completion session, whether to let it run, dismiss it, or
 * leave it alone, based on front-end state published through VsIntellisenseTextControlTransport.
 * The transport is taken from the text control's property bag, where it is null until set
 * elsewhere, so every trigger reads its current value. The controller puts itself into the envoy's
 * live property for the given lifetime so other code can reach it. An allowed non-interruptable
 * session raises a transport flag for as long as the session lives and fires HideMelbeTraLookup. A
 * session that is not allowed is dismissed only when MelbeTra completion is available or its
 * lookup is shown.
 */
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Common.Features.IntelliSense;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.TextControl.Transport;
using JetBrains.Util;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense
{
  // Handles the VS AsyncCompletion notifications and asks front-end if the completion session should be hidden.
  // If yest - dismiss a VS completion session.
  [VsTextControlComponent((Instantiation)10)]
  public class VsTextControlCompletionController16
  {
    [NotNull] private readonly VsTextControlIntellisenseCommandFilter myCommandFilter;
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly IProperty<VsIntellisenseTextControlTransport> myIntellisenseTransport;

    public VsTextControlCompletionController16(Lifetime lifetime,
      [NotNull] VsTextControlDevTenEnvoy envoy,
      [NotNull] TransportTextControl transport,
      [NotNull] VsTextControlIntellisenseCommandFilter commandFilter,
      [NotNull] ILogger logger)
    {
      myCommandFilter = commandFilter;
      myLogger = logger;

      // Creates the shared property with a null value if no other component has created it yet.
      myIntellisenseTransport = transport.PropertyBag
        .GetOrCreateProperty(VsIntellisenseTextControlTransport.PropertyBagId,
          (VsIntellisenseTextControlTransport)null);

      envoy.GetOrCreateLiveProperty<VsTextControlCompletionController16>().SetValue(lifetime, this);
    }

    public void OnAsyncCompletionTriggered(IAsyncCompletionSession session)
    {
      var textView = session.TextView;
      // A dismissed session or closed view needs no decision.
      if (session.IsDismissed || textView.IsClosed)
        return;

      var transport = myIntellisenseTransport.Value;
      // Without a transport there is no front-end state to consult, so the session is left
      // untouched.
      if (transport is null)
      {
        myLogger.Trace("Intellisense transport is not ready. TextView: {0}.", textView.GetReadableName());
        return;
      }

      myLogger.Trace("VS async completion session {0} triggeted for TextView {1}.",
        session.GetReadableName(),
        textView.GetReadableName());

      if (IsCompletionAllowed())
      {
        myLogger.Verbose("Allow VS async completion session. TextView: {0}.",
          textView.GetReadableName());

        if (session.IsNonInterruptable())
        {
          // Bracket runs the first action now and the second when the session lifetime ends, on
          // dismissal or when the text view lifetime ends, so the flag is reset on either path.
          session
            .GetSessionLifetime()
            .Bracket(
              () =>
              {
                myLogger.Trace("Non-interruptable VS async completion session started. TextView: {0}.", textView.GetReadableName());
                transport.IsNonInterruptableVsCompletionActive.Value = true;
              },
              () =>
              {
                myLogger.Trace("Non-interruptable VS async completion session finished. TextView: {0}.", textView.GetReadableName());
                transport.IsNonInterruptableVsCompletionActive.Value = false;
              });

          myLogger.Trace("Hidding MelbeTra lookup if it is shown.");
          transport.HideMelbeTraLookup.Fire();
        }
      }
      else if (DismissSession())
      {
        myLogger.Verbose("Dismiss VS async completion session. TextView: {0}.", textView.GetReadableName());
        session.Dismiss();
      }
      else
        myLogger.Trace("Don't touch VS async completion session. TextView: {0}.", textView.GetReadableName());


      // Evaluated only for sessions that were not allowed; either MelbeTra condition is enough to
      // dismiss.
      bool DismissSession()
      {
        // Always show MelbeTra completion list.
        if (transport.IsMelbeTraCompletionAvailable.Value)
        {
          myLogger.Trace("MelbeTra completiom is available. TextView: {0}.", textView.GetReadableName());
          return true;
        }

        if (transport.IsMelbeTraLookupShown.Value)
        {
          myLogger.Trace("MelbeTra lookup is active. TextView: {0}.", textView.GetReadableName());
          return true;
        }

        return false;
      }

      bool IsCompletionAllowed()
      {
        // Checks run in order: an already non-interruptable session, then a running VS completion
        // command, then VsVim word completion.
        if (session.IsNonInterruptable())
        {
          myLogger.Trace("VS async completion session marked as 'do not dismiss'. TextView: {0}.",
            textView.GetReadableName());
          return true;
        }

        if (myCommandFilter.IsVsCompletionCommandExecuted())
        {
          myLogger.Trace("VS completion command is executing now. TextView: {0}.", textView.GetReadableName());
          session.MarkAsNonInterruptable();
          return true;
        }

        if (VsIntellisenseUtil.IsVimWordCompletionActive(session.TextView))
        {
          myLogger.Trace("VsVim WordCompletion is active. TextView: {0}.", textView.GetReadableName());
          return true;
        }

        return false;
      }
    }
  }
}
