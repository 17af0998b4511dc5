/*
 * Diagram node for a type declaration. It keeps the source file given at construction and a
 * settable node type, and exposes its declared element as an ITypeElement.
 */
using JetBrains.Annotations;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class TypeElementNode : DeclaredElementDiagramNode, ITypeElementNode
  {
    private readonly IPsiSourceFile myCachedSourceFile;
    private TypeElementNodeType myNodeType;

    public TypeElementNode(ITypeElement typeElement, IPsiSourceFile psiSourceFile)
      : base(typeElement)
    {
      Assertion.AssertNotNull(typeElement, "typeELement");
      myCachedSourceFile = psiSourceFile;
    }

    public ITypeElement TypeElement
    {
      // Null when the envoy no longer resolves or the element is not a type element.
      get { return DeclaredElement as ITypeElement; }
    }

    public virtual TypeElementNodeType NodeType
    {
      get { return myNodeType; }
      set { myNodeType = value; }
    }

    [CanBeNull]
    public IPsiSourceFile GetPsiSourceFile()
    {
      return myCachedSourceFile;
    }
  }
}
