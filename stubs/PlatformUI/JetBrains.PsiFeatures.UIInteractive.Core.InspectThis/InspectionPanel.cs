// Stand-in for the features' panel of inspection results in the inspection window: the browser descriptor it shows.
using System.Windows.Controls;
using JetBrains.IDE.TreeBrowser;

namespace JetBrains.PsiFeatures.UIInteractive.Core.InspectThis
{
  public class InspectionPanel : UserControl
  {
    public InspectionPanel(TreeModelBrowserDescriptorBase descriptor)
    {
      Descriptor = descriptor;
    }

    public TreeModelBrowserDescriptorBase Descriptor { get; }
  }
}
