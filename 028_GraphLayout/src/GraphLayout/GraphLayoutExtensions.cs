/*
 * Bridges graph objects to a layout engine in three ways. First, it runs a layout, either on a
 * bare graph or animated on a control through a LayoutRunner. Second, it wraps layer and sequence
 * constraint sets: the constructor registers the inner set's data map in the graph's mapper
 * registry, and Reset removes it again. Third, it converts label models and their parameters into
 * EdgeLabelPlacement descriptors. ToInternalLabelParameter picks a branch by model type, reads the
 * parameter's extension through GetExtension, and mostly ends in CreateLabelParam and
 * GetSidePlacement. Composite, wrapper and generic models recurse, and the two
 * CreateCompositeLabelParameterData overloads merge their children's results.
 */
namespace GraphLayout
{
    public static class GraphLayoutExtensions
    {
        /// <summary>
        /// Checks both required arguments and builds a LayoutRunner over the graph alone, with no
        /// control. It passes the optional layoutData straight to LayoutExecutor, so null is
        /// allowed there. Background-thread use is switched off before Start, and whatever Start
        /// returns is not kept.
        /// </summary>
        public static void ApplyLayout([GraphCore.NotNull] this GraphCore.IGraph graph, [GraphCore.NotNull] AlgorithmCore.ArchiveScope layout, [GraphCore.Nullable] LayoutBindingBase layoutData = null)
        {
            // Both checks run before any runner exists, so a null argument throws without anything
            // being created or started.
            if (graph == null)
            {
                throw new System.ArgumentNullException("graph");
            }
            if (layout == null)
            {
                throw new System.ArgumentNullException("layout");
            }

            LayoutRunner runner = new LayoutRunner(graph, layout);
            // Assigned even when null, so the runner's LayoutExecutor is always overwritten by
            // this call.
            runner.LayoutExecutor = layoutData;
            // Set ahead of Start, as every runner setting in this file is.
            runner.SetUseBackgroundThread(false);
            runner.Start();
        }

        /// <summary>
        /// Convenience form that forwards to AnimateLayoutWithDataAsync with null layout data, so
        /// the animated run gets no extra layout data.
        /// </summary>
        [GraphCore.NotNull]
        public static System.Threading.Tasks.Task AnimateLayoutAsync([GraphCore.NotNull] this zaldaNia.Controls.GraphControl graphControl, [GraphCore.NotNull] AlgorithmCore.ArchiveScope layout, System.TimeSpan animationDuration)
        {
            return AnimateLayoutWithDataAsync(graphControl, layout, animationDuration, null);
        }

        /// <summary>
        /// Runs the layout on the graph shown by the control, animated over animationDuration, with
        /// the viewport options set. The returned Task is the one produced by runner.Start, so
        /// callers can await the end of the run.
        /// </summary>
        [GraphCore.NotNull]
        public static System.Threading.Tasks.Task AnimateLayoutWithDataAsync([GraphCore.NotNull] this zaldaNia.Controls.GraphControl control,
            [GraphCore.NotNull] AlgorithmCore.ArchiveScope layout,
            System.TimeSpan animationDuration,
            [GraphCore.NotNull] LayoutBindingBase layoutData)
        {
            // Only control and layout are checked; layoutData arrives as null when called through
            // AnimateLayoutAsync.
            if (control == null)
            {
                throw new System.ArgumentNullException("control");
            }
            if (layout == null)
            {
                throw new System.ArgumentNullException("layout");
            }
            // The runner gets both the control and control.Graph, so the layout acts on whatever
            // graph the control currently shows.
            LayoutRunner runner = new LayoutRunner(control, control.Graph, layout);
            runner.LayoutExecutor = layoutData;
            // Duration and the three viewport flags below are all set before Start, in the same
            // way ApplyLayout sets its single flag.
            runner.Duration = animationDuration;
            runner.SetFitViewport(true);
            runner.SetCenterContent(true);
            runner.SetAutoFit(true);
            return runner.Start();
        }

        /// <summary>
        /// Builds no layout and starts nothing: it only packs the graph, the layout data and the
        /// duration into a GraphLayoutAnimation and returns it as an IAnimation for the caller to
        /// run.
        /// </summary>
        [GraphCore.NotNull]
        public static GraphCore.IAnimation CreateTimedLayoutOperation([GraphCore.NotNull] this GraphCore.IGraph graph, [GraphCore.NotNull] AlgorithmCore.GraphLayoutData layoutGraph, System.TimeSpan duration)
        {
            return new GraphLayoutAnimation(graph, layoutGraph, duration);
        }

        /// <summary>
        /// Creating the wrapper has a side effect on the graph. Its constructor registers a mapper
        /// under LayerConstraintsDpKey, which stays in place until Reset is called on the returned
        /// object.
        /// </summary>
        [GraphCore.NotNull]
        [System.Obsolete("Instead of creating a layer constraint factory directly, the LayerConstraintFactory property of HierarchicLayoutData should be used.")]
        public static AlgorithmCore.LayerConstraintSet CreateLayerConstraintFactory([GraphCore.NotNull] this AlgorithmCore.LayoutFactory layout, [GraphCore.NotNull] GraphCore.IGraph graph)
        {
            return new GraphLayoutExtensions.LayerConstraintFactoryWrapper(layout, graph);
        }

