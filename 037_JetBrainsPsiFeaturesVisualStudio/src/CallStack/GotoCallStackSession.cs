/*
 * Holds a position in a list of stack frames and steps through it for result-list next and
 * previous navigation, navigating the solution to each newly selected frame. Terminate ends the
 * session's lifetime definition.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.ResultList;
using JetBrains.Application.UI.Actions;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class GotoCallStackSession : IResultListHandler
  {
    private readonly LifetimeDefinition myLifetimeDefinition;
    private readonly IList<StackFrame> myFrames;
    private int myIndex;

    public GotoCallStackSession(
      LifetimeDefinition lifetimeDefinition,
      List<StackFrame> frames,
      int index)
    {
      myLifetimeDefinition = lifetimeDefinition;
      myFrames = frames;
      myIndex = index;
    }

    /// <summary>
    /// Back is possible from any index above zero; next needs a frame after the current one, so
    /// index 2 of 3 frames cannot move on.
    /// </summary>
    public bool CanNavigateBack => myIndex > 0;

    public bool CanNavigateNext => myIndex + 1 < myFrames.Count;

    public void Terminate()
    {
      myLifetimeDefinition.Terminate();
    }

    public Action GoToNextLocation(Lifetime lifetimeExec, IDataContext context, ActionPresentation presentation)
    {
      var newIndex = myIndex + 1;
      // At the last frame the index stays unchanged and nothing is navigated; null is returned
      // either way.
      if (myFrames.Count > newIndex)
      {
        myIndex = newIndex;
        var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
        myFrames[myIndex].Navigate(solution);
      }
      return null;

    }

    public Action GoToPrevLocation(Lifetime lifetimeExec, IDataContext context, ActionPresentation presentation)
    {
      var newIndex = myIndex - 1;
      if (newIndex >= 0)
      {
        myIndex = newIndex;
        var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
        myFrames[myIndex].Navigate(solution);
      }
      return null;
    }
  }
}
