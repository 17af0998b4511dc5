/*
 * Injects a run-configuration combo box into the solution builder dashboard action bar. The
 * solution-level satellite hands its IRunConfigComboCustomizer to the shell-level patcher, which
 * keeps it until the satellite's lifetime ends. While it is kept, Patch finds the dashboard group,
 * places a combo box where the run-config group sits and lets the customizer set it up. Without a
 * stored customizer, Patch does nothing.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Actions.ActionBar;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;
using JetBrains.UI.SrcView.RunConfig;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  [SolutionComponent(Instantiation.ContainerAsyncAnyThreadUnsafe)]
  [ZoneMarker(typeof(IWpfUIEnvZone))]
  public class SolutionBuilderDashboardBarPatcherSatellite
  {
    public SolutionBuilderDashboardBarPatcherSatellite(Lifetime lifetime, IRunConfigComboCustomizer runConfigComboCustomizer,
      SolutionBuilderDashboardBarPatcher patcher)
    {
      patcher.AddPatcherPatch(lifetime, runConfigComboCustomizer);
    }
  }

  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [ZoneMarker(typeof(IWpfUIEnvZone))]
  public class SolutionBuilderDashboardBarPatcher : IActionBarPatcher
  {
    private ILazy<IActionDefs> myActionDefs;
    /// <summary>
    /// Set by AddPatcherPatch and cleared when that call's lifetime ends; null means no customizer
    /// is currently supplied.
    /// </summary>
    private IRunConfigComboCustomizer myRunConfigComboCustomizer;

    public SolutionBuilderDashboardBarPatcher(ILazy<IActionDefs> myDefs)
    {
      myActionDefs = myDefs;
    }

    void IActionBarPatcher.Patch(Lifetime lifetime, IActionBar actionBar)
    {
      if (myRunConfigComboCustomizer == null)
        return;

      // GetValueSync forces the lazy action definitions; if the dashboard group is not defined,
      // the bar is left unchanged.
      var dashboardActions = myActionDefs.GetValueSync().TryGetActionDef<SolutionBuilderDashboardActions>();
      if (dashboardActions == null)
        return;

      IList<IActionNodeDef> children;
      // The bar may be the dashboard group itself or a bar that holds it as a child group.
      if (actionBar.ActionGroup == dashboardActions)
      {
        children = actionBar.ActionGroup.RawChildren;
      }
      else
      {
        var dashboardBarGroup = actionBar.ActionGroup.RawChildren.OfType<IActionGroupDef>()
          .FirstOrDefault(x => x.ActionId == "SolutionBuilderDashboardActions.ActionBar");
        if (dashboardBarGroup == null)
          return;
        children = dashboardBarGroup.RawChildren;
      }

      // Stays 0 when no run-config group is found, so the combo box then goes first.
      var index = 0;
      foreach (var child in children)
      {
        var groupDef = child as IActionGroupDef;
        if (groupDef != null && groupDef.ActionId == "SolutionBuilderDashboardActions.RunConfigActions")
        {
          index = children.IndexOf(groupDef);
          break;
        }
      }

      var comboBox = actionBar.InjectComboBox(index, null);
      myRunConfigComboCustomizer.CustomizeComboBox(lifetime, comboBox);
    }

    public void AddPatcherPatch(Lifetime lifetime, IRunConfigComboCustomizer runConfigComboCustomizer)
    {
      myRunConfigComboCustomizer = runConfigComboCustomizer;
      // Clearing on termination stops later Patch calls from using a customizer whose lifetime has
      // ended.
      lifetime.AddAction(() => { myRunConfigComboCustomizer = null; });
    }
  }
}
