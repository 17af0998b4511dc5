using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.SafeDeleteTheSecond
{
  /// <summary>
  /// The safe delete workflow's page of an overridable member, as its view is shown: the page's model, for the
  /// workflow's lifetime, in the UI application that the workflow runs in. Written from its one view.
  /// </summary>
  public class SafeDeletePageOverridableMemberViewModel : AAutomation
  {
    public SafeDeletePageOverridableMemberViewModel(SafeDeleteOverridableMemberModel model, Lifetime workflowExecuterLifetime, IUIApplication environment)
    {
      Model = model;
      WorkflowWorkflowExecuterLifetime = workflowExecuterLifetime;
      WorkflowEnvironment = environment;
    }

    public SafeDeleteOverridableMemberModel Model { get; }

    public Lifetime WorkflowWorkflowExecuterLifetime { get; }

    public IUIApplication WorkflowEnvironment { get; }
  }
}
