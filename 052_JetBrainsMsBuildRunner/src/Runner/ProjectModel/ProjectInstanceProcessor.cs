/*
 * Collects compile item paths from an evaluated project instance. The item types come from the
 * ItemTypes aliases in the BuildRequestContext. MsBuildRunnerUtil2 turns each matching item into
 * an absolute path inside a new MsBuildDataTransmittingData, which is then wrapped in a
 * ProjectInstanceProcessingResult. References are not filled here; TargetOutputProcessor records
 * those.
 */
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel.Util;
using JetBrains.MsBuildRunner.Runner.Common;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MsBuildRunner.Runner.ProjectModel
{
  public class ProjectInstanceProcessor : IProjectInstanceProcessor
  {
    private readonly ILogger myLogger = Logger.GetLogger(typeof (ProjectInstanceProcessor));


    public IProjectInstanceProcessingResult Process(Microsoft.Build.Execution.ProjectInstance projectInstance,
      IBuildRequestContext buildRequestContext)
    {
      // Any context that isn't a BuildRequestContext yields null instead of a result.
      var context = buildRequestContext as BuildRequestContext;
      if (context == null)
        return null;

      var result = new MsBuildDataTransmittingData();
      var projLocation = FileSystemPath.TryParse(projectInstance.Directory);

      // A set, so an alias listed twice doesn't make its items be added twice.
      var itemTypes = new JetHashSet<string>();
      context.ItemTypes.ForEach(
        x =>
        {
          itemTypes.Add(x.Alias);
        });
      MsBuildRunnerUtil2.FillFromProjectInstance(itemTypes, projectInstance, projLocation, result);

      return new ProjectInstanceProcessingResult {MsBuildDataTransmittingData = result};
    }
  }
}
