/*
 * Reports whether Visual Studio's own async completion popup is showing for a text control, and
 * falls back to the base class when no async session is found. The control id is mapped to a WPF
 * text view, the async completion session is taken from that view's controller, and a dismissed
 * session counts as inactive. For a live session, the session's presenter field is read through
 * reflection, and a non-null value counts as a visible popup. The field lookup is cached per
 * session type. If no presenter field exists, a live session is assumed active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Diagnostics;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense.MEF;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.Special;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense
{
  [ShellComponent]
  public class VsIntellisenseHostSinceVs16 : VsIntellisenseHostSinceVs10
  {
    private readonly MapTextControlIdsToTextViews myMapTextControlToViews;
    private readonly ILogger myLogger;
    /// <summary>
    /// Maps each session runtime type to its presenter field. A null value is stored too when the
    /// lookup found nothing or threw, so reflection and error logging happen only once per type.
    /// </summary>
    private readonly IDictionary<Type, FieldInfo> myPresenterFields = new Dictionary<Type, FieldInfo>();

    public VsIntellisenseHostSinceVs16([NotNull] Lazy<IVsTextManager> vsTextManager, [NotNull] MapTextControlIdsToTextViews mapTextControlToViews, ILogger logger)
      : base(vsTextManager, mapTextControlToViews)
    {
      myMapTextControlToViews = mapTextControlToViews;
      myLogger = logger;
    }

    public override bool IsHostCodeCompletionActive(RunningTextControlId textControlId)
    {
      // Any null along view, controller or session skips to the base check at the end.
      var wpfTextView = textControlId.TryGetVsTextView(myMapTextControlToViews);
      if (wpfTextView != null)
      {
        var controller = VsAsyncIntellisenseControllerSinceVs16.FromTextView(wpfTextView);
        var session = controller?.TryGetAsyncCompletionSession();
        if (session != null)
        {
          if (session.IsDismissed)
            return false;

          // Best effort to check if the completion session is active and shows GUI (e.g. hidden by the host for IMEs).
          var presenterField = TryGetPresenterField(session.GetType());
          if (presenterField != null)
          {
            // A null result means the session exists but currently has no presenter, so it reports
            // inactive even though it is not dismissed.
            var result = myLogger.CatchWarn(() => presenterField.GetValue(session));
            if (result != null)
              myLogger.Verbose("The completion session is active and has GUI. Presenter: {0}.", result.QuoteIfNeeded());
            else
              myLogger.Verbose("There is no completion presenter. The session has no GUI at the moment.");

            return result != null;
          }

          // We don't know how to ask the session/presenter about GUI but we know that
          // the session is active (not dismissed). Assume it's visible.
          myLogger.Verbose("{0} has no Presenter field. Assume the session active.", session);
          return true;
        }
      }

      // Reached when there is no text view, no async controller or no async session for this
      // control.
      return base.IsHostCodeCompletionActive(textControlId);
    }

    [CanBeNull]
    private FieldInfo TryGetPresenterField([NotNull] Type sessionType)
    {
      // Also returns a cached null, so a type whose field was not found is never searched again.
      if (myPresenterFields.TryGetValue(sessionType, out var presenterField))
        return presenterField;

      try
      {
        // A field type is "ICompletionPresenter" interface, not "CompletionPresenter" class!
        var presenterFields = sessionType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
          .Where(field => typeof(ICompletionPresenter).IsAssignableFrom(field.FieldType))
          .ToArray();

        // With no match, presenterField stays null and that null is cached below.
        if (presenterFields.Length == 0)
          myLogger.Error("{0} field is not found in {1}.", nameof(ICompletionPresenter), sessionType);

        else if (presenterFields.Length > 1)
          myLogger.Error("Multiple {0} fields found in {1}: {2}.", nameof(ICompletionPresenter), sessionType,
            presenterFields.Select(f => f.Name).QuoteSetIfNeeded());

        presenterField = presenterFields.FirstOrDefault();
      }
      catch (Exception ex)
      {
        // On failure presenterField keeps the null left by the failed TryGetValue, and that null
        // is cached.
        myLogger.Error(ex, "Failed to find {0} field in {1}.", nameof(ICompletionPresenter), sessionType);
      }

      myLogger.Trace("{0} field of {1}: {2}  {3}.", nameof(ICompletionPresenter), sessionType,
        (presenterField?.Name).QuoteIfNeeded(), presenterField?.FieldType);
      // Add cannot collide here, because TryGetValue above proved the key absent.
      myPresenterFields.Add(sessionType, presenterField);

      return presenterField;
    }
  }
}
