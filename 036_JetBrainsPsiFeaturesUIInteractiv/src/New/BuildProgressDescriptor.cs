/*
 * Declares the Build progress tool window to the tool window manager. It is an output window,
 * docked in the main window in the rest of the screen, with its visibility persisted globally.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [ToolWindowDescriptor(
    ProductNeutralId = "BuildProgressDescriptor",
    Text = "Build progress",
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Global,
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoRun),
    InitialDocking = ToolWindowInitialDocking.DockableInMainWindowInRestOfScreen,
    Type = ToolWindowType.Output)]
  public class BuildProgressDescriptor : ToolWindowDescriptor
  {
    /// <summary>
    /// Only forwards the application host to the base descriptor; all settings come from the
    /// attribute.
    /// </summary>
    public BuildProgressDescriptor([NotNull] IApplicationHost host) : base(host)
    {
    }
  }
}
