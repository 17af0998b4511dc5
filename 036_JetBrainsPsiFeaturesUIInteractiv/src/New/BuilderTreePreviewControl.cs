using System.Windows;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public partial class BuilderTreeDescriptor
  {
    public partial class BuilderTreePreviewControl
    {
      /// <summary>
      /// One cell for the code preview and for the build log of the project selected: the log shows while the descriptor
      /// shows a project's events, the code preview otherwise.
      /// </summary>
      public BuilderTreePreviewControl(BuilderTreeDescriptor descriptor)
      {
        var codePreview = descriptor.myPreviewCodePanel?.PreviewPanelContent.CreateView();
        var projectLog = descriptor.myProjectLogViewModel.CreateView();
        if (codePreview != null)
          Children.Add(codePreview);
        Children.Add(projectLog);
        descriptor.myShowProjectEventPanel.ForEachValue(descriptor.SolutionLifetime, (_, showLog) =>
        {
          if (codePreview != null)
            codePreview.Visibility = showLog ? Visibility.Collapsed : Visibility.Visible;
          projectLog.Visibility = showLog ? Visibility.Visible : Visibility.Collapsed;
        });
      }
    }
  }
}
