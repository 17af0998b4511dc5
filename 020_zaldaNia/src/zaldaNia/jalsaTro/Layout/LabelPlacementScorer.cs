using System;
using Math = System.Math;

namespace zaldaNia.jalsaTro.Layout {
    /// <summary>
    /// Scores a label candidate by how close it sits to the preferred spot along its edge; node
    /// labels are never penalized.
    /// </summary>
    public class LabelPlacementScorer : ILabelProfitModel {
        
        public virtual double CalculateProfit(PlacedLabel candidate) {
            object candidateOwner = candidate.Owner;
            if (candidateOwner is INodeWithLabels) {
                return 1;
            }
            else {
                ILabelLayout edgeLabelLayout = ((ILabelLayout)(candidateOwner));
                sbyte edgeLabelAnchoring = ((sbyte)(edgeLabelLayout.PlacementSettings.PlaceAlongEdge));
                object labelModelObj = edgeLabelLayout.LabelModel;
                // Stays 0, the path start, when the label model is neither of the two handled
                // below.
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
                if ((labelModelObj is EdgeLabelModel)) {
                    object paramObj = candidate.Parameter;
                    EdgeLabelModel.EdgeLabelParameter modelParam = ((EdgeLabelModel.EdgeLabelParameter)(paramObj));
                    labelPosOnEdge = modelParam.AbsRatio;
                }
                if ((labelModelObj is CandidateLabelModel2)) {
                    object paramObj = candidate.Parameter;
                    int position = MathUtils.ToInt32(((IConvertible)(((int?)(paramObj)))));
                    // Three position codes map to each of near-source, middle and near-target; any
                    // other code leaves the position at 0.
                    switch (position) {
                        case 1:
                            
                        case 8:
                            
                        case 64:
                            // 0.05 and 0.95 rather than 0 and 1, so end candidates score just
                            // below a perfect match against an end anchoring.
                            labelPosOnEdge = 0.05;
                            break;
                        case 2:
                            
                        case 16:
                            
                        case 128:
                            labelPosOnEdge = 0.5;
                            break;
                        case 4:
                            
                        case 32:
                            
                        case 256:
                            labelPosOnEdge = 0.95;
                            break;
                    }
                }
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
