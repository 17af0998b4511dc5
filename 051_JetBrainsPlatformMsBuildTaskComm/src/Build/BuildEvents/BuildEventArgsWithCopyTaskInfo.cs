/*
 * Plain record of a copy task message tagged with its target id and project instance id; ToString
 * renders all three for logging.
 */
namespace JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents
{
    public class BuildEventArgsWithCopyTaskInfo : IBuildEventArgsInfo
    {
        public override string ToString()
        {
            return $"CopyTaskInfo Id: {ProjectInstanceId}, TargetId: {TargetId}, Message: {Message}";
        }

        public string Message { get; set; }
        public int TargetId { get; set; }
        public int ProjectInstanceId { get; set; }
    }
}
