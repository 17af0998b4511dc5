/*
 * Opens the source location of one recorded build event in the editor. Navigate loads the event,
 * resolves its project and hands the navigation to the reentrancy guard, so the navigation can
 * happen after Navigate has already returned.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Diagnostics;
using JetBrains.IDE;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  [SolutionComponent(Instantiation.ContainerSyncPrimaryThread)]
  public class BuildEventNavigationProvider : ISolutionBuilderEventNavigationProvider
  {
    private readonly IMainWindowPopupWindowContext myMainWindowPopupWindowContext;
    private readonly IThreading myThreading;

    public BuildEventNavigationProvider([NotNull] IMainWindowPopupWindowContext mainWindowPopupWindowContext,
      [NotNull] IThreading threading)
    {
      myMainWindowPopupWindowContext = mainWindowPopupWindowContext.NotNull("mainWindowPopupWindowContext");
      myThreading = threading.NotNull("threading");
    }

    /// <summary>
    /// Returns false only when the event's project id no longer resolves. Otherwise it returns true
    /// before the queued navigation has run, so true does not mean the editor opened.
    /// </summary>
    public bool Navigate(SolutionBuilderRequest request, BuildEventReference buildEventReference)
    {
      // The event is loaded here, outside the queued action, so the action works on a loaded event
      // and not on the session loader.
      var builderEvent = request.SessionLoader.LoadEvent(buildEventReference.Offset);
      var project = request.IdToProject(buildEventReference.ProjectId);
      if (project == null) return false;

      // The queued action takes a read lock because it builds an occurrence from project and
      // document state.
      myThreading.ReentrancyGuard.ExecuteOrQueue("navigate to bug", () =>
      {
        using (ReadLockCookie.Create())
        {
          var solBuildEvent = builderEvent.Line == null
            ? new SolBuildEvent(SolBuildEventKind.Information, BuildEventMessageHolderStub.Instance, string.Empty)
            : (SolBuildEvent)new SolBuildEventWithLocation(SolBuildEventKind.Information,
              BuildEventMessageHolderStub.Instance, string.Empty, DateTime.Now, string.Empty, builderEvent.FilePath,
              builderEvent.Code, builderEvent.TargetFramework, builderEvent.Line.Value, builderEvent.Column ?? 0,
              builderEvent.EndLine ?? 0, builderEvent.EndColumn ?? 0, builderEvent.Subcategory);
          
          // Local cache works better than the default UI thread dependent cache.
          // It can cause transactions when navigation request arrives from background thread.
          var cache = new BuildEventOccurrence.DocumentForFileCache();
          var occurrence = new BuildEventOccurrence(solBuildEvent, project, cache, 0);
          // The navigation passes the main-window popup context and asks to focus the source in
          // the preview tab.
          occurrence.Navigate(project.GetSolution(), myMainWindowPopupWindowContext.Source, true, TabOptions.FocusSource | TabOptions.UsePreviewTab);
        }
      }, TaskPriority.Normal);

      return true;
    }
  }
}
