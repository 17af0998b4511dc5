/*
 * Declares one shared key, typed to bool, for node-keyed data.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Collections;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Layout;
using zaldaNia.Layout.PlanarLayout;

namespace zaldaNia.Layout.PlanarLayout {
    /// <summary>
    /// Holds the key for node based dp-data.
    /// </summary>
    internal static class NodeSplitterCompanion {
        /// <summary>
        /// Being static readonly, the key is built once when the class is first initialized, so
        /// every reference to it sees the same instance.
        /// </summary>
        public static readonly NodeDpKey<bool> NodeFacesDpKey = new NodeDpKey<bool>(typeof(NodeSplitterCompanion), "NodeSplitterCompanion", "NodeFacesDpKey");
    }
}
