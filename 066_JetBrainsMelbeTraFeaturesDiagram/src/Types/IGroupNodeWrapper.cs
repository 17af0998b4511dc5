/*
 * Adapts two kinds of diagram group nodes to IGroupNodeWrapper for display: assembly groups and
 * namespace groups. Each wrapper supplies the node's name as text, an icon image and a text brush.
 * The brush is built once from the colour given to the constructor. Dispose drops the node
 * references, so Text and Source must only be read before Dispose.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.model2.Structure;
using JetBrains.MelbeTra.Features.Diagramming.Core.Navigation;
using JetBrains.MelbeTra.Psi.Resources;
using JetBrains.UI.Icons;
using JetBrains.UI.Wpf;
using JetBrains.UI.Wpf.Controls;
using JetBrains.UI.Wpf.Controls.Tree;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using System.Windows.Media;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class AssemblyGroupNodeWrapper : AAutomation, IGroupNodeWrapper, IDisposable
  {
    private AssemblyGroupNode myAssemblyGroupNode;
    private ProjectModelElementPresentationService myProjectModelElementPresentationService;
    private readonly IThemedIconManager myThemedIconManager;
    private readonly Brush myTextColor;
    public AssemblyGroupNodeWrapper(AssemblyGroupNode assemblyGroupNode, ProjectModelElementPresentationService projectModelElementPresentationService, IThemedIconManager themedIconManager, System.Windows.Media.Color textColor)
    {
      myAssemblyGroupNode = assemblyGroupNode;
      myProjectModelElementPresentationService = projectModelElementPresentationService;
      myThemedIconManager = themedIconManager;
      // A new brush is created per wrapper from the given colour. TextColor then returns that same
      // instance every time.
      myTextColor = new SolidColorBrush(textColor);
    }

    #region IGroupNodeWrapper members

    public string Text { get { return myAssemblyGroupNode.Name; } }

    /// <summary>
    /// Looks up the assembly's icon through the presentation service and converts it to an image on
    /// every read; nothing is cached.
    /// </summary>
    public System.Windows.Media.ImageSource Source
    {
      get
      {
        var icon = myProjectModelElementPresentationService.GetIcon(myAssemblyGroupNode.Assembly);
        return myThemedIconManager.GetRawApi().GetIconImageSource(icon);
      }
    }

    public Brush TextColor { get { return myTextColor; } }

    #endregion IGroupNodeWrapper members

    /// <summary>
    /// Nulls the node and the service; after this, Text and Source dereference null.
    /// </summary>
    public void Dispose()
    {
      myAssemblyGroupNode = null;
      myProjectModelElementPresentationService = null;
    }
  }

  public class NamespaceNodeWrapper : AAutomation, IGroupNodeWrapper, IDisposable
  {
    private NamespaceGroupNode myNsNode;
    private readonly IThemedIconManager myThemedIconManager;
    private readonly Brush myColor;
    public NamespaceNodeWrapper(NamespaceGroupNode nsNode, IThemedIconManager themedIconManager, System.Windows.Media.Color color)
    {
      myNsNode = nsNode;
      myThemedIconManager = themedIconManager;
      myColor = new SolidColorBrush(color);
    }

    #region IGroupNodeWrapper members

    public string Text { get { return myNsNode.Name; } }

    public System.Windows.Media.ImageSource Source { get
    {
      // Every namespace group gets the same namespace symbol icon, whatever its name.
      IconId icon = PsiSymbolsThemedIcons.Namespace.Id;
      return myThemedIconManager.GetRawApi().GetIconImageSource(icon);
    } }

    public Brush TextColor { get { return myColor; } }

    #endregion IGroupNodeWrapper members

    /// <summary>
    /// Only the node is released; the icon manager and brush are kept.
    /// </summary>
    public void Dispose()
    {
      myNsNode = null;
    }
  }

}
