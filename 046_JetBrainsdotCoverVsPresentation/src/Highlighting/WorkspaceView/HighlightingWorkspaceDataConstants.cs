/*
 * Declares the data key under which the highlighting presenter is published and looked up in an
 * action's data context.
 */
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView
{
  internal static class HighlightingWorkspaceDataConstants
  {
    public static readonly DataConstant<IHighlightingFeaturePresenter> FeaturePresenter = new DataConstant<IHighlightingFeaturePresenter>("HighlightingFeaturePresenter");
  }
}