        /// <summary>
        /// Forwards every call to the inner constraint set. The only added behaviour is in the
        /// constructor, which adds the graph mapper, and in Reset, which removes it, tying the
        /// mapper's lifetime to this object.
        /// </summary>
        sealed class LayerConstraintFactoryWrapper : AlgorithmCore.LayerConstraintSet
        {
            /// <summary>
            /// Created by the layout factory with a null argument; this wrapper owns it and is the
            /// only holder of it in this file.
            /// </summary>
            readonly AlgorithmCore.LayerConstraintSet layerConstraints;
            /// <summary>
            /// Kept only so Reset can reach the same mapper registry the constructor wrote to.
            /// </summary>
            readonly GraphCore.IGraph graph;

            public LayerConstraintFactoryWrapper(AlgorithmCore.LayoutFactory hierarchicLayout, GraphCore.IGraph graph)
            {
                // The inner set must exist before the next line, because the mapper being
                // registered is that set's own data map.
                layerConstraints = hierarchicLayout.CreateLayerConstraints(null);
                GraphCore.MapFactory.AddMapper<object, object>(graph.GetMapperRegistry(), AlgorithmCore.LayoutFactory.LayerConstraintsDpKey, layerConstraints.GetDataMap());
                this.graph = graph;
            }

            public object GetDataMap()
            {
                return layerConstraints.GetDataMap();
            }

            public void Reset()
            {
                // Undoes the constructor's registration first, then resets the inner set, so the
                // graph no longer exposes the constraint data under LayerConstraintsDpKey.
                graph.GetMapperRegistry().RemoveMapper(AlgorithmCore.LayoutFactory.LayerConstraintsDpKey);
                layerConstraints.Reset();
            }

            public AlgorithmCore.LayerConstraint GetValue(object node, object layerId)
            {
                return layerConstraints.GetValue(node, layerId);
            }

            /// <summary>
            /// Shorthand for the range variant with offset 0: GetValueAtIndex(n, id, 2) gives the
            /// same result as GetValueAtIndexRange(n, id, 2, 0).
            /// </summary>
            public AlgorithmCore.LayerConstraint GetValueAtIndex(object node, object layerId, int ratio)
            {
                return layerConstraints.GetValueAtIndexRange(node, layerId, ratio, 0);
            }

            public AlgorithmCore.LayerConstraint GetValueAtIndexRange(object node, object layerId, int ratio, int offset)
            {
                return layerConstraints.GetValueAtIndexRange(node, layerId, ratio, offset);
            }

            public AlgorithmCore.LayerConstraint Lookup(object node, object previous)
            {
                return layerConstraints.Lookup(node, previous);
            }

            public AlgorithmCore.LayerConstraint LookupAtIndex(object node, object previous, int ratio)
            {
                // Same pattern as GetValueAtIndex: the offset is fixed at 0 and the call goes to
                // the inner LookupAtIndexRange.
                return layerConstraints.LookupAtIndexRange(node, previous, ratio, 0);
            }

            public AlgorithmCore.LayerConstraint LookupAtIndexRange(object node, object previous, int ratio, int offset)
            {
                return layerConstraints.LookupAtIndexRange(node, previous, ratio, offset);
            }

            /// <summary>
            /// Find, Contains, Count and Remove below pass their arguments through unchanged and
            /// add no checks of their own.
            /// </summary>
            public AlgorithmCore.LayerConstraint Find(object edge1, object edge2)
            {
                return layerConstraints.Find(edge1, edge2);
            }

            public AlgorithmCore.LayerConstraint Contains(object node)
            {
                return layerConstraints.Contains(node);
            }

            public AlgorithmCore.LayerConstraint Count(object node)
            {
                return layerConstraints.Count(node);
            }

            public void Remove(object node)
            {
                layerConstraints.Remove(node);
            }
        }

        /// <summary>
        /// Sequence-constraint counterpart of CreateLayerConstraintFactory. It has the same side
        /// effect, registering a mapper under SequenceConstraintsDpKey that lasts until Reset on
        /// the returned wrapper.
        /// </summary>
        [System.Obsolete("Instead of creating a sequence constraint factory directly, the SequenceConstraintFactory property of HierarchicLayoutData should be used.")]
        [GraphCore.NotNull]
        public static AlgorithmCore.SequenceConstraintSet CreateSequenceConstraintFactory([GraphCore.NotNull] this AlgorithmCore.LayoutFactory layout, [GraphCore.NotNull] GraphCore.IGraph graph)
        {
            return new GraphLayoutExtensions.SequenceConstraintFactoryWrapper(layout, graph);
        }

