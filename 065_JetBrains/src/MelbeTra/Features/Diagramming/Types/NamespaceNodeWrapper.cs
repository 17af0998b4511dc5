/*
 * Adapts a NamespaceGroupNode as an IGroupNodeWrapper, showing the node's name, the fixed
 * namespace symbol icon, and a brush built once from the colour given to the constructor.
 */
using JetBrains.Application.Icons;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Psi.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class NamespaceNodeWrapper : AAutomation, IGroupNodeWrapper, System.IDisposable
  {
    private NamespaceGroupNode myNsNode;
    private readonly IThemedIconManager myThemedIconManager;
    private readonly System.Windows.Media.Brush myColor;

    public NamespaceNodeWrapper(NamespaceGroupNode nsNode, IThemedIconManager themedIconManager, System.Windows.Media.Color color)
    {
      myNsNode = nsNode;
      myThemedIconManager = themedIconManager;
      myColor = new System.Windows.Media.SolidColorBrush(color);
    }

    public string Text 
    { get { return myNsNode.Name; } }

    public System.Windows.Media.ImageSource Source
    {
      // The icon does not depend on the node, so Source still works after Dispose, unlike Text.
      get
      {
        var icon = PsiSymbolsThemedIcons.Namespace.Id;
        return myThemedIconManager.GetRawApi().GetIconImageSource(icon);
      }
    }

    public System.Windows.Media.Brush TextColor 
    { get { return myColor; } }


    /// <summary>
    /// Clears only the node reference; the icon manager and brush are readonly and remain.
    /// </summary>
    public void Dispose()
    {
      myNsNode = null;
    }
  }
}
