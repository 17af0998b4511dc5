/*
 * Wraps a raw MSBuild BuildEventArgs as a storage record whose project instance id is read from
 * the event's BuildEventContext, so that context must be present. ToString renders the event for
 * logs through the runner's presentable-string converter.
 */
extern alias MsBuildRunner;
using JetBrains.Platform.MsBuild.TaskCommon.Build.Impl;
using MsBuildRunner::JetBrains.MsBuildRunner.Runner.Common;
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents
{
    public class BuildEventArgsInfoWithMsBuildEvent : IBuildEventArgsInfoWithMsBuildEvent
    {
        public BuildEventArgsInfoWithMsBuildEvent(BuildEventArgs buildEventArgs)
        {
            BuildEventArgs = buildEventArgs;
        }

        public BuildEventArgs BuildEventArgs { get; private set; }

        public override string ToString()
        {
            return $"BuildEventArgs: {BuildEventArgsToStringConverter.GetPresentableString(BuildEventArgs)}";
        }

        public int ProjectInstanceId => BuildEventArgs.BuildEventContext.ProjectInstanceId;
    }
}
