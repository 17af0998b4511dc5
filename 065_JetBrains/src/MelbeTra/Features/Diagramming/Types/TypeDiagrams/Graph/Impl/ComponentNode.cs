/*
 * Diagram node for a type element registered as a component. It adds the component description,
 * and the component type read from that description once at construction, to an ordinary type
 * element node built with the element's single source file if it has one.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Feature.Services.IoC;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl
{
  public class ComponentNode : TypeElementNode, IComponentNode
  {
    private readonly IComponentDescription myDescription;
    private readonly IoCType myComponentType;

    public ComponentNode([NotNull] ITypeElement typeElement, [NotNull] IComponentDescription description)
      : base(typeElement, typeElement.GetSingleOrDefaultSourceFile())
    {
      myDescription = description;
      myComponentType = description.Type;
    }

    public IoCType ComponentType
    {
      get
      {
        return myComponentType;
      }
    }

    public IComponentDescription Description
    {
      get
      {
        return myDescription;
      }
    }

    public override TypeElementNodeType NodeType
    {
      get
      {
        // Adds the LogicOwner flag to whatever flags the base node reports.
        return base.NodeType | TypeElementNodeType.LogicOwner;
      }
    }
  }
}
