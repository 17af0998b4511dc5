/*
 * Logger settings that the starter serializes into the logger switch and that OutOfProcLogger
 * parses back from its Parameters. They are the shared base id, the importance handed to the event
 * filter, and the runner type that selects the event processor.
 */
using JetBrains.MsBuildRunner.Starter;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class OutOfProcLoggerParams
  {
    public string BaseId { get; set; }
    public MessageImportance ApplicableImportance { get; set; }
    public MsBuilderRunnerType MsBuilderRunnerType { get; set; }

    public override string ToString()
    {
      return string.Format("BaseId: {0}, ApplicableImportance: {1}, MsBuilderRunnerType: {2}", BaseId, ApplicableImportance, MsBuilderRunnerType);
    }
  }
}
