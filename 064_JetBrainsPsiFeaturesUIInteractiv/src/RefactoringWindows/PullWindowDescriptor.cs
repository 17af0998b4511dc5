/*
 * Registers a tool window for the change-signature refactoring with a refactoring icon, docked at
 * the bottom at first. The class only passes the host to its base.
 */
using JetBrains.Application;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.MelbeTra.Refactorings.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  /// <summary>
  /// Visibility is remembered per solution, and the window does not stay open after its last tab
  /// closes.
  /// </summary>
  [ToolWindowDescriptor(
    ProductNeutralId = "ContinuosRefactoringWindow",
    Text = "Refactoring - Change signature",
    Icon = typeof(RefactoringsThemedIcons.RefactorThis),
    Type = (ToolWindowType)2,
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Solution,
    InitialDocking = ToolWindowInitialDocking.Bottom,
    MultiInstanceStayAfterClosingLastTab = false)]
  public class PullWindowDescriptor : ToolWindowDescriptor
  {
    public PullWindowDescriptor(IApplicationHost host)
      : base(host)
    {
    }
  }
}
