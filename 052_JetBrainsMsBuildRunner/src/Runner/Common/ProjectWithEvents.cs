/*
 * Pairs a project file with a list of collected build event entries and an AutoResetEvent. The
 * event starts unsignaled and releases one waiting thread for each Set call.
 */
using System.Collections.Generic;
using System.Threading;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class ProjectWithEvents
  {
    public ProjectWithEvents(string projectFile)
    {
      ProjectFile = projectFile;
      WaitHandle = new AutoResetEvent(false);
      Args = new List<IBuildEventArgsInfo>();
    }

    public string ProjectFile { get; private set; }
    public AutoResetEvent WaitHandle { get; private set; }
    public List<IBuildEventArgsInfo> Args { get; private set; }
  }
}
