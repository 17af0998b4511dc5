/*
 * Visits each node of the graph passed to cjod, skipping those in excludedNodes, and builds a
 * cyclic list of TV0I segments from that node's edges. It then rewrites the list with pattern
 * rules, each of which replaces a run of segments with one merged segment and records constraints
 * through mVBH.a into primaryConstraints or secondaryConstraints. The first stage runs
 * FirstCornerRule, SecondCornerRule and Rule1001, in fixed order or, when a hqDO is set and its
 * d() returns true, in random order. If the count is not then four, ChooseStart and MergeSegments
 * regroup the list, and a second stage applies the cheapest matches of Rule001, Rule100 and
 * Rule101. The rules reach the two networks through their owner, so the setters for excludedNodes
 * and random must be called before cjod for their values to count.
 */
namespace qAP9
{
	/// <summary>
	/// cjod overwrites the graph and network fields on each call, so rule objects created in
	/// CompactAround always write into the networks of the current call.
	/// </summary>
	internal class DVvB : EVvM
	{
		private uV02 graph;

		/// <summary>
		/// Receives most source-side lookups in CollectSegments; for edges whose direction is rVe8
		/// or QVef it trades roles with secondaryConstraints.
		/// </summary>
		private BVMF primaryConstraints;

		private BVMF secondaryConstraints;

		/// <summary>
		/// Nodes that cjod skips; null means no node is skipped.
		/// </summary>
		private qqOh excludedNodes;

