using System;

namespace qAP9
{
    /// <summary>
    /// Adjusts label descriptors to the orientation of a layout, centers labels in a given direction
    /// and restores the original descriptors afterwards.
    /// </summary>
    public class NAB6
    {
        // Original descriptors of the labels changed by djM5.
        private readonly Vqa3 originalDescriptors = new Vqa3();
        // Original descriptors and center directions of the labels changed by cjMW.
        private readonly Vqa3 centeringInfos = new Vqa3();

        /// <summary>
        /// Whether a label is being centered, in which case the orientation support key is queried first.
        /// </summary>
        private bool centeringLabel;

        /// <summary>
        /// Returns the layout orientation for the given graph.
        /// </summary>
        private sbyte GetOrientation(zaldaNia.Algorithms.Graph graph)
        {
            zAM9 configuration = GetConfiguration(graph);
            return configuration != null ? (sbyte) configuration.JjMQ : (sbyte) 0;
        }

        /// <summary>
        /// Returns whether labels are mirrored for the orientation of the given graph.
        /// </summary>
        private bool IsMirrored(zaldaNia.Algorithms.Graph graph)
        {
            zAM9 configuration = GetConfiguration(graph);
            return configuration != null && configuration.MjNR(configuration.JjMQ);
        }

        /// <summary>
        /// Returns the orientation configuration registered for the graph.
        /// </summary>
        private zAM9 GetConfiguration(zaldaNia.Algorithms.Graph graph)
        {
            if (centeringLabel)
            {
                IDataProvider supportProvider = graph.ijb7(orientationSupportKey);
                if (supportProvider != null)
                {
                    return (zAM9) supportProvider.Get(graph);
                }
            }

            IDataProvider provider = graph.ijb7(orientationKey);
            return provider != null ? (zAM9) provider.Get(graph) : null;
        }

