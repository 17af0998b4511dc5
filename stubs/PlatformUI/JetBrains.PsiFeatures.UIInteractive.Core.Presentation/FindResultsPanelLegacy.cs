// Stand-in for the product's panel of search results of the older, WinForms UI: the tree of an occurrence browser's
// descriptor (the host draws the tree; the panel holds what it shows).
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Presentation
{
  public class FindResultsPanelLegacy : UserControl
  {
    public FindResultsPanelLegacy(Lifetime lifetime, OccurrenceBrowserDescriptor descriptor, IUIApplication environment)
    {
      Descriptor = descriptor;
      lifetime.OnTermination(Dispose);
    }

    public OccurrenceBrowserDescriptor Descriptor { get; }
  }
}