		/// <summary>
		/// When null, ChooseStart takes the first candidate it finds and the first stage applies
		/// rules in fixed order.
		/// </summary>
		private hqDO random;

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(qqOh value)
		{
			excludedNodes = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual hqDO a()
		{
			return random;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(hqDO value)
		{
			random = value;
		}

		public virtual void cjod(mV0i input, BVMF primary, BVMF secondary)
		{
			// Throws InvalidCastException if input is not a uV02.
			graph = (uV02)input;
			primaryConstraints = primary;
			secondaryConstraints = secondary;
			// Each node is compacted on its own, but all constraints accumulate in the same two
			// networks.
			FVuA nodeCursor = graph.c();
			while (nodeCursor.vj5N())
			{
				if (excludedNodes == null || !excludedNodes.Contains(nodeCursor.eu()))
				{
					CompactAround(nodeCursor.eu());
				}
				nodeCursor.fj57();
			}
		}

		private void CompactAround(VVY4 node)
		{
			// The rules rewrite this list in place.
			qqOh segments = CollectSegments(node);
			qqOh firstRules = new qqOh();
			firstRules.Add(new FirstCornerRule(this));
			firstRules.Add(new SecondCornerRule(this));
			firstRules.Add(new Rule1001(this));
			ApplyRules(segments, firstRules, true);
			// With exactly four segments left, ApplyRules has already added any closing
			// constraints and the node is done; any other count is regrouped and reduced again.
			if (segments.Count != 4)
			{
				StartCandidate start = ChooseStart(segments);
				// The list returned by MergeSegments replaces the first-stage list for the second
				// stage.
				segments = MergeSegments(start, segments);
				qqOh secondRules = new qqOh();
				secondRules.Add(new Rule001(this));
				secondRules.Add(new Rule100(this));
				secondRules.Add(new Rule101(this));
				ApplyRules(segments, secondRules, false);
			}
		}

		/// <summary>
		/// Produces zero, one or two segments per edge in the order node.b() yields them; edges
		/// whose graph.Vjew value is 2, or any value other than 1, 3 and 4, add nothing.
		/// </summary>
		private qqOh CollectSegments(VVY4 node)
		{
			qqOh segments = new qqOh();
			fqJR edges = node.b();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (graph.Vjew(edge) != 2)
				{
					// By default the source is looked up in primaryConstraints and the edge in
					// secondaryConstraints; directions rVe8 and QVef swap the two.
					BVMF sourceNetwork = primaryConstraints;
					BVMF edgeNetwork = secondaryConstraints;
					if (graph.Kj26(edge) == VVeD.rVe8 || graph.Kj26(edge) == VVeD.QVef)
					{
						sourceNetwork = secondaryConstraints;
						edgeNetwork = primaryConstraints;
					}
					CVN3 p = edgeNetwork.a(edge);
					rAp6 source = edge.Source;
					mVBH edgeElement = new mVBH(p);
					mVBH sourceElement = new mVBH(sourceNetwork.a(source));
					// kind starts at 2, becomes 1 when graph.Vjew(source) holds and 0 when
					// graph.a(source) holds; the later test wins, so a source passing both gets 0.
					int kind = 2;
					if (graph.Vjew(source))
					{
						kind = 1;
					}
					if (graph.a(source))
					{
						kind = 0;
					}
					TV0I segment;
					switch (graph.Vjew(edge))
					{
					// Value 1 gives one segment from the source element to the edge element, with
					// 0 as the third argument.
					case 1:
						segment = new TV0I(sourceElement, edgeElement, 0, graph.Kj26(edge), kind);
						segments.Add(segment);
						break;
					// Value 4 gives two segments with 1 as the third argument: edge-to-source with
					// the reversed direction, then source-to-edge with the edge's own direction.
					case 4:
					{
						VVeD reversed = graph.Kj26(edge).b();
						segment = new TV0I(edgeElement, sourceElement, 1, reversed, kind);
						segments.Add(segment);
						segment = new TV0I(sourceElement, edgeElement, 1, graph.Kj26(edge), kind);
						segments.Add(segment);
						break;
					}
					// Value 3 gives one source-to-edge segment; when graph.sj2T(source) holds, its
					// two flags are set from graph.a applied to graph.c(edge) and to graph.c of
					// graph.b().p(edge).
					case 3:
						segment = new TV0I(sourceElement, edgeElement, 1, graph.Kj26(edge), kind);
						if (graph.sj2T(source))
						{
							if (graph.a(graph.c(edge)))
							{
								segment.a(true);
							}
							if (graph.a(graph.c(graph.b().p(edge))))
							{
								segment.b(true);
							}
						}
						segments.Add(segment);
						break;
					}
				}
				edges.fj57();
			}
			return segments;
		}

		/// <summary>
		/// Turns the list one step per iteration and tracks b() values: a b 0 sets state 1 and each
		/// following b 1 adds one, up to 5; a further b 1 resets to 0. A c() 2 segment is a
		/// candidate with state 0, and a b 0 segment is a candidate at state 2, 4 or 5, that is,
		/// after one, three or four b 1 segments that follow a b 0.
		/// </summary>
		private StartCandidate ChooseStart(qqOh segments)
		{
			qqOh candidates = new qqOh();
			int state = 0;
			StartCandidate first = null;
			TV0I current = null;
			TV0I previous = null;
			while (true)
			{
				// previous trails current by one and is null only on the first pass; candidates at
				// states 2, 4 and 5 always have a previous, since those states need earlier
				// segments.
				previous = current;
				current = (TV0I)segments.nqO0(0);
				// With a hqDO, the scan stops when the first candidate comes round again, so
				// candidates are gathered over one full cycle; the break comes before rotating,
				// which leaves that segment at the head.
				if (first != null && first.a() == current)
				{
					break;
				}
				segments.WqO9();
				segments.Add(current);
				if (current.c() == 2)
				{
					state = 0;
					StartCandidate candidate = new StartCandidate(current, previous, state);
					// Without a hqDO, the list has just been turned, so the returned candidate's
					// segment sits at the tail.
					if (random == null)
					{
						return candidate;
					}
					if (first == null)
					{
						first = candidate;
					}
					candidates.Add(candidate);
				}
				if (current.b() == 0 && (state == 2 || state == 4 || state == 5))
				{
					StartCandidate candidate = new StartCandidate(current, previous, state);
					if (random == null)
					{
						return candidate;
					}
					if (first == null)
					{
						first = candidate;
					}
					candidates.Add(candidate);
					state = 1;
				}
				else if (current.b() == 1 && state == 4)
				{
					state = 5;
				}
				else if (current.b() == 1 && state == 3)
				{
					state = 4;
				}
				else if (current.b() == 1 && state == 2)
				{
					state = 3;
				}
				else if (current.b() == 1 && state == 1)
				{
					state = 2;
				}
				else if (current.b() == 0)
				{
					state = 1;
				}
				else
				{
					state = 0;
				}
			}
			// The candidate is picked by using random.ejsh(candidates.Count) as the index.
			return (StartCandidate)candidates[random.ejsh(candidates.Count)];
		}

		/// <summary>
		/// Consumes the list from just after the start segment and gathers the segments into mVBH
		/// groups. Each new group emits a TV0I from the previous group with 2 as fifth argument,
		/// and the last group links back to the first, so the result is again a cycle.
		/// </summary>
		internal virtual qqOh MergeSegments(StartCandidate start, qqOh segments)
		{
			int state = start.c();
			TV0I current = start.a();
			TV0I previous = start.b();
			// Turns the list until the start segment is at the tail, so consumption begins right
			// after it and ends on it; with no hqDO it is already there and the loop does nothing.
			while (segments.AqOs != current)
			{
				segments.Add(segments.WqO9());
			}
			TV0I stop = current;
			mVBH firstGroup = null;
			mVBH lastGroup = null;
			VVeD direction = null;
			mVBH group = new mVBH();
			// Candidates found at state 2, 4 or 5 also put the previous segment's e() side into
			// the first group.
			if (state != 0)
			{
				group.a(previous.e().c());
			}
			group.a(current.f().c());
			qqOh merged = new qqOh();
			int kind = -1;
			current = null;
			mVBH firstEnd = null;
			// Each outer pass reads one group. The inner loop consumes segments while they move
			// the state 0 → 1 on b 0, 1 → 2 on b 1, 2 → 3 on b 1 and 3 → 0 on b 0, and it stops at
			// the first segment that leaves the state unchanged or has c() 2.
			while (current != stop)
			{
				state = 0;
				mVBH end = null;
				int lastState;
				do
				{
					previous = current;
					current = (TV0I)segments.nqO0(0);
					segments.WqO9();
					// end keeps the f() of the first segment consumed in this pass, for the
					// constraint from the previous group below.
					if (end == null)
					{
						end = current.f();
					}
					if (current.c() == 2)
					{
						state = -1;
						break;
					}
					lastState = state;
					if (state == 0 && current.b() == 0)
					{
						state = 1;
					}
					else if (state == 1 && current.b() == 1)
					{
						group.a(current.f().c());
						state = 2;
					}
					else if (state == 2 && current.b() == 1)
					{
						state = 3;
					}
					else if (state == 3 && current.b() == 0)
					{
						group.a(current.f().c());
						state = 0;
					}
				}
				while (lastState != state);
				// The first group is held back so that the final segment can close the cycle onto
				// it.
				if (firstGroup == null)
				{
					firstGroup = group;
					firstEnd = end;
				}
				else
				{
					TV0I item = new TV0I(lastGroup, group, kind, direction, 2);
					merged.Add(item);
					// Skipped when end equals current.f(), as happens when this pass consumed only
					// current.
					if (end != current.f())
					{
						AddConstraints(direction, lastGroup, end);
					}
				}
				lastGroup = group;
				group = new mVBH();
				// The stop state decides how the next group starts; stopping in state 0 or 1 means
				// the pattern broke off before a usable point, and that throws.
				switch (state)
				{
				case -1:
					group.a(current.f().c());
					direction = current.d();
					kind = current.b();
					break;
				case 0:
				case 1:
					throw new System.Exception("Consistency error: State == " + state);
				// Stopped on a b 0 after b 0, b 1: the group spans previous.e() and current.f(),
				// with kind 0.
				case 2:
					group.a(previous.e().c());
					group.a(current.f().c());
					direction = current.d();
					kind = 0;
					break;
				// Stopped on a b 1 after b 0, b 1, b 1, so one more segment is read. A b 0 joins
				// it to this group with kind 1; otherwise a kind 1 segment with reversed direction
				// closes this group, and a new group starts from current.f() and the f() of the
				// segment after that, which becomes current.
				case 3:
				{
					group.a(current.e().c());
					TV0I next = (TV0I)segments.nqO0(0);
					segments.WqO9();
					if (next.b() == 0)
					{
						group.a(next.f().c());
						kind = 1;
						direction = next.d();
						current = next;
						break;
					}
					kind = 1;
					direction = current.d();
					VVeD reversed = direction.b();
					merged.Add(new TV0I(lastGroup, group, 1, reversed, 2));
					lastGroup = group;
					group = new mVBH();
					group.a(current.f().c());
					TV0I following = (TV0I)segments.nqO0(0);
					segments.WqO9();
					group.a(following.f().c());
					current = following;
					break;
				}
				}
			}
			// Closes the cycle onto firstGroup and ties lastGroup to firstEnd using the last
			// direction.
			merged.Add(new TV0I(lastGroup, firstGroup, kind, direction, 2));
			AddConstraints(direction, lastGroup, firstEnd);
			return merged;
		}

		/// <summary>
		/// Adds one constraint of 1 between from and to for each of the four values that the
		/// reversed direction passes b() for. rVe8 and QVef go to primaryConstraints and SVew and
		/// pVeI to secondaryConstraints, each pair with opposite orientation; a null direction adds
		/// nothing.
		/// </summary>
		private void AddConstraints(VVeD direction, mVBH from, mVBH to)
		{
			if (direction == null)
			{
				return;
			}
			VVeD reversed = direction.b();
			if (reversed.b(VVeD.rVe8))
			{
				mVBH.a(primaryConstraints, from, to, 1);
			}
			if (reversed.b(VVeD.QVef))
			{
				mVBH.a(primaryConstraints, to, from, 1);
			}
			if (reversed.b(VVeD.SVew))
			{
				mVBH.a(secondaryConstraints, to, from, 1);
			}
			if (reversed.b(VVeD.pVeI))
			{
				mVBH.a(secondaryConstraints, from, to, 1);
			}
		}

		private void ApplyRules(qqOh segments, qqOh rules, bool firstStage)
		{
			// The second stage always uses cheapest matches; the first stage is random only when a
			// hqDO is set and its d() returns true.
			bool randomized = random != null;
			if (!firstStage)
			{
				ApplyCheapestMatches(segments, rules);
			}
			else if (randomized && random.d())
			{
				ApplyRulesRandomly(segments, rules);
			}
			else
			{
				ApplyRulesInOrder(segments, rules);
			}
			// Closing constraints are added only to a four-segment list whose b() values are all
			// 0.
			if (segments.Count != 4)
			{
				return;
			}
			TV0I[] sides = new TV0I[4]
			{
				(TV0I)segments.nqO0(0),
				(TV0I)segments.nqO0(1),
				(TV0I)segments.nqO0(2),
				(TV0I)segments.nqO0(3)
			};
			if (sides[0].b() != 0 || sides[1].b() != 0 || sides[2].b() != 0 || sides[3].b() != 0)
			{
				return;
			}
			// index is the first side whose direction passes b(rVe8), and its cyclic neighbours
			// come from % 4. For index 2 this means sides[3].f() to sides[2].e() in
			// secondaryConstraints and sides[1].e() to sides[2].f() in primaryConstraints.
			int index = 0;
			while (index < 4 && !sides[index].d().b(VVeD.rVe8))
			{
				index++;
			}
			mVBH.a(secondaryConstraints, sides[(index + 1) % 4].f(), sides[index].e(), 1);
			mVBH.a(primaryConstraints, sides[(index + 3) % 4].e(), sides[index].f(), 1);
		}

		/// <summary>
		/// Copies the rules into an array by walking the list cells, then tries one randomly drawn
		/// rule at each rotation. A success redraws from all rules and clears the tried set; a rule
		/// that fails at all count rotations is marked tried and the next draw is made only from
		/// untried rules.
		/// </summary>
		private void ApplyRulesRandomly(qqOh segments, qqOh rules)
		{
			Rule[] ruleArray = new Rule[rules.Count];
			int filled = 0;
			HhGx cell = rules.kqOD;
			while (cell != null)
			{
				ruleArray[filled] = (Rule)cell.AhGX;
				cell = cell.ShGg();
				filled++;
			}
			int position = 0;
			// count is refreshed after each success because the rules shrink the list.
			int count = segments.Count;
			int index = random.ejsh(ruleArray.Length);
			bool[] tried = new bool[ruleArray.Length];
			int triedCount = 0;
			Rule rule = ruleArray[index];
			while (position < count)
			{
				if (rule.Xjox(segments))
				{
					position = 0;
					count = segments.Count;
					index = random.ejsh(ruleArray.Length);
					rule = ruleArray[index];
					tried = new bool[ruleArray.Length];
					triedCount = 0;
				}
				else
				{
					// A failed try turns the list one step, so the rule sees the next segment at
					// the head.
					segments.Add(segments.WqO9());
					position++;
					if (position == count)
					{
						tried[index] = true;
						triedCount++;
						// Once the last rule is marked tried, position stays equal to count and
						// the loop exits.
						if (triedCount < ruleArray.Length)
						{
							position = 0;
							count = segments.Count;
							// Example: with three rules and rule 1 tried, untried is [0, 2] and
							// ejsh(2) chooses between them.
							int[] untried = new int[ruleArray.Length - triedCount];
							int next = 0;
							for (int i = 0; i < ruleArray.Length; i++)
							{
								if (!tried[i])
								{
									untried[next++] = i;
								}
							}
							index = untried[random.ejsh(untried.Length)];
							rule = ruleArray[index];
						}
					}
				}
			}
		}

		/// <summary>
		/// Tries the rules in list order at each rotation and takes the first that succeeds; any
		/// success restarts the rotation count, so the loop ends only after count rotations in a
		/// row where no rule fits.
		/// </summary>
		private void ApplyRulesInOrder(qqOh segments, qqOh rules)
		{
			int position = 0;
			int count = segments.Count;
			while (position < count)
			{
				bool applied = false;
				WVYw cursor = rules.Cursor();
				while (cursor.vj5N() && !applied)
				{
					applied = ((Rule)cursor.sj55).Xjox(segments);
					cursor.fj57();
				}
				if (applied)
				{
					position = 0;
					count = segments.Count;
				}
				else
				{
					segments.Add(segments.WqO9());
					position++;
				}
			}
		}

		/// <summary>
		/// Each round rescans every rule with FindMatches, because applied matches rewrite the
		/// list, and applies all matches tied at the lowest Cost.
		/// </summary>
		private void ApplyCheapestMatches(qqOh segments, qqOh rules)
		{
			System.Collections.Generic.IList<object> matches = new Lqf3();
			while (true)
			{
				matches.Clear();
				for (WVYw cursor = rules.Cursor(); cursor.vj5N(); cursor.fj57())
				{
					Rule rule = (Rule)cursor.sj55;
					mqf8.b(matches, rule.FindMatches(segments));
				}
				System.Collections.Generic.IList<object> cheapest = new Lqf3();
				double minimum = double.MaxValue;
				IIterator iterator = mqf8.c(matches);
				while (iterator.HasNext())
				{
					Match match = (Match)iterator.Next();
					// Ties use exact double equality: with costs 2, 1.5 and 1.5, both 1.5 matches
					// are kept.
					if (minimum > match.Cost)
					{
						minimum = match.Cost;
						cheapest.Clear();
						cheapest.Add(match);
					}
					else if (minimum == match.Cost)
					{
						cheapest.Add(match);
					}
				}
				if (!mqf8.b(cheapest))
				{
					// Matches in cheapest can overlap; Match.Apply skips any whose segments an
					// earlier application this round has already marked.
					for (int i = 0; i < cheapest.Count; i++)
					{
						((Match)cheapest[i]).Apply(segments);
					}
				}
				// The loop leaves only through this mqf8.b test on the round's matches, so rounds
				// that apply matches rescan.
				if (mqf8.b(matches))
				{
					break;
				}
			}
		}

		/// <summary>
		/// Returns the next cell, wrapping from the last cell to list.TqOI, so windows can run past
		/// the end of the list.
		/// </summary>
		internal static HhGx NextCyclic(HhGx cell, qqOh list)
		{
			HhGx next = cell.dhG5();
			if (next == null)
			{
				next = list.TqOI;
			}
			return next;
		}

		/// <summary>
		/// Holds a segment where MergeSegments may start, the segment before it in cyclic order,
		/// and the ChooseStart state at that point, which decides whether previous joins the first
		/// group.
		/// </summary>
		internal class StartCandidate
		{
			private readonly TV0I first;

			private readonly TV0I previous;

			private readonly int state;

			[System.Runtime.CompilerServices.SpecialName]
			public virtual TV0I a()
			{
				return first;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual TV0I b()
			{
				return previous;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual int c()
			{
				return state;
			}

			internal StartCandidate(TV0I first, TV0I previous, int state)
			{
				this.first = first;
				this.previous = previous;
				this.state = state;
			}
		}

		/// <summary>
		/// Rules work in two ways: Xjox tests and rewrites at the list head in one step for the
		/// first stage, while FindMatches, CreateMatch and ApplyMatch gather costed matches for the
		/// second stage. The base Matches never matches, so rules that only override Xjox yield no
		/// matches.
		/// </summary>
		internal abstract class Rule
		{
			public abstract bool Xjox(qqOh segments);

			internal virtual void ApplyMatch(Match match, qqOh segments)
			{
			}

			internal virtual bool Matches(TV0I first, TV0I second, TV0I third)
			{
				return false;
			}

			internal virtual Match CreateMatch(HhGx cell, TV0I first, TV0I second, TV0I third)
			{
				if (!Matches(first, second, third))
				{
					return null;
				}
				return new Match((TV0I)cell.AhGX, first, second, third, cell, this);
			}

			/// <summary>
			/// Visits each rotation once, using the three cells after the head as the window and
			/// storing the head cell with the match; the head is then moved to the tail with WqOM
			/// and FqOj, and after Count steps the list is back in its starting order.
			/// </summary>
			internal virtual System.Collections.Generic.IList<object> FindMatches(qqOh segments)
			{
				System.Collections.Generic.IList<object> result = new Lqf3();
				for (int i = 0; i < segments.Count; i++)
				{
					HhGx cell = segments.TqOI.dhG5();
					TV0I first = (TV0I)cell.AhGX;
					cell = cell.dhG5();
					TV0I second = (TV0I)cell.AhGX;
					TV0I third = (TV0I)cell.dhG5().AhGX;
					Match match = CreateMatch(segments.TqOI, first, second, third);
					if (match != null)
					{
						result.Add(match);
					}
					HhGx head = segments.TqOI;
					segments.WqOM(head);
					segments.FqOj(head);
				}
				return result;
			}
		}

		/// <summary>
		/// A window of three segments, the head segment before it, the head's cell and the rule
		/// that found it. Cost is first.a() + second.a(), so 2.0 and 3.5 give 5.5.
		/// </summary>
		internal class Match
		{
			internal readonly TV0I Head;

			internal readonly TV0I First;

			internal readonly TV0I Second;

			internal readonly TV0I Third;

			internal readonly HhGx Cell;

			private readonly Rule rule;

			internal readonly double Cost;

			internal Match(TV0I head, TV0I first, TV0I second, TV0I third, HhGx cell, Rule rule)
			{
				Head = head;
				First = first;
				Second = second;
				Third = third;
				Cell = cell;
				this.rule = rule;
				Cost = first.a() + second.a();
			}

			internal virtual void Apply(qqOh segments)
			{
				// Runs only if all four segments still have oV6h true; ApplyMatch sets it false on
				// First, Second and Third, which blocks later overlapping matches in the same
				// round.
				if (Head.oV6h && First.oV6h && Second.oV6h && Third.oV6h)
				{
					rule.ApplyMatch(this, segments);
				}
			}
		}

		internal class Rule101 : Rule
		{
			private readonly DVvB owner;

			/// <summary>
			/// Collapses the window into one segment with 1 as third argument. Head gets
			/// Second.a(); the cell after Head, which held First, gets a replacement of length
			/// First.a() + Third.a() (3 and 5 give 8), and the two cells after that are removed.
			/// </summary>
			internal override void ApplyMatch(Match match, qqOh segments)
			{
				match.Head.a(match.Second.a());
				double length = match.First.a() + match.Third.a();
				TV0I replacement = new TV0I(match.Third.e(), match.First.f(), 1, match.First.d(), 2, length);
				HhGx cell = DVvB.NextCyclic(match.Cell, segments);
				cell.AhGX = replacement;
				HhGx next = DVvB.NextCyclic(cell, segments);
				segments.WqOM(next);
				segments.WqOM(DVvB.NextCyclic(next, segments));
				match.First.oV6h = false;
				match.Second.oV6h = false;
				match.Third.oV6h = false;
				mVBH thirdStart = match.Third.e();
				mVBH thirdEnd = match.Third.f();
				mVBH secondEnd = match.Second.f();
				mVBH firstEnd = match.First.f();
				// The else-if chain uses only the first of SVew, pVeI, QVef and rVe8 that Third's
				// direction passes. SVew and pVeI put the Third-to-First end constraint in
				// secondaryConstraints, QVef and rVe8 put it in primaryConstraints, and the other
				// constraint goes to the other network.
				if (match.Third.d().b(VVeD.SVew))
				{
					mVBH.a(owner.secondaryConstraints, thirdEnd, firstEnd, 1);
					mVBH.a(owner.primaryConstraints, secondEnd, thirdStart, 1);
				}
				else if (match.Third.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.secondaryConstraints, firstEnd, thirdEnd, 1);
					mVBH.a(owner.primaryConstraints, thirdStart, secondEnd, 1);
				}
				else if (match.Third.d().b(VVeD.QVef))
				{
					mVBH.a(owner.primaryConstraints, thirdEnd, firstEnd, 1);
					mVBH.a(owner.secondaryConstraints, thirdStart, secondEnd, 1);
				}
				else if (match.Third.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.primaryConstraints, firstEnd, thirdEnd, 1);
					mVBH.a(owner.secondaryConstraints, secondEnd, thirdStart, 1);
				}
			}

			/// <summary>
			/// The window's b() values must read 1, 0, 1.
			/// </summary>
			internal override bool Matches(TV0I first, TV0I second, TV0I third)
			{
				if (third.b() == 1 && second.b() == 0)
				{
					return first.b() == 1;
				}
				return false;
			}

			/// <summary>
			/// Head-based form of the same rewrite: it checks the segments at positions two to four
			/// and adds the same constraint table as ApplyMatch, keyed on fourth, but sets no
			/// lengths.
			/// </summary>
			public override bool Xjox(qqOh segments)
			{
				if (segments.Count < 4)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				if (!Matches(second, third, fourth))
				{
					return false;
				}
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				TV0I merged = new TV0I(fourth.e(), second.f(), 1, second.d(), 2);
				segments.Add(merged);
				segments.Add(first);
				mVBH fourthStart = fourth.e();
				mVBH fourthEnd = fourth.f();
				mVBH thirdEnd = third.f();
				mVBH secondEnd = second.f();
				if (fourth.d().b(VVeD.SVew))
				{
					mVBH.a(owner.secondaryConstraints, fourthEnd, secondEnd, 1);
					mVBH.a(owner.primaryConstraints, thirdEnd, fourthStart, 1);
				}
				else if (fourth.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.secondaryConstraints, secondEnd, fourthEnd, 1);
					mVBH.a(owner.primaryConstraints, fourthStart, thirdEnd, 1);
				}
				else if (fourth.d().b(VVeD.QVef))
				{
					mVBH.a(owner.primaryConstraints, fourthEnd, secondEnd, 1);
					mVBH.a(owner.secondaryConstraints, fourthStart, thirdEnd, 1);
				}
				else if (fourth.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.primaryConstraints, secondEnd, fourthEnd, 1);
					mVBH.a(owner.secondaryConstraints, thirdEnd, fourthStart, 1);
				}
				return true;
			}

