/*
 * Coordinates solution builds. Callers can save the solution, read project configurations keyed by
 * project file, bring up the error list or the output window, start configuration updates, abort,
 * and ask whether a build is in progress. Every member except HasXamarinMacProjects and
 * GetAdditionalBuildProperties returns a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder
{
  [FrontendSolutionComponentInterface, RdRpc]
  public interface IVsSolutionBuilderInterop
  {
    IViewableProperty<bool> HasXamarinMacProjects { get; }
    
    /// <summary>
    /// Annotated NotNull, so callers may enumerate the result without a null check.
    /// </summary>
    [NotNull]
    IDictionary<string, string> GetAdditionalBuildProperties();

    Task SaveSolution(Lifetime lifetime);
    Task<Dictionary<string, ProjectConfigurationAndPlatform>> GetProjectsConfigByProjectFile();
    Task<bool> GetSolutionSaved();


    Task ActivateErrorList(bool force = false);
    Task ActivateOutputWindow();


    Task StartUpdateProjectConfigurations(
      List<IProjectSearchDescriptor> projectSearchDescriptors,
      IBuildSessionTarget vsOperation,
      int toInt);


    Task Abort();
    Task StartSimpleUpdateSolutionConfiguration(IBuildSessionTarget buildSessionTarget, uint dwDefQueryResults, bool supressUi);

    Task<bool> BuildInProgress();
  }
}
