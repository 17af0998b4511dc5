/*
 * Four action identities, Resume, Suspend, ToggleSuspended and StartShell, share one base that is
 * always enabled and only shows a failure message when run. Each subclass carries its own ID and
 * text and the PackageSuspendResumeAction part attribute, which requires an IAction base and is
 * not inherited.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Annotations;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Package
{
  public class PackageSuspendResumeActions : IExecutableAction
  {
    /// <summary>
    /// Each of the four subclasses ends here, so any of them only reports that the action failed.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      MessageBox.ShowError(Strings.ThePackageHasFailedToExecuteTheAction_Text);
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }
  }

  [Action("Resume", typeof(Strings), nameof(Strings.ResumeActionText), Id = 707)]
  [PackageSuspendResumeAction]
  public class PackageResume : PackageSuspendResumeActions;

  [Action("Suspend", typeof(Strings), nameof(Strings.SuspendActionText), Id = 708)]
  [PackageSuspendResumeAction]
  public class PackageSuspend : PackageSuspendResumeActions;

  [Action("ToggleSuspended", typeof(Strings), nameof(Strings.ToggleSuspendedActionText), Id = 709)]
  [PackageSuspendResumeAction]
  public class PackageToggle : PackageSuspendResumeActions;

  [Action("StartShell", typeof(Strings), nameof(Strings.StartShellActionText), Id = 777)]
  [PackageSuspendResumeAction]
  public class PackageStartShell : PackageSuspendResumeActions;

  /// <summary>
  /// With Inherited = false a subclass is not marked through its base, so every one must repeat the
  /// attribute, as the four above do.
  /// </summary>
  [MeansImplicitUse]
  [BaseTypeRequired(typeof(IAction))]
  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  public class PackageSuspendResumeActionAttribute : PartAttribute;
}
