/*
 * Holds one project load request: its request id, file path, evaluated project and project
 * instance, plus a wait handle and a list that collects build event information for it.
 */
using System.Collections.Generic;
using System.Threading;
using JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Project = Microsoft.Build.Evaluation.Project;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build
{
  public class ProjectWithEvents
  {
    public ProjectWithEvents(RdProjectId requestId, FileSystemPath projectFilePath, Project project, ProjectInstance projectInstance)
    {
      RequestId = requestId;
      ProjectFile = projectFilePath;
      Project = project;
      ProjectInstance = projectInstance;
      // Starts unsignaled and auto-resets, so each Set releases one waiter and the handle then
      // closes again.
      WaitHandle = new AutoResetEvent(false);
      Args = new List<IBuildEventArgsInfo>();
    }

    public RdProjectId RequestId { get; private set; }
    public FileSystemPath ProjectFile { get; private set; }
    public Project Project { get; private set; }
    public ProjectInstance ProjectInstance { get; private set; }
    public AutoResetEvent WaitHandle { get; private set; }
    public List<IBuildEventArgsInfo> Args { get; private set; }
  }
}
