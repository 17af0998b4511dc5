/*
 * Wraps a type element node as the tag a diagram draws. Name, edges, node type and validity are
 * forwarded to the wrapped node. The icon, source file and interface flag are captured once at
 * construction. Colors are worked out on each read from the state last set through State and the
 * theme fixed at construction. Each state has separate palettes for component nodes, interfaces
 * and other types. Dispose disposes the wrapped node and clears it, so forwarding members must not
 * be used afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using JetBrains.Application;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.Diagramming.Impl;
using JetBrains.Application.UI.Icons.ProjectModel.Impl;
using JetBrains.Application.UI.Options.Theming;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Model.Impl;
using JetBrains.MelbeTra.Feature.Services.Diagramming;
using JetBrains.MelbeTra.Feature.Services.Diagramming.Types.UI.XmlDocumentationPopup;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.UI.Application.PopupWindowContext;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup.Provider;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using WPF.JetBrains.UI.Rd.ProjectImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class TypeElementNodePresetationTag : ITypeElementNode
  {
    private ImageSource myIconSource;
    private TypeElementNode myNode;

    private readonly bool myIsDarkTheme;
    /// <summary>
    /// Set from outside only through the write-only State property; read only by the color getters.
    /// </summary>
    private NodeState myNodeState; 

    private readonly bool myIsInterface;
    /// <summary>
    /// Captured once, so GetPsiSourceFile keeps returning this value even if the node's file
    /// changes, and IsCachedSourceFileValid reports true without checking.
    /// </summary>
    private readonly IPsiSourceFile myCachedSourceFile;

    /// <summary>
    /// myNode is assigned first because TypeElement, used next, reads it. The icon is resolved for
    /// any language through the solution's PsiIconManager, then turned into an image source by the
    /// themed icon manager.
    /// </summary>
    public TypeElementNodePresetationTag(TypeElementNode node, IThemedIconManager themedIconManager, bool isDarkTheme)
    {
      myNode = node;
      myIsDarkTheme = isDarkTheme;
      myCachedSourceFile = node.GetPsiSourceFile();
      var solution = TypeElement.GetSolution();
      var imageId = solution.GetComponent<PsiIconManager>().GetImage(TypeElement, KnownLanguage.ANY, true);

      myIconSource = themedIconManager.GetRawApi().GetIconImageSource(imageId);

      myIsInterface = myNode.TypeElement is IInterface;
    }

    public IClrDeclaredElement DeclaredElement
    {
      get { return myNode.DeclaredElement; }
    }

    /// <summary>
    /// Checks the PSI type element itself, unlike IsValid, which forwards to the node's own
    /// property.
    /// </summary>
    public bool IsPsiValid()
    {
      return TypeElement.IsValid();
    }

    public NodeState State
    {
      set { myNodeState = value; }
    }

    public string Name
    {
      get { return myNode.Name; }
    }

    public bool IsValid
    {
      get { return myNode.IsValid; }
      set { myNode.IsValid = value; }
    }

    public ICollection<IDiagramGraphEdge> Outcoming
    {
      get { return myNode.Outcoming; }
    }

    public ICollection<IDiagramGraphEdge> Incoming
    {
      get { return myNode.Incoming; }
    }

    public void Dump(TextWriter writer)
    {
      throw new NotSupportedException();
    }

    public TypeElementNodeType NodeType
    {
      get { return myNode.NodeType; }
      set {  myNode.NodeType = value; }
    }

    public IPsiSourceFile GetPsiSourceFile()
    {
      return myCachedSourceFile;
    }

    public bool IsCachedSourceFileValid()
    {
      return true;
    }

    /// <summary>
    /// Implemented explicitly; inside the class the private TypeElement property gives the same
    /// value.
    /// </summary>
    ITypeElement ITypeElementNode.TypeElement
    {
      get { return myNode.TypeElement; }
    }

    public string BackgroundColor
    {
      get { return GetBackgroundColor(); }
    }

    /// <summary>
    /// Picks by state, then theme, then kind, testing component nodes before interfaces. For
    /// example, a highlighted interface in a light theme gives #819ab2. Faded nodes are white in
    /// both themes, and an undefined state throws.
    /// </summary>
    private string GetBackgroundColor()
    {
      switch (myNodeState)
      {
        case NodeState.Regular:
          if(!myIsDarkTheme){
            if(myNode is IComponentNode) {
              return "#c8c3d7";
            }
            else if(myIsInterface) {
              return "#b3c3d1";
            }
            else {
              return "#c5cbb5";
            }
          }
          else if(myIsDarkTheme){
            if(myNode is IComponentNode) {
              return "#534a66";
            }
            else if(myIsInterface) {
              return "#3b536b";
            }
            else {
              return "#495234";
            }
          }
          break;
        case NodeState.Highlighted:
          if(!myIsDarkTheme){
            if(myNode is IComponentNode) {
              return "#a49bbd";
            }
            else if(myIsInterface) {
              return "#819ab2";
            }
            else {
              return "#9ea883";
            }
          }
          else if(myIsDarkTheme){
            if(myNode is IComponentNode) {
              return "#746c85";
            }
            else if(myIsInterface) {
              return "#5f7c96";
            }
            else {
              return "#77825d";
            }
          }
          break;
        case NodeState.Faded:
          return "#ffffff";
        default:
          throw new ArgumentOutOfRangeException();
      }

      throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Any defined state gives the same result, and each border equals the highlighted background
    /// for the same theme and kind. A highlighted node's fill therefore matches its border.
    /// </summary>
    private string GetBorderColor()
    {
      switch (myNodeState)
      {
        case NodeState.Regular:
        case NodeState.Highlighted:
        case NodeState.Faded:
          if(!myIsDarkTheme){
            if(myNode is IComponentNode) {
              return "#a49bbd";
            }
            else if(myIsInterface) {
              return "#819ab2";
            }
            else {
              return "#9ea883";
            }
          }
          else if(myIsDarkTheme){
            if(myNode is IComponentNode) {
              return "#746c85";
            }
            else if(myIsInterface) {
              return "#5f7c96";
            }
            else {
              return "#77825d";
            }
          }
          break;
      default: throw new ArgumentOutOfRangeException();
      }
      throw new ArgumentOutOfRangeException();
    }
    /// <summary>
    /// Depends only on state and theme, not on node kind. For example, highlighted text is white in
    /// a light theme and black in a dark theme.
    /// </summary>
    private string GetTextColor()
    {
      switch (myNodeState)
      {
        case NodeState.Regular:
          if(!myIsDarkTheme){
            return "#000000";
          }
          else if(myIsDarkTheme){
            return "#b2b2b2";
          }
          break;
        case NodeState.Highlighted:
          if(!myIsDarkTheme){
            return "#ffffff";
          }
          else if(myIsDarkTheme){
            return "#000000";
          }
          break;
        case NodeState.Faded:
          if(!myIsDarkTheme){
            return "#4c4c4c";
          }
          else if(myIsDarkTheme){
            return "#7f7f7f";
          }
          break;
        default: throw new ArgumentOutOfRangeException();
      }
      throw new ArgumentOutOfRangeException();
    }
    public string BorderColor
    {
      get { return GetBorderColor(); }
    }

    public string TextForeColor
    {
      get { return GetTextColor(); }
    }

    public ImageSource DeclaredElementIconSource
    {
      get { return myIconSource; }
    }

    public TypeElementNode Node
    {
      get { return myNode; }
    }
    
    public int CornerRadius { get { return 5; } }

    private ITypeElement TypeElement
    {
      get { return myNode.TypeElement; }
    }

    /// <summary>
    /// Clears the icon too. The cached source file and interface flag stay set, but every member
    /// that reads myNode would fail from here on.
    /// </summary>
    public void Dispose()
    {
      myNode?.Dispose();
      myNode = null;
      myIconSource = null;
    }
  }
}
