/*
 * Wraps an MSBuild event marked as important for the user, adding only that marker interface and a
 * log label to its base wrapper.
 */
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents
{
    public class BuildEventArgsInfoImportantForUser : BuildEventArgsInfoWithMsBuildEvent, IBuildEventArgsInfoImportantForUser
    {
        public BuildEventArgsInfoImportantForUser(BuildEventArgs buildEventArgs) :
            base(buildEventArgs)
        {
        }

        public override string ToString()
        {
            return $"ForUser Important: {base.ToString()}";
        }
    }
}
