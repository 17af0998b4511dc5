/*
 * Defines one static, read-only key typed to bool.
 */
using zaldaNia.Algorithms.Util;

namespace Algorithms.Internal
{
	internal static class NodeSplitterCompanionKeys
	{
		/// <summary>
		/// Created once, from the owning type and two name strings.
		/// </summary>
		public static readonly ThhK<bool> NodeFacesDpKey = new ThhK<bool>(typeof(NodeSplitterCompanionKeys), "NodeSplitterCompanion", "NodeFacesDpKey");
	}
}
