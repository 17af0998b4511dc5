/*
 * Picks the label model parameter whose placed geometry best matches a requested oriented
 * rectangle. Candidates come from a descriptor provider. The core method scores each candidate
 * through Distance and keeps the lowest score. A null result falls back to the model's default
 * parameter.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;

#nullable enable
namespace zxGs
{
    public class WgQK : Sxs8
    {

        [NotNull]
        public ILabelModelParameter GetBestConformingCandidate([NotNull] ILabel label, [NotNull] ILabelModel model, [NotNull] IOrientedRectangle layout)
        {
            // Null here means no candidate scored below double.MaxValue, for example when
            // GetCandidates yields an empty sequence.
            var parameter = GetBestConformingCandidateCoreAccountingForRelatedNodesLabel(label, layout, GetCandidates(label, model));
            return parameter ?? model.CreateDefaultParameter();
        }

        [CanBeNull]

        public ILabelModelParameter GetBestConformingCandidateCoreAccountingForRelatedNodesLabel([NotNull] ILabel label, [NotNull] IOrientedRectangle layout, [NotNull] IEnumerable<ILabelModelParameter> layoutParameters)
        {
            ILabelModelParameter? result = null;
            var minDistance = double.MaxValue;
            foreach (var layoutParameter in layoutParameters)
            {
                var distance = Distance(label, layoutParameter, layout);
                // The strict comparison keeps the first candidate on ties, and a NaN distance
                // never wins.
                if (!(distance < minDistance))
                {
                    continue;
                }

                minDistance = distance;
                result = layoutParameter;
            }

            return result;
        }


        [NotNull]
        protected virtual IEnumerable<ILabelModelParameter> GetCandidates([NotNull] ILabel label, [NotNull] ILabelModel model)
        {
            // The label's own provider is consulted only when the requested model is the label's
            // current model; otherwise, or when the label offers none, the model's provider is
            // used.
            if (model == label.LayoutParameter.Model)
            {
                // *visualization* best label candidate when layout model matches
#pragma warning disable CS0618
                if (label.Lookup(typeof(ILabelCandidateDescriptorProvider)) is ILabelCandidateDescriptorProvider provider)
                {
                    return provider.GetCandidateDescriptors(label, model);
                }
#pragma warning restore CS0618
            }

            // *layout* best label candidate is determined taking all model's candidates into account
#pragma warning disable CS0618
            if (model.Lookup(typeof(ILabelCandidateDescriptorProvider)) is ILabelCandidateDescriptorProvider p)
            {
#pragma warning restore CS0618
                return p.GetCandidateDescriptors(label, model);
            }

            // With no provider found there are no candidates, so GetBestConformingCandidate
            // returns the model's default parameter.
            return EmptyArray<ILabelModelParameter>.Instance;
        }


        protected virtual double Distance([NotNull] ILabel label, [NotNull] ILabelModelParameter layoutParameter, [NotNull] IOrientedRectangle layout)
        {
            var parameterLayout = layoutParameter.Model.GetGeometry(label, layoutParameter);
            return Distance(parameterLayout, layout);
        }


        protected double Distance([NotNull] IOrientedRectangle rectangle1, [NotNull] IOrientedRectangle rectangle2)
        {
            // For unit up vectors the penalty is 0 when they are parallel or opposite and 1 when
            // perpendicular; a perpendicular pair with rectangle2 20 wide and 10 high adds 0.05 *
            // 1 * 30 = 1.5.
            var penaltyOrientation = 1.0 - Math.Abs(rectangle1.UpX * rectangle2.UpX + rectangle1.UpY * rectangle2.UpY);
            return 0.05 * penaltyOrientation * (rectangle2.Width + rectangle2.Height) + RectanglePosition.GetMinXY(rectangle1).HeuristicDistance(RectanglePosition.GetMinXY(rectangle2));
        }

        [NotNull]
        public static readonly WgQK Instance = new WgQK();
    }
}