        /// <summary>
        /// Same delegation pattern as LayerConstraintFactoryWrapper, but for sequence constraints:
        /// every member forwards, and only the constructor and Reset touch the graph's mapper
        /// registry.
        /// </summary>
        sealed class SequenceConstraintFactoryWrapper : AlgorithmCore.SequenceConstraintSet
        {
            readonly AlgorithmCore.SequenceConstraintSet sequenceConstraints;
            readonly GraphCore.IGraph graph;

            public SequenceConstraintFactoryWrapper(AlgorithmCore.LayoutFactory hierarchicLayout, GraphCore.IGraph graph)
            {
                // Created before registration for the same reason as in the layer wrapper: the
                // mapper added next is this set's data map.
                sequenceConstraints = hierarchicLayout.CreateSequenceConstraints(null);
                GraphCore.MapFactory.AddMapper<object, object>(graph.GetMapperRegistry(), AlgorithmCore.LayoutFactory.SequenceConstraintsDpKey, sequenceConstraints.GetDataMap());
                this.graph = graph;
            }

            public object GetDataMap()
            {
                return sequenceConstraints.GetDataMap();
            }

            public void Reset()
            {
                // Removes the mapper before clearing the inner set, mirroring the constructor's
                // registration.
                graph.GetMapperRegistry().RemoveMapper(AlgorithmCore.LayoutFactory.SequenceConstraintsDpKey);
                sequenceConstraints.Reset();
            }

            /// <summary>
            /// Set, Insert, RemoveAt and Delete forward their arguments unchanged to the inner set.
            /// </summary>
            public void Set(object node, object before)
            {
                sequenceConstraints.Set(node, before);
            }

            public void Insert(object node, object after)
            {
                sequenceConstraints.Insert(node, after);
            }

            public void RemoveAt(object node)
            {
                sequenceConstraints.RemoveAt(node);
            }

            public void Delete(object node)
            {
                sequenceConstraints.Delete(node);
            }
        }

