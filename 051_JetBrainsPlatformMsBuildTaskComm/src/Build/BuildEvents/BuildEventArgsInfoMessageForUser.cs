/*
 * Wraps an MSBuild event as a user message; BuildEventStorage keeps records of this marker type
 * out of a project's collected record list.
 */
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents
{
    public class BuildEventArgsInfoMessageForUser : BuildEventArgsInfoWithMsBuildEvent, IBuildEventArgsInfoMessageForUser
    {
        public BuildEventArgsInfoMessageForUser(BuildEventArgs buildEventArgs) : base(buildEventArgs)
        {
        }

        public override string ToString()
        {
            return $"ForUser Message: {base.ToString()}";
        }
    }
}
