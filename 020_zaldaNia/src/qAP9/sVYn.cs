/*
 * Adds an edge to the graph and the embedding and routes it through a given sequence of crossed
 * edges. Self-loops, a null crossing list and an empty crossing list each take a shorter path.
 * Otherwise each crossed edge is split at a new node by BjeZ. The edge is rebuilt as a chain of
 * segments from source through every split node to target, each placed in a face carried from one
 * split to the next. The chain is registered under the original edge and returned.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class sVYn
	{
		private XV3n embedding;
		private Graph graph;

		public sVYn(XV3n c)
		{
			embedding = c;
			graph = c.j();
		}

		public virtual Phhn a(Phhn crossedEdges, Edge edge)
		{
			return a(crossedEdges, (Edge) null, (Edge) null, edge);
		}

		public virtual Phhn a(Phhn crossedEdges, Edge sourceEdge, Edge targetEdge, Edge edge)
		{
			// A self-loop is added and embedded with a null reference, and the single-edge list is
			// returned before any crossing logic runs.
			if (edge.Source == edge.Target)
			{
				graph.Ajbj(edge);
				embedding.b((Edge) null, edge);
				embedding.n();
				return new Phhn { edge };
			}
			if (crossedEdges == null)
			{
				return a(sourceEdge, targetEdge, edge);
			}
			if (crossedEdges.Count == 0)
			{
				return b(sourceEdge, targetEdge, edge);
			}
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			Edge before = sourceEdge;
			Edge after = targetEdge;
			VVY4 face = null;
			Edge created = null;
			Phhn result = new Phhn();
			rAp6 current = source;
			if (sourceEdge != null)
			{
				face = embedding.cjdR(sourceEdge);
			}
			else
			{
				// With no source reference, the first crossed edge's face is used if it has an
				// edge leaving source; otherwise the face of its n counterpart is used.
				Edge first = crossedEdges.Vhha();
				if (embedding.cjdR(first).a(current))
				{
					face = embedding.cjdR(first);
				}
				else
				{
					face = embedding.cjdR(embedding.n(first));
				}
			}
			Edge[] crossed = crossedEdges.QhhI();
			for (int index = 0; index < crossed.Length; index++)
			{
				Edge crossing = crossed[index];
				// Edges for which Sj52 holds are replaced by their n counterpart before the split.
				if (embedding.Sj52(crossing))
				{
					crossing = embedding.n(crossing);
				}
				rAp6 splitNode = embedding.BjeZ(crossing);
				Phhn incoming = new Phhn(splitNode.mApB(null));
				Phhn outgoing = new Phhn(splitNode.BApE(null));
				// Splitting replaces crossing, so a before or after reference equal to it or to
				// its counterpart is redirected to the first or last outgoing edge of the split
				// node.
				if (crossing == before)
				{
					before = outgoing.Vhha();
				}
				else if (embedding.n(crossing) == before)
				{
					before = outgoing.RhhD();
				}
				if (crossing == after)
				{
					after = outgoing.Vhha();
				}
				else if (embedding.n(crossing) == after)
				{
					after = outgoing.RhhD();
				}
				created = graph.fjbV(current, splitNode);
				result.Add(created);
				Edge next;
				// The last segment uses the target-side reference as its successor; earlier
				// segments look ahead to the next crossed edge.
				if (index == crossed.Length - 1)
				{
					next = after;
				}
				else
				{
					next = crossed[index + 1];
				}
				Edge reference = FindReferenceEdge(face, created, before, next, incoming);
				embedding.a(face, created, before, reference);
				before = null;
				face = null;
				// The next face is the one where the edge reached by qjnW after an incoming edge
				// of the split node is outgoing from it; that incoming edge becomes the new before
				// reference.
				for (fqJR inCursor = incoming.thhs(); inCursor.vj5N() && face == null; inCursor.fj57())
				{
					VVY4 candidate = embedding.cjdR(inCursor.SjnK);
					fqJR faceCursor = candidate.b();
					while (faceCursor.vj5N() && faceCursor.SjnK != inCursor.SjnK)
					{
						faceCursor.fj57();
					}
					faceCursor.qjnW();
					if (outgoing.Contains(faceCursor.SjnK))
					{
						before = inCursor.SjnK;
						face = candidate;
					}
				}
				current = splitNode;
			}
			created = graph.fjbV(current, target);
			result.Add(created);
			embedding.a(face, created, before, after);
			Edge[] path = new Edge[result.Count];
			// The segments are passed both as an array and as a list, registering the chain under
			// the original edge.
			embedding.a(edge, (Edge[]) result.fqOd(path));
			embedding.a(edge, result, default(EVuh));
			return result;
		}

		private Edge FindReferenceEdge(VVY4 face, Edge created, Edge start, Edge next, Phhn incoming)
		{
			// Returns null when there is no next edge, or when the first and last incoming edges
			// lie in different faces.
			if (next == null || embedding.cjdR(incoming.Vhha()) != embedding.cjdR(incoming.RhhD()))
			{
				return null;
			}
			fqJR cursor = face.b();
			if (start == null)
			{
				while (cursor.vj5N() && cursor.SjnK.Target != created.Source)
				{
					cursor.qjnW();
				}
				start = cursor.SjnK;
			}
			else
			{
				while (cursor.vj5N() && cursor.SjnK != start)
				{
					cursor.qjnW();
				}
			}
			bool passed = false;
			Edge reverse = embedding.n(next);
			cursor.qjnW();
			// Walks the face until it reaches an incoming edge of the split node and records
			// whether next or its counterpart was passed on the way.
			while (!incoming.Contains(cursor.SjnK))
			{
				Edge edge = cursor.SjnK;
				if (edge == next || edge == reverse)
				{
					passed = true;
				}
				cursor.qjnW();
			}
			Edge found = cursor.SjnK;
			// If next was not met, the incoming edge reached is the reference; if it was, the
			// opposite end of the first and last incoming edges is chosen.
			if (!passed)
			{
				return found;
			}
			if (found == incoming.Vhha() || embedding.n(found) == incoming.Vhha())
			{
				return incoming.RhhD();
			}
			return incoming.Vhha();
		}

		/// <summary>
		/// With no crossing list, the edge is added and embedded against the given references
		/// without choosing a face.
		/// </summary>
		protected virtual Phhn a(Edge sourceEdge, Edge targetEdge, Edge edge)
		{
			Phhn c = new Phhn();
			graph.Ajbj(edge);
			embedding.a(edge, sourceEdge, targetEdge);
			c.Add(edge);
			return c;
		}

		protected virtual Phhn b(Edge sourceEdge, Edge targetEdge, Edge edge)
		{
			Phhn c = new Phhn();
			fqJR d = null;
			rAp6 e = edge.Source;
			rAp6 f = edge.Target;
			graph.Ajbj(edge);
			qqOh g = new qqOh();
			VVY4 h = null;
			if (sourceEdge != null)
			{
				h = embedding.cjdR(sourceEdge);
			}
			else if (targetEdge != null)
			{
				h = embedding.cjdR(targetEdge);
			}
			else
			{
				// With no references, the endpoint with the smaller XApW is scanned. Faces of its
				// outgoing edges other than edge are collected, and the face of any edge ending at
				// the other endpoint is used; a later match overwrites an earlier one.
				rAp6 i = f;
				rAp6 j = e;
				if (e.XApW() < f.XApW())
				{
					i = e;
					j = f;
				}
				for (fqJR k = i.BApE(null); k.vj5N(); k.fj57())
				{
					if (k.SjnK != edge)
					{
						g.Add(embedding.cjdR(k.SjnK));
					}
				}
				for (WVYw l = g.Cursor(); l.vj5N(); l.fj57())
				{
					for (d = ((VVY4) l.sj55).b(); d.vj5N(); d.fj57())
					{
						if (d.SjnK.Target == j)
						{
							h = embedding.cjdR(d.SjnK);
						}
					}
				}
			}
			if (h == null)
			{
				// Removes edge again to undo the Ajbj above before throwing.
				graph.xjbP(edge);
				throw new Exception("No common face found !");
			}
			embedding.a(h, edge, sourceEdge, targetEdge);
			c.Add(edge);
			return c;
		}
	}
}
