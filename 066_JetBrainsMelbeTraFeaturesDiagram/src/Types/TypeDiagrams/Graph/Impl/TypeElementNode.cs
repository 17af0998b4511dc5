/*
 * Diagram nodes for type elements: TypeElementNode adds a typed view of the resolved element,
 * settable classification flags and a source file fixed at creation, and ComponentNode extends it
 * with the IoC component description and component type.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.IoC;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl
{
  public class TypeElementNode : DeclaredElementDiagramNode, ITypeElementNode
  {
    private TypeElementNodeType myNodeType;
    private readonly IPsiSourceFile myCachedSourceFile;

    public TypeElementNode(ITypeElement typeElement, IPsiSourceFile psiSourceFile) : base(typeElement)
    {
      JetBrains.Util.Assertion.AssertNotNull(typeElement, "typeELement");
      myCachedSourceFile = psiSourceFile;
    }

    public ITypeElement TypeElement
    {
      // Null when the resolved element is gone or is not a type element.
      get { return DeclaredElement as ITypeElement; }
    }

    public virtual TypeElementNodeType NodeType
    {
      get
      {
        return myNodeType;
      }
      set 
      {
        myNodeType = value;
      }
    }

    /// <summary>
    /// Returns the file passed at construction; it is not looked up again.
    /// </summary>
    [CanBeNull]
    public IPsiSourceFile GetPsiSourceFile()
    {
      return myCachedSourceFile;
    }
  }

  public class ComponentNode: TypeElementNode, IComponentNode
  {
    private readonly IoCType myComponentType;
    private readonly IComponentDescription myDescription;

    /// <summary>
    /// A component node finds its own source file, taking the element's single source file or none.
    /// </summary>
    public ComponentNode(ITypeElement typeElement, IComponentDescription description): base(typeElement, typeElement.GetSingleOrDefaultSourceFile())
    {
      myDescription = description;
      myComponentType = description.Type;
    }

    public IoCType ComponentType
    {
      get { return myComponentType; }
    }

    public IComponentDescription Description
    {
      get { return myDescription; }
    }

    public override TypeElementNodeType NodeType
    {
      // Only the getter is overridden, so setting NodeType still stores into the base field, and
      // every read adds LogicOwner to the stored flags.
      get { return base.NodeType | TypeElementNodeType.LogicOwner; }
    }
  }
}
