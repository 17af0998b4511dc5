/*
 * Builds the list of placement candidates (Nq41) for one edge label. CreateCandidates either
 * returns the label's current geometry as a single candidate, generates candidates for the label's
 * own model, or generates them for a different model and maps each one back onto the label's
 * model. CreateModelCandidates lets a model enumerate its own positions via ejEi unless the model
 * is null or passes CanReproduce; in that case CreateFreeCandidates samples boxes along the edge
 * path. That sampling is driven by per-segment CandidateSpec arrays, orientation templates from
 * CreateLabelBoxes, and PlaceLabel. The two static SideModels instances are shared: each
 * end-segment candidate overwrites their vjaQ and hjay before use.
 */
using System;
using System.Collections.Generic;
using qWzK;
using tSsY;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class EdgeLabelCandidateFactory
	{
		/// <summary>
		/// One placement variant for a segment. Side 1 centres the box on the anchor, while sides 0
		/// and 2 push it out along opposite normals. Alternate switches CreateLabelBoxes between
		/// plain and expanded orientation sets. Spacing divides the sample count and Offset keeps
		/// samples off the segment ends (both in GetSegmentRatios). Distance is the gap PlaceLabel
		/// leaves between the box and the segment line.
		/// </summary>
		private sealed class CandidateSpec
		{
			internal sbyte Side;

			internal bool Alternate;

			internal double Spacing;

			internal int Offset;

			internal int Distance;

			internal CandidateSpec(sbyte side, bool alternate)
			{
				Side = side;
				Alternate = alternate;
			}
		}

		/// <summary>
		/// Fixed label geometries that CanReproduce round-trips through a model on the vertical
		/// test edge set up in the static constructor.
		/// </summary>
		private static readonly nhmK[] TestLabels;

		private static readonly eAYX TestSourceBox;

		private static readonly eAYX TestTargetBox;

		private static readonly RAY7 TestEdgeLayout;

		private static readonly nhpx UpVector;

		private static readonly fhpl Origin;

		private static readonly VqSo[] SideModels;

		static EdgeLabelCandidateFactory()
		{
			TestLabels = new nhmK[4]
			{
				new nhmK(-300.0, 50.0, 5.0, 5.0, 0.0, -1.0),
				new nhmK(0.0, 80.0, 5.0, 5.0, 0.0, -1.0),
				new nhmK(-150.0, 110.0, 5.0, 5.0, 0.0, -1.0),
				new nhmK(400.0, 150.0, 5.0, 5.0, 0.0, -1.0)
			};
			// Source and target boxes of width and height 10, built around the test edge's end
			// points (0,0) and (0,200).
			TestSourceBox = new RAYx(-5.0, -5.0, 10.0, 10.0);
			TestTargetBox = new RAYx(-5.0, 195.0, 10.0, 10.0);
			TestEdgeLayout = new NAYb();
			// Default orientation for label boxes, also used as the direction of zero-length
			// segments in CreateLabelBoxes.
			UpVector = new nhpx(0.0, -1.0);
			Origin = new fhpl(0.0, 0.0);
			// Index 0 is used for the first path segment and index 1 for the last. These instances
			// are mutated per candidate, so values set by one call remain until the next call
			// overwrites them.
			SideModels = new VqSo[2]
			{
				new VqSo(SqQj.Direction270),
				new VqSo(SqQj.Direction90)
			};
			// The end points are assigned after construction because NAYb is created empty here.
			TestEdgeLayout.SourcePoint = new fhpl(0.0, 0.0);
			TestEdgeLayout.TargetPoint = new fhpl(0.0, 200.0);
		}

		private EdgeLabelCandidateFactory()
		{
		}

		/// <summary>
		/// Returns true only when, for all four test labels, GjEb followed by HjEM rebuilds a
		/// geometry whose Oje4 matches the original under vAxE.jAx2. A jq4d model passes without
		/// testing, and a NotSupportedException from either call counts as failure. A passing model
		/// gets free candidates instead of its own ejEi enumeration.
		/// </summary>
		private static bool CanReproduce(DqSw model)
		{
			if (model is jq4d)
			{
				return true;
			}
			try
			{
				for (int i = 0; i < TestLabels.Length; i++)
				{
					object parameter = model.GjEb(TestLabels[i], TestEdgeLayout, TestSourceBox, TestTargetBox);
					nhmK geometry = model.HjEM(TestLabels[i].lj5o, TestEdgeLayout, TestSourceBox, TestTargetBox, parameter);
					if (!vAxE.jAx2(TestLabels[i].Oje4, geometry.Oje4))
					{
						return false;
					}
				}
				return true;
			}
			catch (NotSupportedException)
			{
				return false;
			}
		}

		internal static qqOh CreateCandidates(LqyC graph, global::zaldaNia.Algorithms.Edge edge, PAYe labelInfo, DqSw model, bool keepPosition, bool strict, bool snap, XqXT settings)
		{
			qqOh candidates = new qqOh();
			RAY7 edgeLayout = graph.Pj2h(edge);
			eAYX sourceBox = graph.yj2l(edge.Source);
			eAYX targetBox = graph.yj2l(edge.Target);
			DqSw labelModel = labelInfo.hjez;
			// An explicit djeQ on the label wins; otherwise the model's RjDA is used. When the
			// label has no model, the stored CjeS geometry is used as is.
			object parameter = labelInfo.djeQ ?? labelModel?.RjDA;
			nhmK geometry = ((labelModel != null) ? labelModel.HjEM(labelInfo.CjeS.lj5o, edgeLayout, sourceBox, targetBox, parameter) : labelInfo.CjeS);
			// keepPosition yields exactly one candidate, the current geometry, with the last
			// constructor flag set to true.
			if (keepPosition)
			{
				candidates.Add(new Nq41(geometry, parameter, labelInfo, true));
				return candidates;
			}
			// Reference comparison: a model that is the very instance already on the label needs
			// no conversion.
			if (model == null || (object)model == labelModel)
			{
				candidates.WqOY(CreateModelCandidates(graph, edge, labelInfo, labelModel, strict, snap, settings));
				return candidates;
			}
			// With a different model, the current geometry is expressed in that model and wrapped
			// in temporary label info. Candidates generated for it are then converted back, so
			// each returned candidate refers to the original labelInfo and carries a labelModel
			// parameter.
			object modelParameter = model.GjEb(geometry, edgeLayout, sourceBox, targetBox);
			PAYe modelLabelInfo = CreateLabelInfo(labelInfo.CjeS, model, modelParameter, labelInfo.mj2H);
			WVYw cursor = CreateModelCandidates(graph, edge, modelLabelInfo, model, strict, snap, settings).Cursor();
			// Cursor protocol: vj5N tests for a current element, sj55 reads it and fj57 advances.
			while (cursor.vj5N())
			{
				Nq41 candidate = (Nq41)cursor.sj55;
				candidates.Add(ConvertCandidate(candidate, labelInfo, labelModel, edgeLayout, sourceBox, targetBox));
				cursor.fj57();
			}
			return candidates;
		}

		/// <summary>
		/// Re-expresses a candidate's FjDe box in labelModel. GjEb picks a parameter and HjEM
		/// rebuilds the geometry from it, so the returned box is whatever labelModel can produce
		/// for that parameter. The candidate's fjDi() flag is carried over.
		/// </summary>
		private static Nq41 ConvertCandidate(Nq41 candidate, PAYe labelInfo, DqSw labelModel, RAY7 edgeLayout, eAYX sourceBox, eAYX targetBox)
		{
			object parameter = labelModel.GjEb(candidate.FjDe, edgeLayout, sourceBox, targetBox);
			return new Nq41(labelModel.HjEM(candidate.FjDe.lj5o, edgeLayout, sourceBox, targetBox, parameter), parameter, labelInfo, candidate.fjDi());
		}

		/// <summary>
		/// Builds a DAYT holding the model, parameter, preferences and box, so another model's
		/// candidate generation can run against it.
		/// </summary>
		private static PAYe CreateLabelInfo(nhmK box, DqSw model, object parameter, YlRY preferences)
		{
			DAYT labelInfo = new DAYT();
			labelInfo.a(model);
			labelInfo.Mjee(parameter);
			labelInfo.a(preferences);
			labelInfo.aje6(box);
			return labelInfo;
		}

		private static qqOh CreateModelCandidates(LqyC graph, global::zaldaNia.Algorithms.Edge edge, PAYe labelInfo, DqSw model, bool strict, bool snap, XqXT settings)
		{
			RAY7 edgeLayout = graph.Pj2h(edge);
			eAYX sourceBox = graph.yj2l(edge.Source);
			eAYX targetBox = graph.yj2l(edge.Target);
			// A null model or one that passes CanReproduce gets sampled positions; any other model
			// lists its own candidates through ejEi.
			if (model == null || CanReproduce(model))
			{
				return CreateFreeCandidates(graph, edge, labelInfo, strict, snap, settings);
			}
			return model.ejEi(labelInfo, edgeLayout, sourceBox, targetBox);
		}

		/// <summary>
		/// Only true maps to index 0; false maps to index 1.
		/// </summary>
		private static VqSo GetSideModel(bool left)
		{
			return SideModels[(!left) ? 1 : 0];
		}

		private static qqOh CreateFreeCandidates(LqyC graph, global::zaldaNia.Algorithms.Edge edge, PAYe labelInfo, bool strict, bool snap, XqXT settings)
		{
			RAY7 edgeLayout = graph.Pj2h(edge);
			eAYX sourceBox = graph.yj2l(edge.Source);
			eAYX targetBox = graph.yj2l(edge.Target);
			eAYX routingSource;
			eAYX routingTarget;
			vAxE sourceRect;
			vAxE targetRect;
			mhpm path;
			RAY7 pathLayout = new NAYb(edgeLayout);
			// When the source box holds the whole target box and every path segment lies inside
			// it, the routing source shrinks to a 0.001-wide square centred on ajbS. The path then
			// comes straight from graph.hja6 instead of being recomputed. The next branch does the
			// same for the target.
			if (Contains(sourceBox, targetBox) && IsPathInside(graph, sourceBox, edge))
			{
				fhpl sourcePoint = graph.ajbS(edge);
				routingSource = new RAYx(sourcePoint.rhp3 - 0.0005, sourcePoint.LhpO - 0.0005, 0.001, 0.001);
				sourceRect = new vAxE(routingSource.X, routingSource.Y, routingSource.Aj2A, routingSource.Vj2V);
				routingTarget = graph.yj2l(edge.Target);
				targetRect = Wlql.hlqG(graph, edge.Target);
				pathLayout.SourcePoint = fhpl.qhp1;
				path = graph.hja6(edge);
			}
			else if (Contains(targetBox, sourceBox) && IsPathInside(graph, targetBox, edge))
			{
				routingSource = graph.yj2l(edge.Source);
				sourceRect = Wlql.hlqG(graph, edge.Source);
				fhpl targetPoint = graph.wjaN(edge);
				routingTarget = new RAYx(targetPoint.rhp3 - 0.0005, targetPoint.LhpO - 0.0005, 0.001, 0.001);
				targetRect = new vAxE(routingTarget.X, routingTarget.Y, routingTarget.Aj2A, routingTarget.Vj2V);
				pathLayout.TargetPoint = fhpl.qhp1;
				path = graph.hja6(edge);
			}
			else
			{
				routingSource = graph.yj2l(edge.Source);
				sourceRect = Wlql.hlqG(graph, edge.Source);
				routingTarget = graph.yj2l(edge.Target);
				targetRect = Wlql.hlqG(graph, edge.Target);
				// In the ordinary case the sampling path is computed by VlAI.VlVT from a copy of
				// the edge layout and the two node boxes.
				path = VlAI.VlVT(pathLayout, routingSource, routingTarget, 0.0);
			}
			qqOh candidates = new qqOh();
			// EhpF counts path points here: segments are EhpF() - 1 and the last segment is at
			// EhpF() - 2. An empty path yields no candidates.
			if (path.EhpF() == 0)
			{
				return candidates;
			}
			nhmK labelBox = labelInfo.CjeS;
			// A box with zero width or height cannot be sampled, so the single candidate is the
			// label model's own geometry with the flag false.
			if (labelBox.Aj2A == 0.0 || labelBox.Vj2V == 0.0)
			{
				Bhm5 labelSize = labelInfo.CjeS.lj5o;
				object parameter = labelInfo.djeQ;
				nhmK geometry = labelInfo.hjez.HjEM(labelSize, edgeLayout, sourceBox, targetBox, parameter);
				candidates.Add(new Nq41(geometry, parameter, labelInfo, false));
				return candidates;
			}
			YlRY preferences = labelInfo.mj2H;
			int maxPerSegment = GetMaxCandidatesPerSegment(graph, path);
			AA4F firstSegment = path.chp0(0);
			// End-segment candidates are anchored at the first segment's start point mjxT and then
			// re-fitted through the shared left side model. Its vjaQ takes the spec distance and
			// its hjay mirrors the box's hjay (2π minus it). The fitted geometry is finally
			// parameterised for the label's own model.
			if (firstSegment.bjxM() > 0.0 && (preferences.KjfB() || preferences.AjfM()))
			{
				CandidateSpec[] specs = CreateSpecs(preferences, firstSegment, strict);
				for (int i = 0; i < specs.Length; i++)
				{
					CandidateSpec spec = specs[i];
					VqSo sideModel = GetSideModel(true);
					sideModel.vjaQ = spec.Distance;
					sideModel.MjaI(false);
					nhmK[] boxes = CreateLabelBoxes(labelInfo, firstSegment, spec);
					for (int j = 0; j < boxes.Length; j++)
					{
						nhmK box = boxes[j];
						PlaceLabel(box, firstSegment, firstSegment.mjxT, spec);
						if (snap)
						{
							VlAI.JlVW(box);
						}
						sideModel.hjay = 2.0 * Math.PI - box.hjay;
						object sideParameter = sideModel.GjEb(box, pathLayout, routingSource, routingTarget);
						nhmK sideGeometry = sideModel.HjEM(box.lj5o, pathLayout, routingSource, routingTarget, sideParameter);
						object parameter = labelInfo.hjez.GjEb(sideGeometry, edgeLayout, sourceBox, targetBox);
						Nq41 candidate = new Nq41(sideGeometry, parameter, labelInfo, preferences.Ljfx());
						candidates.Add(candidate);
						// The profit is set on the candidate after it has been added; the list
						// holds the same object.
						candidate.ijDv(GetProfit(preferences, spec));
					}
				}
			}
			// Mirror of the first-segment block: last segment, anchored at its end point djx6,
			// using the right side model and gated by Sjfb or sjf7.
			AA4F lastSegment = path.chp0(path.EhpF() - 2);
			if (lastSegment.bjxM() > 0.0 && (preferences.Sjfb() || preferences.sjf7()))
			{
				CandidateSpec[] specs = CreateSpecs(preferences, lastSegment, strict);
				for (int i = 0; i < specs.Length; i++)
				{
					CandidateSpec spec = specs[i];
					VqSo sideModel = GetSideModel(false);
					sideModel.vjaQ = spec.Distance;
					sideModel.MjaI(false);
					nhmK[] boxes = CreateLabelBoxes(labelInfo, lastSegment, spec);
					for (int j = 0; j < boxes.Length; j++)
					{
						nhmK box = boxes[j];
						PlaceLabel(box, lastSegment, lastSegment.djx6, spec);
						if (snap)
						{
							VlAI.JlVW(box);
						}
						sideModel.hjay = 2.0 * Math.PI - box.hjay;
						object sideParameter = sideModel.GjEb(box, pathLayout, routingSource, routingTarget);
						nhmK sideGeometry = sideModel.HjEM(box.lj5o, pathLayout, routingSource, routingTarget, sideParameter);
						object parameter = labelInfo.hjez.GjEb(sideGeometry, edgeLayout, sourceBox, targetBox);
						Nq41 candidate = new Nq41(sideGeometry, parameter, labelInfo, preferences.Ljfx());
						candidates.Add(candidate);
						candidate.ijDv(GetProfit(preferences, spec));
					}
				}
			}
			fhpl pathStart = path.UhpB;
			fhpl pathEnd = path.ihpe;
			int segmentCount = path.EhpF() - 1;
			// Interior sampling runs over every segment, including the first and last, skipping
			// those whose bjxM() is not positive.
			for (int i = 0; i < segmentCount; i++)
			{
				AA4F segment = path.chp0(i);
				if (!(segment.bjxM() > 0.0))
				{
					continue;
				}
				CandidateSpec[] specs = CreateSpecs(preferences, segment, strict);
				for (int j = 0; j < specs.Length; j++)
				{
					CandidateSpec spec = specs[j];
					nhmK[] templates = CreateLabelBoxes(labelInfo, segment, spec);
					for (int k = 0; k < templates.Length; k++)
					{
						nhmK template = templates[k];
						double[] ratios = GetSegmentRatios(template, segment, spec, maxPerSegment);
						for (int r = 0; r < ratios.Length; r++)
						{
							nhmK box = new nhmK(template);
							nhpx offset = segment.Bjx7();
							// Each ratio from GetSegmentRatios is applied with EjfS to the
							// segment's Bjx7 vector; the result is added to the segment start to
							// get the anchor.
							offset.EjfS(ratios[r]);
							fhpl anchor = nhpx.Add(segment.mjxT, offset);
							PlaceLabel(box, segment, anchor, spec);
							if (snap)
							{
								VlAI.JlVW(box);
							}
							bool accepted = false;
							// Unless sjfe accepts every box, a box must come closer than the
							// zVSZ.a threshold to one of the enabled ends (source rect, target
							// rect, path start, path end). If none of those four preferences is
							// set, the distance stays double.MaxValue and the strict comparison
							// rejects the box unless the threshold is positive infinity.
							if (preferences.sjfe())
							{
								accepted = true;
							}
							else
							{
								double distance = double.MaxValue;
								if (preferences.KjfB())
								{
									distance = Math.Min(distance, GetDistance(sourceRect, box));
								}
								if (preferences.Sjfb())
								{
									distance = Math.Min(distance, GetDistance(targetRect, box));
								}
								if (preferences.AjfM())
								{
									distance = Math.Min(distance, nV4N.a(box, pathStart));
								}
								if (preferences.sjf7())
								{
									distance = Math.Min(distance, nV4N.a(box, pathEnd));
								}
								accepted = distance < zVSZ.a(graph, edge, preferences, settings);
							}
							if (accepted)
							{
								object parameter = labelInfo.hjez.GjEb(box, edgeLayout, sourceBox, targetBox);
								Nq41 candidate = new Nq41(box, parameter, labelInfo, preferences.Ljfx());
								candidate.ijDv(GetProfit(preferences, spec));
								candidates.Add(candidate);
							}
						}
					}
				}
			}
			return candidates;
		}

		/// <summary>
		/// Tests the inner box's top-left and bottom-right corners with vAxE.fAxe against outer.
		/// Both corners must pass for a true result.
		/// </summary>
		private static bool Contains(eAYX outer, eAYX inner)
		{
			if (vAxE.fAxe(outer.X, outer.Y, outer.Aj2A, outer.Vj2V, inner.X, inner.Y, false))
			{
				return vAxE.fAxe(outer.X, outer.Y, outer.Aj2A, outer.Vj2V, inner.X + inner.Aj2A, inner.Y + inner.Vj2V, false);
			}
			return false;
		}

		/// <summary>
		/// The bounds are widened by 0.001 on every side so that segments ending exactly on the box
		/// border still count. The method returns false at the first segment whose Oje4 fails SjbO;
		/// a path with no segments returns true.
		/// </summary>
		private static bool IsPathInside(LqyC graph, eAYX box, global::zaldaNia.Algorithms.Edge edge)
		{
			vAxE bounds = new vAxE(box.X - 0.001, box.Y - 0.001, box.Aj2A + 0.002, box.Vj2V + 0.002);
			ohmq cursor = graph.hja6(edge).ShpT();
			while (cursor.vj5N())
			{
				AA4F segment = cursor.xYv3;
				if (bounds.SjbO(segment.Oje4))
				{
					cursor.fj57();
					continue;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// A per-path budget of 30 samples, lowered to 15 above 100 and to 10 above 500 on vAmy(),
		/// is divided by the segment count and floored, then raised to at least 5. Example: 3
		/// segments with vAmy() of 50 gives floor(30/3) = 10, while vAmy() of 200 gives floor(15/3)
		/// = 5.
		/// </summary>
		private static int GetMaxCandidatesPerSegment(LqyC graph, mhpm path)
		{
			int count = gqw7.a(Math.Floor(30.0 / (double)(path.EhpF() - 1)));
			if (graph.vAmy() > 500)
			{
				count = gqw7.a(Math.Floor(10.0 / (double)(path.EhpF() - 1)));
			}
			else if (graph.vAmy() > 100)
			{
				count = gqw7.a(Math.Floor(15.0 / (double)(path.EhpF() - 1)));
			}
			return Math.Max(count, 5);
		}

		/// <summary>
		/// Sides must be chosen first, because spacing, offset and distance are all assigned by
		/// position and array length.
		/// </summary>
		private static CandidateSpec[] CreateSpecs(YlRY preferences, AA4F segment, bool strict)
		{
			CandidateSpec[] specs = SelectSides(preferences, segment, strict);
			AssignSpacings(specs);
			AssignOffsets(specs);
			AssignDistances(specs, preferences);
			return specs;
		}

		/// <summary>
		/// The segment is classified by the sign of zjxd (exact) and of Wjxg (with a 0.001
		/// tolerance, where "level" means within it). Strict mode looks only at Wjxg. The result
		/// holds at most one side-1 spec, one side-0 pair and one side-2 pair, with pairs added as
		/// two identical specs. When nothing qualifies, the full five-spec set is returned.
		/// </summary>
		private static CandidateSpec[] SelectSides(YlRY preferences, AA4F segment, bool strict)
		{
			bool negativeX = segment.zjxd() < 0.0;
			bool positiveX = segment.zjxd() > 0.0;
			bool negativeY = segment.Wjxg() < -0.001;
			bool positiveY = segment.Wjxg() > 0.001;
			bool level = !negativeY && !positiveY;
			bool secondSide = preferences.Ujfc();
			bool firstSide = preferences.Gjf5();
			bool onEdge = preferences.Ljfx();
			bool forced = preferences.Jjf8();
			bool firstPreference = preferences.Ejff();
			bool secondPreference = preferences.yjfZ();
			CandidateSpec[] specs = new CandidateSpec[5];
			int count = 0;
			if (onEdge)
			{
				specs[count++] = new CandidateSpec(1, false);
			}
			if (firstSide && ((strict && (positiveY || level)) || (!strict && ((positiveY && (firstPreference || secondPreference)) || (positiveX && level && secondPreference) || (negativeX && level && firstPreference)))))
			{
				specs[count++] = new CandidateSpec(0, true);
				specs[count++] = new CandidateSpec(0, true);
			}
			else if (secondSide && ((strict && negativeY) || (!strict && (forced || (negativeY && (firstPreference || secondPreference)) || (positiveX && level && firstPreference) || (negativeX && level && secondPreference)))))
			{
				specs[count++] = new CandidateSpec(0, false);
				specs[count++] = new CandidateSpec(0, false);
			}
			// The test is the side-0 test with the two preference groups swapped, so a segment
			// direction that puts firstSide on side 0 above puts it on side 2 here.
			if (firstSide && ((strict && negativeY) || (!strict && (forced || (negativeY && (firstPreference || secondPreference)) || (positiveX && level && firstPreference) || (negativeX && level && secondPreference)))))
			{
				specs[count++] = new CandidateSpec(2, false);
				specs[count++] = new CandidateSpec(2, false);
			}
			else if (secondSide && ((strict && (positiveY || level)) || (!strict && ((positiveY && (firstPreference || secondPreference)) || (positiveX && level && secondPreference) || (negativeX && level && firstPreference)))))
			{
				specs[count++] = new CandidateSpec(2, true);
				specs[count++] = new CandidateSpec(2, true);
			}
			if (count == 0)
			{
				specs[count++] = new CandidateSpec(1, false);
				specs[count++] = new CandidateSpec(0, false);
				specs[count++] = new CandidateSpec(0, false);
				specs[count++] = new CandidateSpec(2, false);
				specs[count++] = new CandidateSpec(2, false);
				return specs;
			}
			// Five specs are reached only with onEdge plus both pairs; shorter sets are copied to
			// an exact-length array because later steps switch on Length.
			if (count >= 5)
			{
				return specs;
			}
			CandidateSpec[] result = new CandidateSpec[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = specs[i];
			}
			return result;
		}

		/// <summary>
		/// Following the SelectSides layout, a side-1 spec and the first of each pair get 0, and
		/// the second of each pair gets the preferred distance (ceiling of ejf0, or 40 when ejf0 is
		/// not positive). Example: with ejf0 of 12.3 and five specs, the distances are 0, 0, 13, 0,
		/// 13.
		/// </summary>
		private static void AssignDistances(CandidateSpec[] specs, YlRY preferences)
		{
			int distance;
			if (preferences.ejf0() > 0.0)
			{
				distance = gqw7.a(Math.Ceiling(preferences.ejf0()));
			}
			else
			{
				distance = 40;
			}
			if (specs.Length == 1)
			{
				specs[0].Distance = 0;
			}
			else if (specs.Length == 2)
			{
				specs[0].Distance = 0;
				specs[1].Distance = distance;
			}
			else if (specs.Length == 3)
			{
				specs[0].Distance = 0;
				specs[1].Distance = 0;
				specs[2].Distance = distance;
			}
			else if (specs.Length == 4)
			{
				specs[0].Distance = 0;
				specs[1].Distance = distance;
				specs[2].Distance = 0;
				specs[3].Distance = distance;
			}
			else if (specs.Length == 5)
			{
				specs[0].Distance = 0;
				specs[1].Distance = 0;
				specs[2].Distance = distance;
				specs[3].Distance = 0;
				specs[4].Distance = distance;
			}
		}

		/// <summary>
		/// Only the full five-spec set doubles the spacing of its far specs, which halves how many
		/// samples GetSegmentRatios places for them.
		/// </summary>
		private static void AssignSpacings(CandidateSpec[] specs)
		{
			if (specs.Length < 5)
			{
				for (int i = 0; i < specs.Length; i++)
				{
					specs[i].Spacing = 1.0;
				}
			}
			else if (specs.Length == 5)
			{
				specs[0].Spacing = 1.0;
				specs[1].Spacing = 1.0;
				specs[2].Spacing = 2.0;
				specs[3].Spacing = 1.0;
				specs[4].Spacing = 2.0;
			}
		}

		/// <summary>
		/// In the five-spec set the near spec of each pair gets offset 1, which shifts its samples
		/// inward from both segment ends.
		/// </summary>
		private static void AssignOffsets(CandidateSpec[] specs)
		{
			if (specs.Length < 5)
			{
				for (int i = 0; i < specs.Length; i++)
				{
					specs[i].Offset = 0;
				}
			}
			else if (specs.Length == 5)
			{
				specs[0].Offset = 0;
				specs[1].Offset = 1;
				specs[2].Offset = 0;
				specs[3].Offset = 1;
				specs[4].Offset = 0;
			}
		}

		private static double GetDistance(vAxE rect, nhmK box)
		{
			return nV4N.a(rect, box);
		}

		/// <summary>
		/// A negative ejf0 ranks everything 1. Otherwise a spec scores 1 only when its Distance is
		/// within 0.001 of the preferred gap, which is 0 for a side-1 spec when Ljfx is set and
		/// ejf0 otherwise. Example: with ejf0 of 13, the far specs (13) score 1 and the near specs
		/// (0) score 0. With 12.3, the far specs hold 13 and also score 0.
		/// </summary>
		private static double GetProfit(YlRY preferences, CandidateSpec spec)
		{
			if (preferences.ejf0() < 0.0)
			{
				return 1.0;
			}
			double distance = ((spec.Side == 1 && preferences.Ljfx()) ? 0.0 : preferences.ejf0());
			if (Math.Abs(distance - (double)spec.Distance) < 0.001)
			{
				return 1.0;
			}
			return 0.0;
		}

		/// <summary>
		/// Rotates upVector by angle with lYTS (skipped for 0) and builds the box at Origin;
		/// PlaceLabel moves it later.
		/// </summary>
		private static nhmK CreateLabelBox(Bhm5 labelSize, nhpx upVector, double angle)
		{
			nhpx direction;
			if (angle != 0.0)
			{
				direction = upVector.lYTS(angle);
			}
			else
			{
				direction = upVector;
			}
			return new nhmK(Origin, labelSize, direction);
		}

		/// <summary>
		/// The normal is the segment direction rotated by -π/2 and passed through tYvc. Side 1,
		/// side 0 without Alternate, and side 2 with Alternate get only the plain UjfW and LjfJ
		/// orientations. The other cases combine angle or its negation (vjfC, ajft) with an
		/// optional half turn (Bjfn, ljfa), giving up to eight boxes. When no flag adds a box, a
		/// single box at UpVector rotated by angle is returned.
		/// </summary>
		private static nhmK[] CreateLabelBoxes(PAYe labelInfo, AA4F segment, CandidateSpec spec)
		{
			IList<object> boxes = new Lqf3();
			Bhm5 labelSize = labelInfo.CjeS.lj5o;
			nhpx direction = segment.Bjx7();
			if (direction.bjxM() == 0.0)
			{
				direction = UpVector;
			}
			YlRY preferences = labelInfo.mj2H;
			double angle = preferences.hjay;
			nhpx normal = direction.lYTS(-Math.PI / 2.0);
			normal.tYvc();
			sbyte side = spec.Side;
			if (side == 1 || (side == 0 && !spec.Alternate) || (side == 2 && spec.Alternate))
			{
				if (preferences.UjfW())
				{
					boxes.Add(CreateLabelBox(labelSize, UpVector, angle));
				}
				if (preferences.LjfJ())
				{
					boxes.Add(CreateLabelBox(labelSize, normal, angle));
				}
			}
			else
			{
				if (preferences.UjfW())
				{
					if (preferences.vjfC())
					{
						if (preferences.Bjfn())
						{
							boxes.Add(CreateLabelBox(labelSize, UpVector, angle));
						}
						if (preferences.ljfa())
						{
							boxes.Add(CreateLabelBox(labelSize, UpVector, angle + Math.PI));
						}
					}
					if (preferences.ajft())
					{
						if (preferences.Bjfn())
						{
							boxes.Add(CreateLabelBox(labelSize, UpVector, 0.0 - angle));
						}
						if (preferences.ljfa())
						{
							boxes.Add(CreateLabelBox(labelSize, UpVector, 0.0 - angle + Math.PI));
						}
					}
				}
				if (preferences.LjfJ())
				{
					if (preferences.vjfC())
					{
						if (preferences.Bjfn())
						{
							boxes.Add(CreateLabelBox(labelSize, normal, angle));
						}
						if (preferences.ljfa())
						{
							boxes.Add(CreateLabelBox(labelSize, normal, angle + Math.PI));
						}
					}
					if (preferences.ajft())
					{
						if (preferences.Bjfn())
						{
							boxes.Add(CreateLabelBox(labelSize, normal, 0.0 - angle));
						}
						if (preferences.ljfa())
						{
							boxes.Add(CreateLabelBox(labelSize, normal, 0.0 - angle + Math.PI));
						}
					}
				}
			}
			if (boxes.Count == 0)
			{
				return new nhmK[1] { CreateLabelBox(labelSize, UpVector, angle) };
			}
			return (nhmK[])mqf8.a<object>(boxes, new nhmK[boxes.Count]);
		}

		/// <summary>
		/// Side 1 centres the box on the anchor. For sides 0 and 2, the box is first pushed well
		/// away along the normal (negated for side 0) by Distance plus width plus height. It is
		/// then pulled back by the nearest corner's distance to the segment line minus Distance.
		/// Example: with Distance 5 and the nearest corner at 25, the box moves back 20, leaving a
		/// gap of 5.
		/// </summary>
		private static void PlaceLabel(nhmK box, AA4F segment, fhpl anchor, CandidateSpec spec)
		{
			if (spec.Side == 1)
			{
				box.djKu(anchor.rhp3, anchor.LhpO);
				return;
			}
			nhpx normal = nhpx.whpo(segment.Bjx7());
			if (spec.Side == 0)
			{
				normal = new nhpx(0.0 - normal.X, 0.0 - normal.Y);
			}
			normal.EjfS((double)spec.Distance + box.Aj2A + box.Vj2V);
			fhpl position = nhpx.Add(anchor, normal);
			box.djKu(position.rhp3, position.LhpO);
			fhpl[] corners = nhmK.uhmC(box);
			double distance = GetMinDistance(segment, corners);
			nhpx back = new nhpx(0.0 - normal.X, 0.0 - normal.Y);
			back.tYvc();
			back.EjfS(distance - Math.Abs((double)spec.Distance));
			position = nhpx.Add(position, back);
			box.djKu(position.rhp3, position.LhpO);
		}

		/// <summary>
		/// Returns double.MaxValue for an empty point array.
		/// </summary>
		private static double GetMinDistance(AA4F segment, fhpl[] points)
		{
			double min = double.MaxValue;
			for (int i = 0; i < points.Length; i++)
			{
				double distance = GetDistanceToLine(segment, points[i]);
				if (distance < min)
				{
					min = distance;
				}
			}
			return min;
		}

		/// <summary>
		/// The extent is twice the distance from the box centre to where a ray along the segment
		/// leaves the box (1 if no intersection). The count is length / (extent × Spacing), floored
		/// and clamped to [3, maxCount], then bumped to odd, so it can exceed maxCount by one.
		/// Example: length 100 and extent 20 give 5 ratios: 0, 0.25, 0.5, 0.75 and 1. With Offset
		/// 1, step is 1/6 and the ratios run from 1/6 to 5/6.
		/// </summary>
		private static double[] GetSegmentRatios(nhmK box, AA4F segment, CandidateSpec spec, int maxCount)
		{
			fhpl center = box.NYl1;
			nhpx direction = segment.Bjx7();
			direction.tYvc();
			direction.EjfS(Math.Max(box.Aj2A, box.Vj2V));
			fhpl end = nhpx.Add(center, direction);
			AA4F ray = new AA4F(center, end);
			fhpl intersection = nhmK.ehmI(box, ray, 0.0);
			double extent = ((intersection == null) ? 1.0 : (2.0 * fhpl.Distance(center, intersection)));
			int count = gqw7.a(Math.Floor(segment.bjxM() / (extent * spec.Spacing)));
			count = Math.Max(count, 3);
			count = Math.Min(count, maxCount);
			if (count % 2 == 0)
			{
				count++;
			}
			double step = 1.0 / (double)(count - 1 + 2 * spec.Offset);
			double[] ratios = new double[count];
			int index = 0;
			for (int i = spec.Offset; i < count + spec.Offset; i++)
			{
				ratios[index++] = step * (double)i;
			}
			if (spec.Offset == 0)
			{
				// Setting the last ratio to exactly 1.0 keeps rounding in step × i from leaving
				// the final sample just short of the segment end.
				ratios[count - 1] = 1.0;
			}
			return ratios;
		}

		/// <summary>
		/// Gives the perpendicular distance to the infinite line through the segment as √(|p|² −
		/// (p·d)²/|d|²), with a small negative result from rounding clamped to 0. Callers only pass
		/// segments whose bjxM() is positive. Example: a segment from (0,0) to (10,0) and the point
		/// (3,4) give 25 − 900/100 = 16, so the distance is 4.
		/// </summary>
		private static double GetDistanceToLine(AA4F segment, fhpl point)
		{
			fhpl start = segment.mjxT;
			fhpl end = segment.djx6;
			double dx = end.rhp3 - start.rhp3;
			double dy = end.LhpO - start.LhpO;
			double px = point.rhp3 - start.rhp3;
			double py = point.LhpO - start.LhpO;
			double dot = px * dx + py * dy;
			double projected = dot * dot / (dx * dx + dy * dy);
			double squared = px * px + py * py - projected;
			if (squared < 0.0)
			{
				squared = 0.0;
			}
			return Math.Sqrt(squared);
		}
	}
}
