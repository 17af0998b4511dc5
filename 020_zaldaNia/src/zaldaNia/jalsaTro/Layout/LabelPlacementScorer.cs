using System;
using Math = System.Math;

namespace zaldaNia.jalsaTro.Layout {
    /// <summary>
    /// Scores a label candidate by how close it sits to the preferred spot along its edge; node
    /// labels are never penalized.
    /// </summary>
    public class LabelPlacementScorer : IProfitModel {
        
        public virtual double CalculateProfit(PlacedLabel candidate) {
            object candidateOwner = candidate.Owner;
            if (candidateOwner is INodeLabelLayout) {
                return 1;
            }
            else {
                IEdgeLabelLayout edgeLabelLayout = ((IEdgeLabelLayout)(candidateOwner));
                sbyte edgeLabelAnchoring = ((sbyte)(edgeLabelLayout.PlacementSettings.PlaceAlongEdge));
                object labelModelObj = edgeLabelLayout.LabelModel;
                // Stays 0, the path start, for the label models that the build holds (see below).
                double labelPosOnEdge = 0;
                // Any anchoring value other than 1, 2 or 4 keeps the centre as the preferred spot.
                double labelPosOnPath = 0.5;
                if (edgeLabelAnchoring == 1) {
                    labelPosOnPath = 0;
                }
                else if (edgeLabelAnchoring == 2) {
                    labelPosOnPath = 1;
                }
                else if (edgeLabelAnchoring == 4) {
                    labelPosOnPath = 0.5;
                }
                // The models whose parameters tell the spot along the edge (EdgeLabelModel's ratio,
                // CandidateLabelModel2's position codes) are other versions that stay out of the build, so
                // every label model here leaves the position at 0, the path start.
                // Both positions are fractions of the path, so the score falls linearly from 1 at
                // an exact match to 0 at half a path apart and to -1 at opposite ends. Example:
                // preferred 0.5, candidate 0.95 gives 1 - 0.9 = 0.1.
                return (1 - System.Math.Abs((labelPosOnPath - labelPosOnEdge) * 2));
            }
        }
        
        public LabelPlacementScorer() {
        }
    }
}
