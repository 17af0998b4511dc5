/*
 * Adapts an AssemblyGroupNode for display as an IGroupNodeWrapper. Its text is the node's name,
 * and its icon is looked up for the node's assembly and resolved through the themed icon manager.
 * The text brush is built once from the colour given to the constructor. Dispose clears the node
 * and presentation-service references, so Text and Source must not be read after disposal.
 */
using JetBrains.Application.Icons;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class AssemblyGroupNodeWrapper : AAutomation, IGroupNodeWrapper, System.IDisposable
  {
    private AssemblyGroupNode myAssemblyGroupNode;
    private ProjectModelElementPresentationService myProjectModelElementPresentationService;
    private readonly IThemedIconManager myThemedIconManager;
    private readonly System.Windows.Media.Brush myTextColor;

    public AssemblyGroupNodeWrapper(AssemblyGroupNode assemblyGroupNode, ProjectModelElementPresentationService projectModelElementPresentationService, 
      IThemedIconManager themedIconManager, System.Windows.Media.Color textColor)
    {
      myAssemblyGroupNode = assemblyGroupNode;
      myProjectModelElementPresentationService = projectModelElementPresentationService;
      myThemedIconManager = themedIconManager;
      // The brush is created once here, so every read of TextColor returns this same instance.
      myTextColor = new System.Windows.Media.SolidColorBrush(textColor);
    }

    public string Text 
    { get { return myAssemblyGroupNode.Name; } }

    public System.Windows.Media.ImageSource Source
    {
      // The icon is looked up again on each read; nothing is cached.
      get 
      {
        var icon = myProjectModelElementPresentationService.GetIcon(myAssemblyGroupNode.Assembly);
        return myThemedIconManager.GetRawApi().GetIconImageSource(icon); 
      }
    }

    public System.Windows.Media.Brush TextColor 
    { get { return myTextColor; } }


    /// <summary>
    /// Only the two non-readonly references are cleared. The icon manager and the brush stay, so
    /// TextColor can still be read afterwards.
    /// </summary>
    public void Dispose()
    {
      myAssemblyGroupNode = null;
      myProjectModelElementPresentationService = null;
    }
  }
}
