/*
 * Clustering policy stored in an sbyte whose only member, None, has value 0.
 */
namespace qAP9
{
	public enum ClusteringPolicy : sbyte
	{
		None
	}
}
