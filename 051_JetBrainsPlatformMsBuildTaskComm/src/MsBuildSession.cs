/*
 * Declares an abstract base type that adds no members.
 */
namespace JetBrains.Platform.MsBuild.TaskCommon
{
    public abstract class MsBuildSession
    {
    }
}
