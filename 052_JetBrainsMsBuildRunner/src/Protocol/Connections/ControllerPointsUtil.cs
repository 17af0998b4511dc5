/*
 * Builds connection point names from a shared id plus a fixed suffix, so each side computes the
 * same name independently.
 */
namespace JetBrains.MsBuildRunner.Protocol.Connections
{
    public static class ControllerPointsUtil
    {
        public static readonly int MessageSerializedSizeLimit = 16777216;

        public static string GetLoggerToControllerTaskPointName(string id, int nodeId)
        {
            // Example: id "abc" with nodeId 3 gives "abc-logtotask-3", so every node gets its own
            // name.
            return string.Format("{0}-logtotask-{1}", id, nodeId);
        }

        public static string GetBuildRequestPointName(string id)
        {
            return string.Format("{0}-buildrequest", id);
        }

        public static string GetBuildResultPointName(string id)
        {
            return string.Format("{0}-buildresult", id);
        }
    }
}
