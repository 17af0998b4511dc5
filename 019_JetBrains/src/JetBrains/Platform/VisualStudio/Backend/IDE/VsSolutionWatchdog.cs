/*
 * SolutionWatchdog subclass whose constructor only forwards its dependencies and whose single
 * change is a ThrowExceptionMode value of true.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.SolutionWatchdog;
using JetBrains.Util;


namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  class VsSolutionWatchdog : SolutionWatchdog // just to set default instantiation and ThrowExceptionMode
  {
    public VsSolutionWatchdog(Lifetime lifetime, [NotNull] ProductConfigurations productConfigurations, [NotNull] ISettingsStore settingsStore,
                              [NotNull] SolutionsManager solutionsManager, [NotNull] ILogger logger)
      : base(lifetime, productConfigurations, settingsStore, solutionsManager, logger)
    {
    }

    /// <summary>
    /// Constant true for every instance of this component.
    /// </summary>
    protected override bool ThrowExceptionMode => true;
  }
}