			public override string ToString()
			{
				return "101";
			}

			internal Rule101(DVvB owner)
			{
				this.owner = owner;
			}
		}

		internal class Rule100 : Rule
		{
			private readonly DVvB owner;

			/// <summary>
			/// Same collapse as Rule101, but the replacement takes 0 as third argument and length
			/// max(0, Third.a() - First.a()): 3 and 5 give 2, while 5 and 3 give 0.
			/// </summary>
			internal override void ApplyMatch(Match match, qqOh segments)
			{
				match.Head.a(match.Second.a());
				double length = System.Math.Max(0.0, match.Third.a() - match.First.a());
				TV0I replacement = new TV0I(match.Third.e(), match.First.f(), 0, match.First.d(), 2, length);
				HhGx cell = DVvB.NextCyclic(match.Cell, segments);
				cell.AhGX = replacement;
				HhGx next = DVvB.NextCyclic(cell, segments);
				segments.WqOM(next);
				segments.WqOM(DVvB.NextCyclic(next, segments));
				match.First.oV6h = false;
				match.Second.oV6h = false;
				match.Third.oV6h = false;
				mVBH thirdStart = match.Third.e();
				mVBH thirdEnd = match.Third.f();
				mVBH secondEnd = match.Second.f();
				mVBH firstEnd = match.First.f();
				if (match.Third.d().b(VVeD.SVew))
				{
					mVBH.a(owner.secondaryConstraints, thirdEnd, firstEnd, 1);
					mVBH.a(owner.primaryConstraints, secondEnd, thirdStart, 1);
				}
				else if (match.Third.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.secondaryConstraints, firstEnd, thirdEnd, 1);
					mVBH.a(owner.primaryConstraints, thirdStart, secondEnd, 1);
				}
				else if (match.Third.d().b(VVeD.QVef))
				{
					mVBH.a(owner.primaryConstraints, thirdEnd, firstEnd, 1);
					mVBH.a(owner.secondaryConstraints, thirdStart, secondEnd, 1);
				}
				else if (match.Third.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.primaryConstraints, firstEnd, thirdEnd, 1);
					mVBH.a(owner.secondaryConstraints, secondEnd, thirdStart, 1);
				}
			}

			internal override bool Matches(TV0I first, TV0I second, TV0I third)
			{
				// The window's b() values must read 1, 0, 0.
				if (third.b() == 0 && second.b() == 0)
				{
					return first.b() == 1;
				}
				return false;
			}

			/// <summary>
			/// Head-based form, with the same constraint table as Rule101.Xjox and a merged segment
			/// taking 0 as third argument.
			/// </summary>
			public override bool Xjox(qqOh segments)
			{
				if (segments.Count < 4)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				if (!Matches(second, third, fourth))
				{
					return false;
				}
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				TV0I merged = new TV0I(fourth.e(), second.f(), 0, second.d(), 2);
				segments.Add(merged);
				segments.Add(first);
				mVBH fourthStart = fourth.e();
				mVBH fourthEnd = fourth.f();
				mVBH thirdEnd = third.f();
				mVBH secondEnd = second.f();
				if (fourth.d().b(VVeD.SVew))
				{
					mVBH.a(owner.secondaryConstraints, fourthEnd, secondEnd, 1);
					mVBH.a(owner.primaryConstraints, thirdEnd, fourthStart, 1);
				}
				else if (fourth.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.secondaryConstraints, secondEnd, fourthEnd, 1);
					mVBH.a(owner.primaryConstraints, fourthStart, thirdEnd, 1);
				}
				else if (fourth.d().b(VVeD.QVef))
				{
					mVBH.a(owner.primaryConstraints, fourthEnd, secondEnd, 1);
					mVBH.a(owner.secondaryConstraints, fourthStart, thirdEnd, 1);
				}
				else if (fourth.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.primaryConstraints, secondEnd, fourthEnd, 1);
					mVBH.a(owner.secondaryConstraints, thirdEnd, fourthStart, 1);
				}
				return true;
			}

			public override string ToString()
			{
				return "100";
			}

			internal Rule100(DVvB owner)
			{
				this.owner = owner;
			}
		}

		internal class Rule001 : Rule
		{
			private readonly DVvB owner;

			internal override void ApplyMatch(Match match, qqOh segments)
			{
				// Head gets the negated Second.a(); the replacement takes 0 as third argument and
				// length First.a() + Third.a().
				match.Head.a(-match.Second.a());
				double length = match.First.a() + match.Third.a();
				TV0I replacement = new TV0I(match.Third.e(), match.First.f(), 0, match.First.d(), 2, length);
				HhGx cell = DVvB.NextCyclic(match.Cell, segments);
				cell.AhGX = replacement;
				HhGx next = DVvB.NextCyclic(cell, segments);
				segments.WqOM(next);
				segments.WqOM(DVvB.NextCyclic(next, segments));
				match.First.oV6h = false;
				match.Second.oV6h = false;
				match.Third.oV6h = false;
				mVBH thirdStart = match.Third.e();
				mVBH thirdEnd = match.Third.f();
				mVBH firstEnd = match.First.f();
				mVBH secondEnd = match.Second.f();
				if (match.Third.d().b(VVeD.SVew))
				{
					mVBH.a(owner.primaryConstraints, secondEnd, thirdStart, 1);
					mVBH.a(owner.secondaryConstraints, thirdEnd, firstEnd, 1);
				}
				else if (match.Third.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.primaryConstraints, thirdStart, secondEnd, 1);
					mVBH.a(owner.secondaryConstraints, firstEnd, thirdEnd, 1);
				}
				else if (match.Third.d().b(VVeD.QVef))
				{
					mVBH.a(owner.secondaryConstraints, thirdStart, secondEnd, 1);
					mVBH.a(owner.primaryConstraints, thirdEnd, firstEnd, 1);
				}
				else if (match.Third.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.secondaryConstraints, secondEnd, thirdStart, 1);
					mVBH.a(owner.primaryConstraints, firstEnd, thirdEnd, 1);
				}
			}

			internal override bool Matches(TV0I first, TV0I second, TV0I third)
			{
				// The window's b() values must read 0, 0, 1.
				if (third.b() == 1 && second.b() == 0)
				{
					return first.b() == 0;
				}
				return false;
			}

			public override bool Xjox(qqOh segments)
			{
				if (segments.Count < 4)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				// The same test as Matches, written inline for second, third and fourth.
				if (fourth.b() != 1 || third.b() != 0 || second.b() != 0)
				{
					return false;
				}
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				TV0I merged = new TV0I(fourth.e(), second.f(), 0, second.d(), 2);
				segments.Add(merged);
				segments.Add(first);
				mVBH fourthStart = fourth.e();
				mVBH fourthEnd = fourth.f();
				mVBH secondEnd = second.f();
				mVBH thirdEnd = third.f();
				if (fourth.d().b(VVeD.SVew))
				{
					mVBH.a(owner.primaryConstraints, thirdEnd, fourthStart, 1);
					mVBH.a(owner.secondaryConstraints, fourthEnd, secondEnd, 1);
				}
				else if (fourth.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.primaryConstraints, fourthStart, thirdEnd, 1);
					mVBH.a(owner.secondaryConstraints, secondEnd, fourthEnd, 1);
				}
				else if (fourth.d().b(VVeD.QVef))
				{
					mVBH.a(owner.secondaryConstraints, fourthStart, thirdEnd, 1);
					mVBH.a(owner.primaryConstraints, fourthEnd, secondEnd, 1);
				}
				else if (fourth.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.secondaryConstraints, thirdEnd, fourthStart, 1);
					mVBH.a(owner.primaryConstraints, secondEnd, fourthEnd, 1);
				}
				return true;
			}

			public override string ToString()
			{
				return "001";
			}

			internal Rule001(DVvB owner)
			{
				this.owner = owner;
			}
		}

		internal class SecondCornerRule : Rule
		{
			private readonly DVvB owner;

			/// <summary>
			/// Needs b() values 0, 0, 0, 1 for first to fourth and c() values 1, 1, 2 for second to
			/// fourth. It merges second to fourth into one segment, keeps first, and adds one
			/// constraint between fourth.e() and first.f() chosen by fourth's direction.
			/// </summary>
			public override bool Xjox(qqOh segments)
			{
				if (segments.Count < 4)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				if (fourth.b() != 1 || third.b() != 0 || second.b() != 0 || first.b() != 0 || fourth.c() != 2 || third.c() != 1 || second.c() != 1)
				{
					return false;
				}
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				TV0I merged = new TV0I(fourth.e(), second.f(), 0, second.d(), 2);
				segments.Add(merged);
				segments.Add(first);
				mVBH start = fourth.e();
				mVBH end = first.f();
				if (fourth.d().b(VVeD.SVew))
				{
					mVBH.a(owner.primaryConstraints, start, end, 1);
				}
				else if (fourth.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.primaryConstraints, end, start, 1);
				}
				else if (fourth.d().b(VVeD.QVef))
				{
					mVBH.a(owner.secondaryConstraints, end, start, 1);
				}
				else if (fourth.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.secondaryConstraints, start, end, 1);
				}
				return true;
			}

			internal SecondCornerRule(DVvB owner)
			{
				this.owner = owner;
			}
		}

		internal class FirstCornerRule : Rule
		{
			private readonly DVvB owner;

			/// <summary>
			/// Needs b() values 1, 0, 0, 0 and c() values 2, 1, 1 for first to third. It makes
			/// three NqOT calls, not four, re-adds no first, and adds a segment from fourth.f() to
			/// first.f(); its single constraint is chosen by second's direction.
			/// </summary>
			public override bool Xjox(qqOh segments)
			{
				if (segments.Count < 4)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				if (fourth.b() != 0 || third.b() != 0 || second.b() != 0 || first.b() != 1 || first.c() != 2 || third.c() != 1 || second.c() != 1)
				{
					return false;
				}
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				TV0I merged = new TV0I(fourth.f(), first.f(), 0, first.d(), 2);
				segments.Add(merged);
				mVBH start = fourth.e();
				mVBH end = first.f();
				if (second.d().b(VVeD.SVew))
				{
					mVBH.a(owner.primaryConstraints, start, end, 1);
				}
				else if (second.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.primaryConstraints, end, start, 1);
				}
				else if (second.d().b(VVeD.QVef))
				{
					mVBH.a(owner.secondaryConstraints, end, start, 1);
				}
				else if (second.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.secondaryConstraints, start, end, 1);
				}
				return true;
			}

			internal FirstCornerRule(DVvB owner)
			{
				this.owner = owner;
			}
		}

		internal class Rule1001 : Rule
		{
			/// <summary>
			/// Both sub-rules are built once per Rule1001 and share its owner.
			/// </summary>
			private Rule1001First firstRule;

			private Rule1001Second secondRule;

			private readonly DVvB owner;

			public override bool Xjox(qqOh segments)
			{
				// Needs at least six segments, b() values 1, 0, 0, 1 and c() values 2, 1, 1, 2;
				// first.h() sends the window to Rule1001First, otherwise fourth.g() sends it to
				// Rule1001Second, and a window with neither flag throws.
				if (segments.Count < 6)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				if (fourth.b() != 1)
				{
					return false;
				}
				if (third.b() != 0)
				{
					return false;
				}
				if (second.b() != 0)
				{
					return false;
				}
				if (first.b() != 1)
				{
					return false;
				}
				if (fourth.c() != 2)
				{
					return false;
				}
				if (third.c() != 1)
				{
					return false;
				}
				if (second.c() != 1)
				{
					return false;
				}
				if (first.c() != 2)
				{
					return false;
				}
				if (first.h())
				{
					return firstRule.Xjox(segments);
				}
				if (fourth.g())
				{
					return secondRule.Xjox(segments);
				}
				throw new System.Exception("Cannot dispatch 1001 rule in KanCompactor !");
			}

			public Rule1001(DVvB owner)
			{
				this.owner = owner;
				firstRule = new Rule1001First(this.owner);
				secondRule = new Rule1001Second(this.owner);
			}
		}

		internal class Rule1001First : Rule
		{
			private readonly DVvB owner;

			/// <summary>
			/// Repeats Rule1001's pattern test with only a four-segment minimum and rewrites like
			/// FirstCornerRule: three NqOT calls and a segment from fourth.f() to first.f().
			/// </summary>
			public override bool Xjox(qqOh segments)
			{
				if (segments.Count < 4)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				if (fourth.b() != 1 || third.b() != 0 || second.b() != 0 || first.b() != 1 || fourth.c() != 2 || third.c() != 1 || second.c() != 1 || first.c() != 2)
				{
					return false;
				}
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				TV0I merged = new TV0I(fourth.f(), first.f(), 0, first.d(), 2);
				segments.Add(merged);
				mVBH start = fourth.e();
				mVBH end = first.f();
				if (second.d().b(VVeD.SVew))
				{
					mVBH.a(owner.primaryConstraints, start, end, 1);
				}
				else if (second.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.primaryConstraints, end, start, 1);
				}
				else if (second.d().b(VVeD.QVef))
				{
					mVBH.a(owner.secondaryConstraints, end, start, 1);
				}
				else if (second.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.secondaryConstraints, start, end, 1);
				}
				return true;
			}

			internal Rule1001First(DVvB owner)
			{
				this.owner = owner;
			}
		}

		internal class Rule1001Second : Rule
		{
			private readonly DVvB owner;

			/// <summary>
			/// Rewrites like SecondCornerRule and keeps first. Its constraint between fourth.e()
			/// and first.f() follows second's direction with Rule1001First's orientations reversed,
			/// so SVew adds end to start in primaryConstraints.
			/// </summary>
			public override bool Xjox(qqOh segments)
			{
				if (segments.Count < 4)
				{
					return false;
				}
				HhGx cell = segments.TqOI;
				TV0I first = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I second = (TV0I)cell.AhGX;
				cell = cell.dhG5();
				TV0I third = (TV0I)cell.AhGX;
				TV0I fourth = (TV0I)cell.dhG5().AhGX;
				if (fourth.b() != 1 || third.b() != 0 || second.b() != 0 || first.b() != 1 || fourth.c() != 2 || third.c() != 1 || second.c() != 1 || first.c() != 2)
				{
					return false;
				}
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				segments.NqOT();
				TV0I merged = new TV0I(fourth.e(), second.f(), 0, second.d(), 2);
				segments.Add(merged);
				segments.Add(first);
				mVBH start = fourth.e();
				mVBH end = first.f();
				if (second.d().b(VVeD.SVew))
				{
					mVBH.a(owner.primaryConstraints, end, start, 1);
				}
				else if (second.d().b(VVeD.pVeI))
				{
					mVBH.a(owner.primaryConstraints, start, end, 1);
				}
				else if (second.d().b(VVeD.QVef))
				{
					mVBH.a(owner.secondaryConstraints, start, end, 1);
				}
				else if (second.d().b(VVeD.rVe8))
				{
					mVBH.a(owner.secondaryConstraints, end, start, 1);
				}
				return true;
			}

			internal Rule1001Second(DVvB owner)
			{
				this.owner = owner;
			}
		}
	}
}
