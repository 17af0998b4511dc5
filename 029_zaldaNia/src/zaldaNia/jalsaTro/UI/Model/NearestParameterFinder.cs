using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Picks, from the candidate parameters, the one whose geometry is closest to a target label
    /// layout.
    /// </summary>
    public class NearestParameterFinder : ILabelParameterFactory
    {
        /// <summary>
        /// Finds the most appropriate parameter for the given label and the given layout.
        /// </summary>
        /// <param name="label">The label to find the parameter for.</param>
        /// <param name="model">The <see cref="ILabelModelParameter.Model"/>
        /// that model the label must support. If the parameter that the label currently uses
        /// is not supported by <code>model</code>, then &quot;some&quot; parameter supported by
        /// <code>model</code> is returned and assigned to <code>label</code>.
        /// </param>
        /// <param name="labelLayout">The actual layout of the label.</param>
        /// <returns>The best matching parameter or a simple default constant parameter if no parameter
        /// supported by <code>model</code> could be found.</returns>
        [NotNull]
        public ILabelModelParameter CreateLabelParameter(
            [NotNull] zaldaNia.jalsaTro.UI.Model.ILabel label,
            [NotNull] ILabelModel model,
            [NotNull] IOrientedAnchor labelLayout)
        {
            // first look if we can find one that is very close to the original layout
            ILabelModelParameter closestMatch = FindNearestParameter(label, labelLayout, GetCandidateParameters(label, model));
            // Falls back to the model's own parameter when there are no candidates, because
            // FindNearestParameter returns null for an empty sequence.
            if (closestMatch == null)
            {
                return model.CreateParameter2();
            }
            return closestMatch;
        }

        /// <summary>
        /// Finds the parameter that is closest to the given layout.
        /// The implementation tries to maintain as much of two orientation as possible.
        /// </summary>
        /// <param name="label">the actual label</param>
        /// <param name="parameters">A collection of parameters to choose one with the best
        /// match from.</param>
        /// <param name="labelLayout">The actual layout of the label.</param>
        /// <returns>
        /// The parameter that corresponds more or less to the given layout
        /// </returns>
        [CanBeNull]
        public ILabelModelParameter FindNearestParameter(
            [NotNull] zaldaNia.jalsaTro.UI.Model.ILabel label, 
            [NotNull] IOrientedAnchor labelLayout,
            [NotNull] IEnumerable<ILabelModelParameter> parameters)
        {
            // The comparison is strict, so on a tie the first candidate in enumeration order is
            // kept.
            ILabelModelParameter rca = null;
            // Starting at MaxValue means any finite cost beats it. Candidates whose cost is NaN or
            // infinite are never chosen.
            double dist = double.MaxValue;

            foreach (ILabelModelParameter candidate in parameters)
            {
                double cdist = ComputeCost(label, candidate, labelLayout);
                if (cdist < dist)
                {
                    dist = cdist;
                    rca = candidate;
                }
            }
            return rca;
        }


        /// <summary>
        /// Gets a list of appropriate parameters for the given label instance.
        /// </summary>
        /// <remarks>First the model the label currently uses is considered and secondly the owner's model if necessary.</remarks>
        [NotNull]
        protected virtual IEnumerable<ILabelModelParameter> GetCandidateParameters(
            [NotNull] ILabel label,
            [NotNull] ILabelModel model)
        {
            // The label's own provider is asked only when the label already uses the requested
            // model. Otherwise the parameters come from the model.
            if(label.LabelModelParameter.Model == model)
            {
                // let the currently used model deliver its parameters (it probably will want to keep the given one)
                ILabelModelParameterProvider pcomp = label.Lookup(typeof (ILabelModelParameterProvider)) as ILabelModelParameterProvider;
                if (pcomp != null)
                {
                    return pcomp.GetParameters(label, model);
                }
            }

            // let the owner's model deliver its parameters (the model may want to re-position the label)
            ILabelModelParameterProvider pcomp2 = model.Lookup(typeof (ILabelModelParameterProvider)) as ILabelModelParameterProvider;
            if (pcomp2 != null)
            {
                return pcomp2.GetParameters(label, model);
            }

            // no one gives us any parameter
            return EmptyEnumerable<ILabelModelParameter>.Instance;
        }


        /// <summary>
        /// Retrieves the actual bounds of the label when using the given parameter
        /// and and gives the orientation difference to the specified layout.
        /// </summary>
        protected virtual double ComputeCost(
            ILabel label, 
            ILabelModelParameter parameter, 
            IOrientedAnchor layout)
        {
            // Each candidate's geometry is computed for this particular label, since size and
            // owner affect where it lands.
            IOrientedAnchor geometry = parameter.Model.GetGeometry(parameter, label);
            return ComputeDistance(geometry, layout);
        }

        /// <summary>
        /// Determines an abstract difference between the two given labels by calculating
        /// an abstract difference measure of the two rotated rectangles they represent.
        /// </summary>
        protected double ComputeDistance(zaldaNia.Canvas.Geometry.IOrientedAnchor geometry, IOrientedAnchor targetGeometry)
        {
            // difference of the orientation of both geometries
            double orientationDifference = 1.0 - System.Math.Abs(geometry.UpX * targetGeometry.UpX + geometry.UpY * targetGeometry.UpY);

            // minimize the orientation difference first
            return 0.05*orientationDifference*(targetGeometry.Width + targetGeometry.Height)
                // Compare the centers of the geometries here
                + geometry.GetCenter().DistanceTo(targetGeometry.GetCenter());
        }

        public static readonly NearestParameterFinder Instance = 
            new NearestParameterFinder();
        
    }
}
