/*
 * Plain record that names a target and carries its target id and the project instance id
 * BuildEventStorage groups records by.
 */
namespace JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents
{
    public class BuildEventArgsWithTargetInfo : IBuildEventArgsInfo
    {
        public string TargetName { get; set; }
        public int TargetId { get; set; }
        public int ProjectInstanceId { get; set; }

        public override string ToString()
        {
            return $"TargetInfo TargetName: {TargetName}, TargetId: {TargetId}, ProjectInstanceId: {ProjectInstanceId}";
        }
    }
}
