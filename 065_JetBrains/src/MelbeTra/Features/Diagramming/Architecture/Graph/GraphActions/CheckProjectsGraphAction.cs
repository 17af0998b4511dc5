/*
 * Undoable action that switches the architecture toolbox's checked projects. Do applies the new
 * list and raises the change event only when fireEvent is true. Undo restores the earlier list and
 * always raises the event. Both lists are stored as passed in and are not copied here.
 */
using System.Collections.Generic;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph.GraphActions
{
  internal class CheckProjectsGraphAction : IGraphAction
  {

    private readonly List<IProject> myNewCheckedProjects;
    private readonly List<IProject> myPreviouslyCheckedProjects;
    private readonly ArchitectureToolboxDescriptor myArchitectureToolboxDescriptor;
    /// <summary>
    /// Affects only Do. Undo always passes true.
    /// </summary>
    private readonly bool myFireEvent;
    

    public CheckProjectsGraphAction(List<IProject> newCheckedProjects, List<IProject> previouslyCheckedProjects, ArchitectureToolboxDescriptor architectureToolboxDescriptor, bool fireEvent = true)
    {
      myNewCheckedProjects = newCheckedProjects;
      myPreviouslyCheckedProjects = previouslyCheckedProjects;
      myArchitectureToolboxDescriptor = architectureToolboxDescriptor;
      myFireEvent = fireEvent;
    }

    public void Do()
    {
      myArchitectureToolboxDescriptor.SetCheckedProjectsCore(myNewCheckedProjects,myFireEvent);
    }

    public void Undo()
    {
      myArchitectureToolboxDescriptor.SetCheckedProjectsCore(myPreviouslyCheckedProjects,true);
    }
  }
}