        /// <summary>
        /// Stores the current descriptors of all edge labels and replaces them
        /// with unambiguous ones.
        /// </summary>
        /// <param name="graph">
        /// graph whose edge labels are changed.
        /// </param>
        public virtual void djM5([NotNull] zaldaNia.Algorithms.Graph graph)
        {
            IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
            if (labelProvider != null)
            {
                zaldaNia.Algorithms.Edge edge;
                for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
                {
                    edge = cursor.SjnK;
                    YlAN[] labels = (YlAN[]) labelProvider.Get(edge);
                    if (labels == null)
                    {
                        continue;
                    }

                    int index = 0;
                    while (index < labels.Length)
                    {
                        YlAN label = labels[index];
                        YlRY descriptor = label.mj2H;
                        YlRY adjusted = RjMg(descriptor);
                        originalDescriptors.a(label, descriptor);
                        label.mj2H = adjusted;
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// If <see cref="M:qAP9.NAB6.djM5(zaldaNia.Algorithms.Graph)"/> was called before,
        /// calling this method restores the original descriptors of the edge labels.
        /// </summary>
        /// <param name="graph">
        /// graph whose edge labels are restored.
        /// </param>
        public virtual void tjMo([NotNull] zaldaNia.Algorithms.Graph graph)
        {
            IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
            if (labelProvider != null)
            {
                zaldaNia.Algorithms.Edge edge;
                for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
                {
                    edge = cursor.SjnK;
                    YlAN[] labels = (YlAN[]) labelProvider.Get(edge);
                    if (labels == null)
                    {
                        continue;
                    }

                    int index = 0;
                    while (index < labels.Length)
                    {
                        YlAN label = labels[index];
                        YlRY descriptor = (YlRY) originalDescriptors.b(label);
                        label.mj2H = descriptor;
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Sets a label's new descriptor according to the layout orientation
        /// and centers the label in a given direction.
        /// </summary>
        /// <param name="graph">
        /// graph to retrieve the orientation from.
        /// </param>
        /// <param name="label">
        /// the label in question.
        /// </param>
        /// <param name="segmentDirection">
        /// the direction to set this new descriptor and center to.
        /// </param>
        public virtual void cjMW(
            [NotNull] zaldaNia.Algorithms.Graph graph,
            [NotNull] YlAN label, 
            [NotNull] hqSe segmentDirection)
        {
            if (centeringInfos.c(label))
            {
                return;
            }

            centeringLabel = true;
            YlRY descriptor = label.mj2H;
            hqSe centerDirection = GetCenterDirection(graph, segmentDirection);
            var info = new CenteringInfo(descriptor, centerDirection);
            centeringInfos.a(label, info);
            YlRY unambiguous = RjMg(descriptor);

            YlRY rotated = CreateRotatedDescriptor(graph, unambiguous, centerDirection);
            label.mj2H = rotated;
            oABE(label, segmentDirection);
            centeringLabel = false;
        }

        /// <summary>
        /// Takes a descriptor and returns a derived, unambiguous descriptor.
        /// </summary>
        /// <param name="ambiguous">
        /// the ambiguous descriptor to retrieve the unambiguous one from.
        /// </param>
        /// <returns>
        /// The new descriptor derived from the ambiguous one.
        /// </returns>
        [NotNull]
        protected virtual YlRY RjMg([NotNull] YlRY ambiguous)
        {
            YlRY descriptor = new YlRY(ambiguous);
            if (ambiguous.sjfe())
            {
                descriptor.pjfl((DqQL) 4);
            }
            else if (ambiguous.AjfM())
            {
                descriptor.pjfl((DqQL) 8);
            }
            else if (ambiguous.sjf7())
            {
                descriptor.pjfl((DqQL) 16);
            }
            else if (ambiguous.KjfB())
            {
                descriptor.pjfl((DqQL) 1);
            }
            else
            {
                descriptor.pjfl((DqQL) 2);
            }

            if (ambiguous.Ljfx())
            {
                descriptor.qjfG((DqQL) 32);
            }
            else if (ambiguous.Ujfc())
            {
                descriptor.qjfG((DqQL) 64);
            }
            else
            {
                descriptor.qjfG((DqQL) (-128));
            }

            if (ambiguous.Jjf8())
            {
                descriptor.rjfY((Aqzd) 1);
            }
            else if (ambiguous.Ejff())
            {
                descriptor.rjfY((Aqzd) 2);
            }
            else
            {
                descriptor.rjfY((Aqzd) 4);
            }

            if (ambiguous.LjfJ())
            {
                descriptor.SetAngleReference((AngleReference) 2);
            }
            else
            {
                descriptor.SetAngleReference(AngleReference.Absolute);
            }

            if (ambiguous.vjfC())
            {
                descriptor.pjfp((vqzX) 1);
            }
            else
            {
                descriptor.pjfp((vqzX) 2);
            }

            if (ambiguous.Bjfn())
            {
                descriptor.njfF(pqzC.None);
            }
            else
            {
                descriptor.njfF((pqzC) 2);
            }

            return descriptor;
        }

        /// <summary>
        /// This method will revert a label back to its original descriptor after placement.
        /// </summary>
        /// <param name="graph">
        /// graph to retrieve the orientation from.
        /// </param>
        /// <param name="label">
        /// the label in question.
        /// </param>
        public virtual void QjMX(
            [NotNull] zaldaNia.Algorithms.Graph graph, 
            [NotNull] YlAN label)
        {
            fhpl preferredOffset = label.zj8T.NYl1;
            fhpl adjustedOffset = AdjustOffset(graph, preferredOffset);
            CenteringInfo info = (CenteringInfo) centeringInfos.b(label);
            if (info != null)
            {
                label.mj2H = RjMg(info.Descriptor);
                oABE(label, info.Direction);
                label.mj2H = info.Descriptor;
                centeringInfos.a(label);
            }

            label.zj8T.NYl1 = adjustedOffset;
        }

        /// <summary>
        /// Returns a new descriptor describing a label that's rotated according to the orientation
        /// the graph is drawn with.
        /// </summary>
        /// <param name="graph">
        /// graph to retrieve the orientation from.
        /// </param>
        /// <param name="unambiguous">
        /// unambiguous descriptor to rotate.
        /// </param>
        /// <param name="segmentDirection">
        /// the direction to rotate to.
        /// </param>
        /// <returns>
        /// a new descriptor based on <c>unambiguous</c>.
        /// </returns>
        private YlRY CreateRotatedDescriptor(
            zaldaNia.Algorithms.Graph graph,
            YlRY unambiguous,
            hqSe segmentDirection)
        {
            YlRY rotated = new YlRY(unambiguous);
            sbyte side = GetRotatedSide(graph, unambiguous, segmentDirection);
            rotated.qjfG((DqQL) side);
            rotated.rjfY((Aqzd) 1);
            double angle = GetRotatedAngle(graph, unambiguous, segmentDirection);
            if (unambiguous.Gjf5())
            {
                if (rotated.ajft())
                {
                    angle = 0.0 - angle;
                }

                if (rotated.ljfa())
                {
                    angle += Math.PI;
                }
            }

            rotated.hjay = angle;
            rotated.SetAngleReference((AngleReference) 2);
            rotated.pjfp((vqzX) 1);
            rotated.njfF(pqzC.None);
            return rotated;
        }

        /// <summary>
        /// Calculates the side of the edge the rotated label is placed on.
        /// </summary>
        /// <param name="graph">
        /// graph to retrieve the orientation from.
        /// </param>
        /// <param name="unambiguous">
        /// unambiguous descriptor to rotate.
        /// </param>
        /// <param name="segmentDirection">
        /// the direction to rotate to.
        /// </param>
        /// <returns>
        /// the side for the rotated descriptor.
        /// </returns>
        private sbyte GetRotatedSide(
            zaldaNia.Algorithms.Graph graph, 
            YlRY unambiguous,
            hqSe segmentDirection)
        {
            sbyte side = (sbyte) unambiguous.LjfR();
            if (unambiguous.Ejff()
                && (segmentDirection == hqSe.nqSg || segmentDirection == hqSe.Left))
            {
                side = InvertSide(side);
            }
            else if (unambiguous.yjfZ()
                     && (segmentDirection == hqSe.nqSg || segmentDirection == hqSe.Right))
            {
                side = InvertSide(side);
            }

            if (IsMirrored(graph))
            {
                side = InvertSide(side);
            }

            return side;
        }

        /// <summary>
        /// Calculates the angle up to which the label should be rotated.
        /// </summary>
        /// <param name="graph">
        /// graph to retrieve the orientation from.
        /// </param>
        /// <param name="unambiguous">
        /// unambiguous descriptor to rotate.
        /// </param>
        /// <param name="segmentDirection">
        /// the direction to rotate to.
        /// </param>
        /// <returns>
        /// the rotation angle.
        /// </returns>
        private double GetRotatedAngle(zaldaNia.Algorithms.Graph graph, YlRY unambiguous, hqSe segmentDirection)
        {
            double angle = unambiguous.hjay;
            if (unambiguous.LjfJ())
            {
                angle += 0.0;
            }
            else if (segmentDirection == hqSe.Right)
            {
                angle += 0.0;
            }
            else if (segmentDirection == hqSe.nqSg)
            {
                angle += 4.71238898038469;
            }
            else if (segmentDirection == hqSe.Left)
            {
                angle += Math.PI;
            }
            else if (segmentDirection == hqSe.cqSx)
            {
                angle += 1.5707963267948966;
            }

            if (IsMirrored(graph))
            {
                angle = Math.PI - angle;
            }

            return angle;
        }

        /// <summary>
        /// Modifies the given offset value with respect to the orientation of the graph.
        /// </summary>
        /// <param name="graph">
        /// layout graph to retrieve the orientation for.
        /// </param>
        /// <param name="offset">
        /// The offset to modify.
        /// </param>
        /// <returns>
        /// A possibly modified offset.
        /// </returns>
        private fhpl AdjustOffset(zaldaNia.Algorithms.Graph graph, fhpl offset)
        {
            sbyte orientation = GetOrientation(graph);
            if (IsMirrored(graph))
            {
                switch (orientation)
                {
                    case 0:
                        return new fhpl(0.0 - offset.X, offset.Y);
                    case 1:
                        return new fhpl(offset.Y, offset.X);
                    case 2:
                        return new fhpl(offset.X, 0.0 - offset.Y);
                    case 3:
                        return new fhpl(0.0 - offset.Y, 0.0 - offset.X);
                }
            }
            else
            {
                switch (orientation)
                {
                    case 1:
                        return new fhpl(offset.Y, 0.0 - offset.X);
                    case 2:
                        return new fhpl(0.0 - offset.X, 0.0 - offset.Y);
                    case 3:
                        return new fhpl(0.0 - offset.Y, offset.X);
                }
            }

            return offset;
        }

        /// <summary>
        /// Returns the direction a label is centered in with respect to the orientation of the graph.
        /// </summary>
        /// <param name="graph">
        /// graph to retrieve the orientation from.
        /// </param>
        /// <param name="segmentDirection">
        /// the direction to convert.
        /// </param>
        /// <returns>
        /// A segment direction depending on the orientation.
        /// </returns>
        private hqSe GetCenterDirection(zaldaNia.Algorithms.Graph graph, hqSe segmentDirection)
        {
            hqSe direction = segmentDirection;
            if (IsMirrored(graph) && segmentDirection.Horizontal)
            {
                direction = segmentDirection.HqSk;
            }

            switch (GetOrientation(graph))
            {
                case 0:
                    return direction;
                case 1:
                    return direction.iqSN;
                case 2:
                    return direction.HqSk;
                case 3:
                    return direction.UqSi;
            }

            return null;
        }

        /// <summary>
        /// Changes a segment direction relative to the layout orientation.
        /// </summary>
        /// <param name="direction">
        /// this segment direction shall be converted.
        /// </param>
        /// <param name="d">
        /// the layout orientation.
        /// </param>
        /// <param name="e">
        /// the label mirroring flags.
        /// </param>
        /// <returns>
        /// a segment direction depending on the layout orientation.
        /// </returns>
        [NotNull]
        public static hqSe fABv([NotNull] hqSe direction, YqQ4 d, Wqzp e)
        {
            hqSe result = direction;
            if (yABB(d, e) && direction.Horizontal)
            {
                result = direction.HqSk;
            }

            switch ((sbyte) d)
            {
                case 0:
                    return result;
                case 1:
                    return result.iqSN;
                case 2:
                    return result.HqSk;
                case 3:
                    return result.UqSi;
            }

            return null;
        }

        /// <summary>
        /// Whether the mirroring flags <c>e</c> mirror labels for the layout orientation <c>d</c>.
        /// </summary>
        /// <param name="d">
        /// the layout orientation to test.
        /// </param>
        /// <param name="e">
        /// the label mirroring flags to test.
        /// </param>
        /// <returns>
        /// whether labels are mirrored for the given orientation.
        /// </returns>
        public static bool yABB(YqQ4 d, Wqzp e)
        {
            switch ((sbyte)d)
            {
                case 1:
                    return (e & (Wqzp) 8) != 0;
                case 2:
                    return (e & (Wqzp) 4) != 0;
                case 3:
                    return (e & (Wqzp) 2) != 0;
                case 0:
                    return (e & (Wqzp) 1) != 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Inverts the given side value.
        /// </summary>
        /// <param name="modelEdge">
        /// the side to invert.
        /// </param>
        /// <returns>
        /// the inverted side.
        /// </returns>
        private sbyte InvertSide(sbyte modelEdge)
        {
            if (modelEdge == -128)
            {
                return 64;
            }

            if (modelEdge == 64)
            {
                return -128;
            }

            return 32;
        }

        /// <summary>
        /// Centers a label in a given direction.
        /// </summary>
        /// <param name="label">
        /// the label to center in a certain direction
        /// </param>
        /// <param name="segmentDirection">
        /// the direction to center the label in.
        /// </param>
        public static void oABE([NotNull] YlAN label, [NotNull] hqSe segmentDirection)
        {
            nhpx offset = zABe(label.mj2H, segmentDirection);
            nhmK layout = label.zj8T;
            layout.UYve(offset.X, offset.Y);
            label.zj8T = layout;
        }

        /// <summary>
        /// Creates the offset for a label in a given direction.
        /// </summary>
        /// <param name="descriptor">
        /// the descriptor to query.
        /// </param>
        /// <param name="segmentDirection">
        /// the direction to calculate the offset to.
        /// </param>
        /// <returns>
        /// the offset for a given direction.
        /// </returns>
        [NotNull]
        public static nhpx zABe([NotNull] YlRY descriptor, [NotNull] hqSe segmentDirection)
        {
            double directionAngle = 0.0;
            if (descriptor.UjfW())
            {
                directionAngle = 0.0;
            }
            else if (hqSe.Right.Equals(segmentDirection))
            {
                directionAngle = 0.0;
            }
            else if (hqSe.nqSg.Equals(segmentDirection))
            {
                directionAngle = 1.5707963267948966;
            }
            else if (hqSe.Left.Equals(segmentDirection))
            {
                directionAngle = Math.PI;
            }
            else if (hqSe.cqSx.Equals(segmentDirection))
            {
                directionAngle = 4.71238898038469;
            }

            double labelAngle = descriptor.hjay;
            if (descriptor.Gjf5())
            {
                if (descriptor.ajft())
                {
                    labelAngle = 0.0 - labelAngle;
                }

                if (descriptor.ljfa())
                {
                    labelAngle -= Math.PI;
                }
            }

            return hAB2(directionAngle + labelAngle);
        }

        /// <summary>
        /// Returns a vector pointing in the direction of the given angle.
        /// </summary>
        /// <param name="d">
        /// The angle to create a vector for.
        /// </param>
        /// <returns>
        /// The offset vector for the given angle.
        /// </returns>
        [NotNull]
        public static nhpx hAB2(double d)
        {
            return new nhpx(Math.Sin(d), 0.0 - Math.Cos(d));
        }

        /// <summary>
        /// Aligns the side of a port label's descriptor depending on its original descriptor.
        /// </summary>
        /// <param name="portLabel">
        /// port label in question.
        /// </param>
        public virtual void GjMJ([NotNull] YlAN portLabel)
        {
            YlRY original = (YlRY) originalDescriptors.b(portLabel);
            if (original == null)
            {
                throw new InvalidOperationException("No original descriptor found.");
            }

            YlRY current = portLabel.mj2H;
            if (current.AjfM())
            {
                if (!original.Sjfb())
                {
                    current.pjfl((DqQL) 1);
                }
                else if (original.KjfB())
                {
                    current.pjfl((DqQL) 1);
                }
                else
                {
                    current.pjfl((DqQL) 2);
                }
            }
            else if (current.sjf7())
            {
                if (!original.KjfB())
                {
                    current.pjfl((DqQL) 2);
                }
                else if (original.Sjfb())
                {
                    current.pjfl((DqQL) 2);
                }
                else
                {
                    current.pjfl((DqQL) 1);
                }
            }

            CenteringInfo info = (CenteringInfo) centeringInfos.b(portLabel);
            if (info != null)
            {
                info.Descriptor.pjfl(current.gjfq());
            }
        }

        /// <summary>
        /// Key of the orientation configuration.
        /// </summary>
        private static readonly mhh5<zAM9> orientationKey = zAM9.FAMd;

        /// <summary>
        /// Key of the orientation configuration that is queried first while a label is centered.
        /// </summary>
        private static readonly mhh5<zAM9> orientationSupportKey = new mhh5<zAM9>(typeof(NAB6), "EdgeLabelOrientationSupport",
            "PreferredPlacementOrientationDpKey");

        /// <summary>
        /// Caches a label's original descriptor and center direction.
        /// </summary>
        private class CenteringInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="CenteringInfo" /> class.
            /// </summary>
            /// <param name="descriptor">The original descriptor.</param>
            /// <param name="direction">The center direction.</param>
            internal CenteringInfo(YlRY descriptor, hqSe direction)
            {
                Descriptor = descriptor;
                Direction = direction;
            }

            /// <summary>
            /// The label's original descriptor.
            /// </summary>
            internal readonly YlRY Descriptor;

            /// <summary>
            /// The direction the label is centered in.
            /// </summary>
            internal readonly hqSe Direction;
        }
    }
}
