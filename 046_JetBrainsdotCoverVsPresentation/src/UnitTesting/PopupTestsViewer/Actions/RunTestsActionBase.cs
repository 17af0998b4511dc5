/*
 * Shared run logic for popup viewer actions. Subclasses choose the elements, the host provider and
 * the text, and may add an availability check or a step before running. Update hides the action
 * when unavailable and enables it only if the provider is available and every session involved is
 * idle. Execute repeats these checks, then runs each session's elements in that session with the
 * provider and opens the session.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  public abstract class RunTestsActionBase : IExecutableAction
  {
    protected abstract IEnumerable<Pair<IUnitTestSession, UnitTestElements>> GetElementsToRun(IDataContext context);

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      if (!IsAvailable(context))
      {
        // Only this case hides the action; the other false returns below leave it visible but
        // disabled.
        presentation.Visible = false;
        return false;
      }

      var hostProviderDescriptor = GetHostProviderDescriptor();
      if (!string.IsNullOrEmpty(PresentationText))
      {
        // The text is set before the provider check, so a disabled action still shows the
        // formatted label; a null or empty text keeps the attribute's label.
        presentation.Text = hostProviderDescriptor.Format.FormatEx(PresentationText);
      }
      if (hostProviderDescriptor.Provider.GetAvailability() != HostProviderAvailability.Available)
      {
        return false;
      }

      var elementsToRun = GetElementsToRun(context);
      if (elementsToRun == null)
      {
        return false;
      }

      var elementsList = elementsToRun.AsList();
      // For example, two pairs whose sessions are idle and busy give false, and an empty or null
      // list gives false too.
      if (!elementsList.IsEmpty())
        return elementsList.All(x => x.First.IsIdle.Value);

      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Update's checks are repeated here, as the context at execution need not match the one seen
      // in Update.
      if (!IsAvailable(context))
      {
        return;
      }

      var elementsToRun = GetElementsToRun(context);
      if (elementsToRun == null)
      {
        return;
      }
      
      var elements = elementsToRun.AsList();

      // An empty list passes this check.
      if (elements.Any(x => !x.First.IsIdle.Value))
      {
        return;
      }

      // Runs before the provider check below, so the step can take effect even when the provider
      // turns out unavailable.
      if (!DoBeforeRun(context))
      {
        return;
      }

      var hostProviderDescriptor = GetHostProviderDescriptor();
      if (hostProviderDescriptor.Provider.GetAvailability() != HostProviderAvailability.Available)
        return;

      var popupWindowContext = context.GetData(PopupTestsViewerDataConstants.POPUP_WINDOW_CONTEXT);
      popupWindowContext?.FireAnyOtherAction();

      var unitTestingFacadeEx = context.GetComponent<IUnitTestingFacade>();
      foreach (var pair in elements)
      {
        // Each session is run separately with its own elements, then opened.
        unitTestingFacadeEx.Run(pair.Second).Using(hostProviderDescriptor.Provider).In.Session(pair.First);
        unitTestingFacadeEx.SessionManager.OpenSession(pair.First, true, null);
      }
    }

    /// <summary>
    /// Override to hide the action; the default shows it always.
    /// </summary>
    protected virtual bool IsAvailable(IDataContext context)
    {
      return true;
    }

    /// <summary>
    /// Override to add a step before running; returning false cancels the run.
    /// </summary>
    protected virtual bool DoBeforeRun(IDataContext context)
    {
      return true;
    }

    protected abstract IHostProviderDescriptor GetHostProviderDescriptor();
    /// <summary>
    /// Null leaves the text from the action attribute untouched.
    /// </summary>
    protected virtual string PresentationText { get { return null; } }
  }
}