        /// <summary>
        /// Picks a branch through a chain of type tests on the parameter's model, and the first
        /// match wins. Each branch reads the parameter's extension through GetExtension, which
        /// throws ArgumentException when the parameter doesn't convert to the expected extension
        /// type. Most branches end in CreateLabelParam. The nine-position and FreeLabelModel
        /// branches fill the placement directly. Composite, wrapper and generic models recurse on
        /// an inner parameter, and an unmatched model gives a default EdgeLabelPlacement.
        /// </summary>
        [GraphCore.NotNull]
        public static AlgorithmCore.EdgeLabelPlacement ToInternalLabelParameter([GraphCore.NotNull] this GraphCore.ILabelLayout parameter)
        {
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.EdgePathLabelModel)
            {
                zaldaNia.Graph.LabelModels.EdgePathLabelModel model = (zaldaNia.Graph.LabelModels.EdgePathLabelModel)parameter.GetModel();
                zaldaNia.Markup.Common.EdgePathLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.EdgePathLabelModelParameterExtension>(parameter);
                double ratio = extension.SegmentRatio;
                zaldaNia.Graph.LabelModels.EdgeSides side = extension.SideOfEdge;
                // Ratio is bucketed by half-open ranges: below 0.3 is AtSource, 0.3 up to below
                // 0.7 is AtCenter, and 0.7 or more is AtTarget. For example 0.29 gives AtSource,
                // 0.5 gives AtCenter and exactly 0.7 gives AtTarget.
                return CreateLabelParam(side, model.Distance, model.Offset, model.Angle, model.AutoRotation,
                    ratio < 0.3 ? AlgorithmCore.LabelPlacements.AtSource : ratio < 0.7 ? AlgorithmCore.LabelPlacements.AtCenter : AlgorithmCore.LabelPlacements.AtTarget);
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel)
            {
                zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel model = (zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel)parameter.GetModel();
                zaldaNia.Markup.Common.EdgeSegmentLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.EdgeSegmentLabelModelParameterExtension>(parameter);
                int index = extension.SegmentIndex;
                zaldaNia.Graph.LabelModels.PlaceAlongEdge place = extension.PlaceAlongEdge;
                zaldaNia.Graph.LabelModels.EdgeSides side = extension.SideOfEdge;
                // Any segment index above 0 forces AtCenter whatever the place is. At index 0,
                // place AtCenter gives AtCenter, AtSource gives AtSource, and every other place
                // gives AtTarget.
                return CreateLabelParam(side, model.Distance, model.Offset, model.Angle, model.AutoRotation,
                    index > 0 || place == zaldaNia.Graph.LabelModels.PlaceAlongEdge.AtCenter ? AlgorithmCore.LabelPlacements.AtCenter : (place == zaldaNia.Graph.LabelModels.PlaceAlongEdge.AtSource ? AlgorithmCore.LabelPlacements.AtSource : AlgorithmCore.LabelPlacements.AtTarget));
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.SmartEdgeLabelModel)
            {
                zaldaNia.Graph.LabelModels.SmartEdgeLabelModel model = (zaldaNia.Graph.LabelModels.SmartEdgeLabelModel)parameter.GetModel();
                zaldaNia.Markup.Common.SmartEdgeLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.SmartEdgeLabelModelParameterExtension>(parameter);
                double distance = extension.Distance;
                // The side comes from the sign of the distance, and only its magnitude reaches
                // CreateLabelParam, with offset 0. For example, distance -12 becomes LeftOfEdge at
                // 12, and distance 0 becomes OnEdge, which CreateLabelParam turns into distance 0.
                zaldaNia.Graph.LabelModels.EdgeSides side = distance == 0 ? zaldaNia.Graph.LabelModels.EdgeSides.OnEdge : (distance < 0 ? zaldaNia.Graph.LabelModels.EdgeSides.LeftOfEdge : zaldaNia.Graph.LabelModels.EdgeSides.RightOfEdge);
                double angle = model.Angle;
                bool autoRotation = model.AutoRotation;
                int index = extension.SegmentIndex;
                zaldaNia.Markup.Common.SliderParameterLocation location = extension.Location;
                // Placement along the edge: a segment index above 0 gives AtCenter; otherwise
                // FromSource gives AtSource and any other location gives AtTarget.
                return CreateLabelParam(side,
                    System.Math.Abs(distance), 0, angle, autoRotation,
                    index > 0 ? AlgorithmCore.LabelPlacements.AtCenter : (location == zaldaNia.Markup.Common.SliderParameterLocation.FromSource ? AlgorithmCore.LabelPlacements.AtSource : AlgorithmCore.LabelPlacements.AtTarget));
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel)
            {
                zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel model = (zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel)parameter.GetModel();
                zaldaNia.Markup.Common.NinePositionsEdgeLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.NinePositionsEdgeLabelModelParameterExtension>(parameter);
                AlgorithmCore.LabelPlacements placeAlongEdge, placements;
                // Each position maps to two values. The side is Above to LeftOfEdge, Centered to
                // OnEdge and Below to RightOfEdge; the along-edge part is Source, Center or
                // Target. The default label shares the TargetCentered arm, so any unlisted
                // position becomes OnEdge at AtTarget, and both variables are always assigned
                // before use.
                switch (extension.Position)
                {
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.SourceAbove:
                        placements = AlgorithmCore.LabelPlacements.LeftOfEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtSource;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.SourceCentered:
                        placements = AlgorithmCore.LabelPlacements.OnEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtSource;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.SourceBelow:
                        placements = AlgorithmCore.LabelPlacements.RightOfEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtSource;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.TargetAbove:
                        placements = AlgorithmCore.LabelPlacements.LeftOfEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtTarget;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.TargetCentered:
                    default:
                        placements = AlgorithmCore.LabelPlacements.OnEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtTarget;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.TargetBelow:
                        placements = AlgorithmCore.LabelPlacements.RightOfEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtTarget;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.CenterAbove:
                        placements = AlgorithmCore.LabelPlacements.LeftOfEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtCenter;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.CenterCentered:
                        placements = AlgorithmCore.LabelPlacements.OnEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtCenter;
                        break;
                    case zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel.Position.CenterBelow:
                        placements = AlgorithmCore.LabelPlacements.RightOfEdge;
                        placeAlongEdge = AlgorithmCore.LabelPlacements.AtCenter;
                        break;
                }
                // Built directly instead of through CreateLabelParam. The angle is always negated
                // and Absolute, whatever the model's AutoRotation, and model.Distance is used as
                // given even for centred positions, where CreateLabelParam would have used 0.
                AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
                result.SetAngle(-model.Angle);
                result.SetAngleReference(AlgorithmCore.AngleReference.Absolute);
                result.SetAngleRotationOnRightSide(AlgorithmCore.AngleRotationOnRightSide.Co);
                result.SetAngleOffsetOnRightSide(AlgorithmCore.AngleOffsetOnRightSide.None);
                result.SetDistanceToEdge(model.Distance);
                result.SetPlaceAlongEdge(placeAlongEdge);
                result.SetSideOfEdge(placements);
                result.SetSideReference(AlgorithmCore.SideReference.RelativeToEdgeFlow);
                return result;
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel)
            {
                zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel model = (zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel)parameter.GetModel();
                double angle = model.Angle;
                bool autoRotation = model.AutoRotation;
                zaldaNia.Markup.Common.BezierEdgePathLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.BezierEdgePathLabelModelParameterExtension>(parameter);
                zaldaNia.Graph.LabelModels.EdgeSides side;
                double distance = extension.Distance;
                bool absolute = extension.Absolute;
                // Same sign-to-side rule as the smart model: zero is OnEdge, negative is
                // LeftOfEdge, positive is RightOfEdge.
                if (distance == 0)
                {
                    side = zaldaNia.Graph.LabelModels.EdgeSides.OnEdge;
                }
                else if (distance < 0)
                {
                    side = zaldaNia.Graph.LabelModels.EdgeSides.LeftOfEdge;
                }
                else
                {
                    side = zaldaNia.Graph.LabelModels.EdgeSides.RightOfEdge;
                }
                double dist;
                // The distance is reduced when the extension is absolute or snapping is off, and
                // clamped at 0. With angle 0 it loses 7, otherwise 50 times the absolute sine of
                // the angle. For example, distance -30 at angle 0 gives LeftOfEdge at 23, while 30
                // at angle pi/2 gives 30 - 50 = -20, clamped to 0. With snapping on and a
                // non-absolute extension, the plain magnitude is kept.
                if (absolute || !model.AutoSnapping)
                {
                    dist = angle == 0
                        ? System.Math.Max(0, System.Math.Abs(distance) - 7)
                        : System.Math.Max(0, System.Math.Abs(distance) - 50 * System.Math.Abs(System.Math.Sin(angle)));
                }
                else
                {
                    dist = System.Math.Abs(distance);
                }
                double ratio = extension.Ratio;
                // Uses the same 0.3 / 0.7 ratio buckets as the path label model branch.
                AlgorithmCore.LabelPlacements placements = ratio < 0.3 ? AlgorithmCore.LabelPlacements.AtSource : (ratio < 0.7 ? AlgorithmCore.LabelPlacements.AtCenter : AlgorithmCore.LabelPlacements.AtTarget);
                return CreateLabelParam(side, dist, 0, angle, autoRotation, placements);
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel)
            {
                zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel model = (zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel)parameter.GetModel();
                double angle = model.Angle;
                bool autoRotation = model.AutoRotation;
                bool autoSnapping = model.AutoSnapping;
                zaldaNia.Markup.Common.BezierEdgeSegmentLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.BezierEdgeSegmentLabelModelParameterExtension>(parameter);
                zaldaNia.Graph.LabelModels.EdgeSides side;
                double distance = extension.Distance;
                if (distance == 0)
                {
                    side = zaldaNia.Graph.LabelModels.EdgeSides.OnEdge;
                }
                else if (distance < 0)
                {
                    side = zaldaNia.Graph.LabelModels.EdgeSides.LeftOfEdge;
                }
                else
                {
                    side = zaldaNia.Graph.LabelModels.EdgeSides.RightOfEdge;
                }
                double dist;
                // Here the reduction applies only when snapping is off, and the sine factor is 35
                // instead of 50. For example, distance 40 at angle pi/6 gives 40 - 35 * 0.5 =
                // 22.5; at angle 0 it gives 33.
                if (autoSnapping)
                {
                    dist = System.Math.Abs(distance);
                }
                else
                {
                    dist = angle == 0
                        ? System.Math.Max(0, System.Math.Abs(distance) - 7)
                        : System.Math.Max(0, System.Math.Abs(distance) - 35 * System.Math.Abs(System.Math.Sin(angle)));
                }

                int index = extension.SegmentIndex;
                zaldaNia.Graph.LabelModels.PlaceAlongEdge place = extension.PlaceAlongEdge;
                // A segment index above 0 gives AtCenter. At index 0 only place AtTarget gives
                // AtTarget, and every other place, AtCenter included, gives AtSource.
                AlgorithmCore.LabelPlacements placements = index > 0 ? AlgorithmCore.LabelPlacements.AtCenter : (place == zaldaNia.Graph.LabelModels.PlaceAlongEdge.AtTarget ? AlgorithmCore.LabelPlacements.AtTarget : AlgorithmCore.LabelPlacements.AtSource);
                return CreateLabelParam(side, dist, 0, angle, autoRotation, placements);
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.FreeEdgeLabelModel)
            {
                // EdgeRelativeAngle sets the sign below and is also passed as the autoRotation
                // flag to CreateLabelParam. In both cases the two negations cancel, so the final
                // angle equals extension.Angle. Only the angle reference differs:
                // RelativeToEdgeFlow or Absolute.
                bool edgeRelativeAngle = ((zaldaNia.Graph.LabelModels.FreeEdgeLabelModel)parameter.GetModel()).EdgeRelativeAngle;
                zaldaNia.Markup.Common.FreeEdgeLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.FreeEdgeLabelModelParameterExtension>(parameter);
                double angle = extension.Angle;
                if (!edgeRelativeAngle)
                {
                    angle = -angle;
                }
                double distance = extension.Distance;
                double ratio = extension.Ratio;
                AlgorithmCore.LabelPlacements placements = ratio < 0.3 ? AlgorithmCore.LabelPlacements.AtSource : (ratio < 0.7 ? AlgorithmCore.LabelPlacements.AtCenter : AlgorithmCore.LabelPlacements.AtTarget);
                zaldaNia.Graph.LabelModels.EdgeSides side = distance == 0 ? zaldaNia.Graph.LabelModels.EdgeSides.OnEdge : (distance < 0 ? zaldaNia.Graph.LabelModels.EdgeSides.LeftOfEdge : zaldaNia.Graph.LabelModels.EdgeSides.RightOfEdge);
                // A zero distance stays 0, and CreateLabelParam turns the matching OnEdge side
                // into 0 anyway. Otherwise the magnitude is reduced as in the segment branch, by 7
                // at angle 0 or by 35 times the absolute sine, and clamped at 0. For example, 10
                // at angle 0 gives 3, and -5 at angle 0 gives 0. The sine is unaffected by the
                // earlier negation of the angle.
                double dist = distance == 0 ? distance : System.Math.Max(0, angle == 0
                    ? System.Math.Abs(distance) - 7
                    : System.Math.Max(0, System.Math.Abs(distance) - 35 * System.Math.Abs(System.Math.Sin(angle))));

                return CreateLabelParam(side,
                    dist, 0, angle, edgeRelativeAngle, placements);
            }
            // Only the extension's angle is copied, without a sign change; the side, distance and
            // placement along the edge keep the defaults of a new EdgeLabelPlacement.
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.FreeLabelModel)
            {
                zaldaNia.Markup.Common.FixedLabelModelParameterExtension extension = GetExtension<zaldaNia.Markup.Common.FixedLabelModelParameterExtension>(parameter);
                AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
                result.SetAngle(extension.Angle);
                return result;
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.CompositeLabelModel)
            {
                // Composite and wrapper parameters hold an inner parameter, which is converted
                // recursively, so the result is whatever its own model's branch produces.
                return ToInternalLabelParameter(GetExtension<zaldaNia.Markup.Common.CompositeLabelModelParameterExtension>(parameter).Parameter);
            }
            if (parameter.GetModel() is zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel)
            {
                return ToInternalLabelParameter(GetExtension<zaldaNia.Markup.Common.DescriptorWrapperLabelModelParameterExtension>(parameter).Parameter);
            }
            if (parameter.GetModel() is GraphCore.GenericLabelModel)
            {
                // The model is converted through the converter found by ServiceLocator into a
                // GenericLabelModelExtension. Its Parameters list is indexed with the parameter's
                // Index, and the entry is cast to ILabelLayout and converted recursively. An index
                // outside the list makes the List indexer throw ArgumentOutOfRangeException.
                GraphCore.GenericLabelModel genericModel = parameter.GetModel() as GraphCore.GenericLabelModel;
                int i = GetExtension<zaldaNia.Markup.Common.GenericLabelModelParameterExtension>(parameter).Index;
                return ToInternalLabelParameter((GraphCore.ILabelLayout)((System.Collections.Generic.List<object>)(GraphCore.ServiceLocator.Lookup<GraphCore.IMarkupExtensionConverter>(genericModel).Convert(null, genericModel) as zaldaNia.Markup.Common.GenericLabelModelExtension).Parameters)[i]);
            }
            // Models matched by no branch above yield an EdgeLabelPlacement with only its default
            // settings.
            return new AlgorithmCore.EdgeLabelPlacement();
        }

        /// <summary>
        /// The parameter itself must implement IMarkupExtensionConverter; it is converted with a
        /// null first argument and itself as the value. If it isn't a converter, or the conversion
        /// yields null or another type, the method throws ArgumentException. A parameter that
        /// doesn't belong to its model's expected extension therefore fails here rather than in the
        /// caller.
        /// </summary>
        static T GetExtension<T>(GraphCore.ILabelLayout parameter) where T : class
        {
            if (parameter is GraphCore.IMarkupExtensionConverter)
            {
                T extension = (parameter as GraphCore.IMarkupExtensionConverter).Convert(null, parameter) as T;
                if (extension != null)
                {
                    return extension;
                }
            }
            throw new System.ArgumentException("The parameter is not supported.", "parameter");
        }

        /// <summary>
        /// Works from a model alone, without a parameter, so no position along the edge is known.
        /// The path and segment branches pass None; the smart, nine-position, Bezier and free
        /// branches set only angle-related values, plus distance for nine positions. Composite and
        /// generic models merge their children, wrappers recurse into InnerModel, and unknown
        /// models give a default placement.
        /// </summary>
        [GraphCore.NotNull]
        public static AlgorithmCore.EdgeLabelPlacement ToInternalLabelParameterFromModel([GraphCore.NotNull] this GraphCore.ILabelModel labelModel)
        {
            if (labelModel is zaldaNia.Graph.LabelModels.EdgePathLabelModel)
            {
                zaldaNia.Graph.LabelModels.EdgePathLabelModel epl = (zaldaNia.Graph.LabelModels.EdgePathLabelModel)labelModel;
                // The side and distances come from the model itself here, unlike
                // ToInternalLabelParameter, which takes them from the parameter's extension.
                return CreateLabelParam(epl.SideOfEdge, epl.Distance, epl.Offset,
epl.Angle, epl.AutoRotation, AlgorithmCore.LabelPlacements.None);
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel)
            {
                zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel epl = (zaldaNia.Graph.LabelModels.EdgeSegmentLabelModel)labelModel;
                return CreateLabelParam(epl.SideOfEdge, epl.Distance, epl.Offset,
epl.Angle, epl.AutoRotation, AlgorithmCore.LabelPlacements.None);
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.SmartEdgeLabelModel)
            {
                zaldaNia.Graph.LabelModels.SmartEdgeLabelModel scl = (zaldaNia.Graph.LabelModels.SmartEdgeLabelModel)labelModel;
                AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
                // Follows the angle rule of CreateLabelParam: with AutoRotation the angle is kept
                // and relative to edge flow, otherwise it is negated and absolute. Side and
                // distance are left at their defaults.
                result.SetAngle(scl.AutoRotation ? scl.Angle : -scl.Angle);
                result.SetAngleReference(scl.AutoRotation ? AlgorithmCore.AngleReference.RelativeToEdgeFlow : AlgorithmCore.AngleReference.Absolute);
                return result;
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel)
            {
                zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel nppos
             = (zaldaNia.Graph.LabelModels.NinePositionsEdgeLabelModel)labelModel;
                AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
                // Always negated and Absolute, as in the parameter branch. No side is set because
                // the nine-position choice lives on the parameter, not the model.
                result.SetAngle(-nppos.Angle);
                result.SetAngleReference(AlgorithmCore.AngleReference.Absolute);
                result.SetDistanceToEdge(nppos.Distance);
                return result;
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel)
            {
                zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel bcl
             = (zaldaNia.Graph.LabelModels.BezierEdgePathLabelModel)labelModel;
                AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
                result.SetAngle(bcl.AutoRotation ? bcl.Angle : -bcl.Angle);
                result.SetAngleReference(bcl.AutoRotation ? AlgorithmCore.AngleReference.RelativeToEdgeFlow : AlgorithmCore.AngleReference.Absolute);
                return result;
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel)
            {
                zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel bscl
             = (zaldaNia.Graph.LabelModels.BezierEdgeSegmentLabelModel)labelModel;
                AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
                result.SetAngle(bscl.AutoRotation ? bscl.Angle : -bscl.Angle);
                result.SetAngleReference(bscl.AutoRotation ? AlgorithmCore.AngleReference.RelativeToEdgeFlow : AlgorithmCore.AngleReference.Absolute);
                return result;
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.FreeEdgeLabelModel)
            {
                zaldaNia.Graph.LabelModels.FreeEdgeLabelModel fclm = (zaldaNia.Graph.LabelModels.FreeEdgeLabelModel)labelModel;
                AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
                // Only the angle reference is set, from EdgeRelativeAngle; the angle stays at its
                // default because the model carries none.
                result.SetAngleReference(fclm.EdgeRelativeAngle ? AlgorithmCore.AngleReference.RelativeToEdgeFlow : AlgorithmCore.AngleReference.Absolute);
                return result;
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.CompositeLabelModel)
            {
                // Each child model is converted through this method, and the results are merged by
                // the model overload of CreateCompositeLabelParameterData.
                return CreateCompositeLabelParameterData((labelModel as zaldaNia.Graph.LabelModels.CompositeLabelModel).LabelModels);
            }
            else if (labelModel is zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel)
            {
                // The wrapper adds nothing of its own here, so the result is that of its inner
                // model.
                return ToInternalLabelParameterFromModel((labelModel as zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel).InnerModel);
            }
            else if (labelModel is GraphCore.GenericLabelModel)
            {
                // Converts the generic model into its parameter list and merges those parameters
                // through the parameter overload. Each entry goes through
                // ToInternalLabelParameter, and GetExtension requires it to be convertible.
                return CreateCompositeLabelParameterData(System.Linq.Enumerable.Cast<GraphCore.ILabelLayout>((System.Collections.Generic.List<object>)(GraphCore.ServiceLocator.Lookup<GraphCore.IMarkupExtensionConverter>((GraphCore.ILookup)labelModel).Convert(null, labelModel) as zaldaNia.Markup.Common.GenericLabelModelExtension).Parameters));
            }
            else
            {
                return new AlgorithmCore.EdgeLabelPlacement();
            }
        }

        /// <summary>
        /// The first child supplies angle, rotation, angle reference, distance and angle offset.
        /// The along-edge and side flags are OR'd across all children. For example, children
        /// AtSource/LeftOfEdge and AtTarget/RightOfEdge merge to AtSource|AtTarget with
        /// LeftOfEdge|RightOfEdge. An empty sequence returns a default placement.
        /// </summary>
        static AlgorithmCore.EdgeLabelPlacement CreateCompositeLabelParameterData(System.Collections.Generic.IEnumerable<GraphCore.ILabelLayout> parameters)
        {
            bool isFirst = true;
            AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
            foreach (GraphCore.ILabelLayout parameterData in parameters)
            {
                AlgorithmCore.EdgeLabelPlacement child = ToInternalLabelParameter(parameterData);
                if (isFirst)
                {
                    result.SetAngle(child.GetAngle());
                    result.SetAngleRotationOnRightSide(child.GetAngleRotationOnRightSide());
                    result.SetAngleReference(child.GetAngleReference());
                    result.SetDistanceToEdge(child.GetDistanceToEdge());
                    result.SetAngleOffsetOnRightSide(child.GetAngleOffsetOnRightSide());
                }
                // Cleared after the first pass, so every later child adds only its flags and never
                // overrides the first child's scalar values.
                isFirst = false;
                result.SetPlaceAlongEdge(result.GetPlaceAlongEdge() | child.GetPlaceAlongEdge());
                result.SetSideOfEdge(result.GetSideOfEdge() | child.GetSideOfEdge());
            }
            return result;
        }

        /// <summary>
        /// Merges like the parameter overload, except that only side flags are OR'd. After the
        /// loop, placement along the edge is overwritten with Anywhere, so it is Anywhere even when
        /// models is empty.
        /// </summary>
        static AlgorithmCore.EdgeLabelPlacement CreateCompositeLabelParameterData(System.Collections.Generic.IEnumerable<GraphCore.ILabelModel> models)
        {
            bool isFirst = true;
            AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
            foreach (GraphCore.ILabelModel model in models)
            {
                AlgorithmCore.EdgeLabelPlacement child = ToInternalLabelParameterFromModel(model);
                if (isFirst)
                {
                    result.SetAngle(child.GetAngle());
                    result.SetAngleRotationOnRightSide(child.GetAngleRotationOnRightSide());
                    result.SetAngleReference(child.GetAngleReference());
                    result.SetDistanceToEdge(child.GetDistanceToEdge());
                    result.SetAngleOffsetOnRightSide(child.GetAngleOffsetOnRightSide());
                }
                isFirst = false;
                result.SetSideOfEdge(result.GetSideOfEdge() | child.GetSideOfEdge());
            }
            // Set after the loop, so it replaces whatever the children reported, including the
            // None values the path and segment branches pass.
            result.SetPlaceAlongEdge(AlgorithmCore.LabelPlacements.Anywhere);
            return result;
        }

        /// <summary>
        /// The angle is negated unless autoRotation is set, and the angle reference follows the
        /// same flag. An OnEdge side forces distance 0 and ignores both distance and offset. Any
        /// other side uses distance plus offset, and a negative sum is made positive and mirrors
        /// the side. For example, RightOfEdge with distance 5 and offset -12 gives -7, which
        /// becomes 7 on LeftOfEdge.
        /// </summary>
        static AlgorithmCore.EdgeLabelPlacement CreateLabelParam(zaldaNia.Graph.LabelModels.EdgeSides side, double distance, double offset, double angle, bool autoRotation, AlgorithmCore.LabelPlacements placeAlongEdge)
        {
            double labelAngle = autoRotation ? angle : -angle;
            bool inverted = false;
            double distanceToEdge;
            if (side == zaldaNia.Graph.LabelModels.EdgeSides.OnEdge)
            {
                distanceToEdge = 0;
            }
            else
            {
                distanceToEdge = distance + offset;
                if (distanceToEdge < 0)
                {
                    distanceToEdge = -distanceToEdge;
                    inverted = true;
                }
            }
            AlgorithmCore.EdgeLabelPlacement result = new AlgorithmCore.EdgeLabelPlacement();
            result.SetAngle(labelAngle);
            result.SetAngleReference(autoRotation ? AlgorithmCore.AngleReference.RelativeToEdgeFlow : AlgorithmCore.AngleReference.Absolute);
            result.SetAngleRotationOnRightSide(AlgorithmCore.AngleRotationOnRightSide.Co);
            result.SetAngleOffsetOnRightSide(AlgorithmCore.AngleOffsetOnRightSide.None);
            result.SetDistanceToEdge(distanceToEdge);
            result.SetPlaceAlongEdge(placeAlongEdge);
            result.SetSideOfEdge(GetSidePlacement(side, inverted));
            result.SetSideReference(AlgorithmCore.SideReference.RelativeToEdgeFlow);
            return result;
        }

        /// <summary>
        /// Maps one side value to one flag. Above acts like Left and Below like Right, and inverted
        /// swaps Left and Right for all four. OnEdge ignores inverted. A side matching none of the
        /// five tests returns None.
        /// </summary>
        static AlgorithmCore.LabelPlacements GetSidePlacement(zaldaNia.Graph.LabelModels.EdgeSides side, bool inverted)
        {
            AlgorithmCore.LabelPlacements placements = AlgorithmCore.LabelPlacements.None;
            if (side == zaldaNia.Graph.LabelModels.EdgeSides.OnEdge)
            {
                placements |= AlgorithmCore.LabelPlacements.OnEdge;
            }
            if (side == zaldaNia.Graph.LabelModels.EdgeSides.LeftOfEdge)
            {
                placements |= inverted ? AlgorithmCore.LabelPlacements.RightOfEdge : AlgorithmCore.LabelPlacements.LeftOfEdge;
            }
            if (side == zaldaNia.Graph.LabelModels.EdgeSides.RightOfEdge)
            {
                placements |= inverted ? AlgorithmCore.LabelPlacements.LeftOfEdge : AlgorithmCore.LabelPlacements.RightOfEdge;
            }
            if (side == zaldaNia.Graph.LabelModels.EdgeSides.AboveEdge)
            {
                placements |= inverted ? AlgorithmCore.LabelPlacements.RightOfEdge : AlgorithmCore.LabelPlacements.LeftOfEdge;
            }
            if (side == zaldaNia.Graph.LabelModels.EdgeSides.BelowEdge)
            {
                placements |= inverted ? AlgorithmCore.LabelPlacements.LeftOfEdge : AlgorithmCore.LabelPlacements.RightOfEdge;
            }
            return placements;
        }
    }
}
