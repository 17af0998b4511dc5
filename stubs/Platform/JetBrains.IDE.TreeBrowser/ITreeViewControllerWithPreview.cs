// Stand-in for the platform's tree browser's descriptor that has a preview of the selected node: where it is, the
// control made for it (null for none), and the control shown again for a node.
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.UI.PreviewControls.EventsBased;

namespace JetBrains.IDE.TreeBrowser
{
  public interface ITreeViewControllerWithPreview
  {
    PreviewSupport PreviewSupport { get; }

    IPreviewControl PreviewCreateControl(Lifetime lifetime);

    void PreviewUpdate(IPreviewControl previewControl, TreeModelNode modelNode);
  }
}
