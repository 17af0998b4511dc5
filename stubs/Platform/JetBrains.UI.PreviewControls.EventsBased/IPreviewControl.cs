// Stand-in for the platform's control of a tree browser's preview: the view model it shows.
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.UI.PreviewControls.EventsBased
{
  public interface IPreviewControl
  {
    IAutomation PreviewPanelContent { get; }
  }
}
