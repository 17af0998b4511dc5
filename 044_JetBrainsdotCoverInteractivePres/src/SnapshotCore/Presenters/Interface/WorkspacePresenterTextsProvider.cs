/*
 * Defines the data-context keys under which a workspace view publishes its health tracker, id,
 * presenter, save presenter and presentation container. It also declares an attribute that marks
 * classes as workspace presentation components, plus the default texts provider.
 * SaveSnapshotAction reads the save presenter and health tracker keys to decide whether it is
 * enabled or shown.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public static class WorkspaceDataConstants
  {
    public static readonly DataConstant<IWorkspaceHealthTracker> WorkspaceHealthTracker = new DataConstant<IWorkspaceHealthTracker>("WorkspaceHealthTracker");

    public static readonly DataConstant<WorkspaceId> ActiveWorkspaceId = new DataConstant<WorkspaceId>("ActiveWorkspaceId");

    public static readonly DataConstant<IWorkspacePresenter> WorkspacePresenter = new DataConstant<IWorkspacePresenter>("WorkspacePresenter");

    public static readonly DataConstant<ISaveFeaturePresenter> SaveFeaturePresenter = new DataConstant<ISaveFeaturePresenter>("SaveFeaturePresenter");

    public static readonly DataConstant<ILightContainer> SnapshotPresentationContainer = new DataConstant<ILightContainer>("SnapshotPresentationContainer");
  }

  [MeansImplicitUse, AttributeUsage(AttributeTargets.Class)]
  public class WorkspacePresentationComponentAttribute : ComponentAttribute
  {
  }

  [WorkspacePresentationComponent]
  public class DefaultWorkspacePresenterTextsProvider : IWorkspacePresenterTextsProvider
  {
    /// <summary>
    /// Returns the same suggestion every time; the method is virtual so a derived provider can
    /// supply other text.
    /// </summary>
    public virtual string GetCommunicationIssueSuggestionText()
    {
      return "Try to reopen snapshot";
    }
  }
}
