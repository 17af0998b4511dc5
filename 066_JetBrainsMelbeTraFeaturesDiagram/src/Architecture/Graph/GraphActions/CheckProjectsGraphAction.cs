/*
 * Undoable graph action that sets which projects the architecture toolbox has checked: Do applies
 * the new list and Undo restores the previous one. Both go through SetCheckedProjectsCore. The
 * lists are held by reference as passed in.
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
    /// Applies only to Do; Undo always passes true, so restoring a selection always fires the
    /// event.
    /// </summary>
    private readonly bool myFireEvent;

    public CheckProjectsGraphAction(List<IProject> newCheckedProjects,
      List<IProject> previouslyCheckedProjects,
      ArchitectureToolboxDescriptor architectureToolboxDescriptor,
      bool fireEvent = true)
    {
      myNewCheckedProjects = newCheckedProjects;
      myPreviouslyCheckedProjects = previouslyCheckedProjects;
      myArchitectureToolboxDescriptor = architectureToolboxDescriptor;
      myFireEvent = fireEvent;
    }

    public void Do()
    {
      myArchitectureToolboxDescriptor.SetCheckedProjectsCore(myNewCheckedProjects, myFireEvent);
    }

    public void Undo()
    {
      myArchitectureToolboxDescriptor.SetCheckedProjectsCore(myPreviouslyCheckedProjects, true);
    }
  }
}
