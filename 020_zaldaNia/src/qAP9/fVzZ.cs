/*
 * Supplies a separation for a pair of neighbouring nodes from four optional per-node values the
 * graph may provide under the four static keys. Initialize looks up the providers and records
 * whether any of them exists. QjrG reads them. TjeK drops them, after which QjrG returns 0 until
 * Initialize runs again.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class fVzZ : wqHl
    {
        public static readonly ThhK<double> OVzy = new ThhK<double>(typeof(fVzZ), "BorderBasedDDC", "LeftBorderDpKey");

        public static readonly ThhK<double> TVzS = new ThhK<double>(typeof(fVzZ), "BorderBasedDDC", "RightBorderDpKey");

        public static readonly ThhK<double> FVz4 = new ThhK<double>(typeof(fVzZ), "BorderBasedDDC", "LeftMinDistanceDpKey");

        public static readonly ThhK<double> QVzQ = new ThhK<double>(typeof(fVzZ), "BorderBasedDDC", "RightMinDistanceDpKey");

        private IDataProvider leftBorders;

        private IDataProvider rightBorders;

        private IDataProvider leftMinDistances;

        private IDataProvider rightMinDistances;

        private bool hasData;

        public fVzZ() {
        }

        public virtual void Initialize(LqyC graph, TVhJ layers, pVhg layoutData) {
            leftBorders = graph.ijb7(OVzy);
            rightBorders = graph.ijb7(TVzS);
            leftMinDistances = graph.ijb7(FVz4);
            rightMinDistances = graph.ijb7(QVzQ);

            // When no provider exists, QjrG returns 0 immediately without reading any node.
            hasData = leftMinDistances != null || rightMinDistances != null || leftBorders != null || rightBorders != null;
        }

        public virtual void TjeK(LqyC graph, TVhJ layers, pVhg layoutData) {
            leftMinDistances = null;
            rightMinDistances = null;
            leftBorders = null;
            rightBorders = null;
            hasData = false;
        }

        public virtual double QjrG(LqyC graph, UVhs context, pVhg layoutData, rAp6 leftNode, rAp6 rightNode) {
            if (!hasData) {
                return 0;
            }
            // The left border value is read from the right node and the right border value from
            // the left node, so the two borders facing the gap are added.
            double leftBorder = (leftBorders != null && rightNode != null ? leftBorders.GetDouble(rightNode) : 0);
            double rightBorder = (rightBorders != null && leftNode != null ? rightBorders.GetDouble(leftNode) : 0);
            // Example: borders 3 and 4 with minimum distances 5 and 2 give max(3 + 4, max(5, 2)) =
            // 7; a missing provider or missing node contributes 0.
            double minDistance = Math.Max((leftMinDistances != null && rightNode != null ? leftMinDistances.GetDouble(rightNode) : 0), (rightMinDistances != null && leftNode != null ? rightMinDistances.GetDouble(leftNode) : 0));
            return Math.Max(leftBorder + rightBorder, minDistance);
        }
    }
}
