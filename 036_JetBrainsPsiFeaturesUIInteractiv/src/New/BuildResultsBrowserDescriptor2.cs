/*
 * Declares the Build Results output tool window. It starts docked at the right of the main window,
 * keeps its visibility in global scope and uses the same run icon as the progress window.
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
    ProductNeutralId = "BuildResultsBrowserrDescriptor2",
    Text = "Build Results",
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Global,
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoRun),
    InitialDocking = ToolWindowInitialDocking.DockedInMainWindowAtRightToLeftCompletely,
    Type = ToolWindowType.Output)]
  public class BuildResultsBrowserDescriptor2 : ToolWindowDescriptor
  {
    /// <summary>
    /// The constructor only hands the application host to the base descriptor.
    /// </summary>
    public BuildResultsBrowserDescriptor2([NotNull] IApplicationHost host) : base(host)
    {
    }
  }
}
