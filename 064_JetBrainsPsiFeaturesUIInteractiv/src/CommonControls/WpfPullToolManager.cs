/*
 * Shows pull-tool sessions as instances of a tool-window class, one per session that has root
 * items, each hosting a PullParameterTreeView. A session is dropped when its window's lifetime
 * ends, and removing the last one calls TerminateSession, which empties the session list and
 * closes every instance and then the class. TerminateSession also runs when the component lifetime
 * ends, when the class asks to close its instances, and when a frame closes.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows;
using JetBrains.MelbeTra.Refactorings.ChangeSignature;
using JetBrains.MelbeTra.Refactorings.PushPullTool;
using JetBrains.MelbeTra.Refactorings.PushPullTool.Fixes;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  [SolutionComponent]
  public class WpfPullToolManager : PullToolManagerBase
  {
    private readonly ToolWindowClass myToolWindowClass;
    private readonly bool myToolWindowsAllowed;

    public WpfPullToolManager(Lifetime lifetime, ISolution solution, PullWindowDescriptor descriptor, ToolWindowManager toolWindowManager, IEnumerable<FixFactory> allFactories)
      : base(lifetime, allFactories)
    {
      myToolWindowClass = toolWindowManager.Classes[descriptor];
      // Windows open only for a real solution owner; otherwise Show opens nothing.
      myToolWindowsAllowed = solution.GetComponent<ISolutionOwner>().IsRealSolutionOwner;
      lifetime.AddAction(TerminateSession);
      myToolWindowClass.QueryCloseInstances.Advise(lifetime, args => { TerminateSession();});
    }

    public override void Show(PullToolSession extSession)
    {
      if (myCurrentSessions.IsNullOrEmpty())
      {
        TerminateSession();
        return;
      }
      if (myToolWindowsAllowed)
      {
        foreach (var session in myCurrentSessions)
        {
          if (session.RootItems.IsEmpty())
            continue;
          var panel = new PullParameterTreeView(session);

          var h = myToolWindowClass.RegisterInstance(myLifetime, null, null, (lt, twi) =>
          {
            twi.Title.Value = session.Name;
            Action action = () =>
            {
              myCurrentSessions.Remove(session);
              if (myCurrentSessions.IsEmpty())
                TerminateSession();
            };
            twi.Lifetime.AddAction(action);
            return new EitherControl(lt, panel);
          });

          h.EnsureControlCreated().Show();
          var tabbed = myToolWindowClass as TabbedToolWindowClass;
          var frame = tabbed.GetFrame(h);
          // The Closed subscription lasts only while both the manager and this instance are alive.
          frame.Closed.Advise(myLifetime.Intersect(h.Lifetime).Lifetime, TerminateSession);
        }
        // If no instance exists after the loop, for example because every session had no root
        // items, everything is torn down at once.
        if (myToolWindowClass.Instances.IsEmpty())
          TerminateSession();
      }
    }

    public override void TerminateSession()
    {
      myCurrentSessions.Clear();
      foreach (var instance in myToolWindowClass.Instances)
        instance.Close();
      myToolWindowClass.Close();
    }
  }
}
