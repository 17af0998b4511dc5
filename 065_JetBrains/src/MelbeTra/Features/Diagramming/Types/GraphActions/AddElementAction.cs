/*
 * An undoable graph action that adds type elements to a type-dependency diagram. Do passes the
 * stored list to the descriptor's AddTypeElementsCore. Undo looks up each of those types in the
 * dependency graph and removes the nodes it finds. It then clears empty folders and invalid
 * elements and refreshes the canvas.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.GraphActions
{
  internal class AddElementAction : IGraphAction
  {
    private readonly ICollection<ITypeElement> myTypeElementsToAdd;
    private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;

    public AddElementAction(ICollection<ITypeElement> typeElementsToAdd,
      TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor)
    {
      // Types already displayed when the action is built are excluded, so Undo removes only what
      // this action added; for example, adding {A, B} while A is shown stores just {B}.
      myTypeElementsToAdd = typeElementsToAdd.Except(typeDependenciesDiagramDescriptor.DisplayedElements).ToList();
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
    }

    public void Do()
    {
      using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
        myTypeDependenciesDiagramDescriptor.AddTypeElementsCore(myTypeElementsToAdd);
    }

    public void Undo()
    {
      using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
      {
        foreach (var e in myTypeElementsToAdd)
        {
          var ele = myTypeDependenciesDiagramDescriptor.TypeDependenciesGraph.GetTypeElementNode(e);
          if (ele != null)
            myTypeDependenciesDiagramDescriptor.RemoveElement(ele);
        }

        myTypeDependenciesDiagramDescriptor.ClearEmptyFoldersAndInvalidElements();
        myTypeDependenciesDiagramDescriptor.UpdateCanvas();
      }
    }
  }
}
