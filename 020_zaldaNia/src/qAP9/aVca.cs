/*
 * Inserts edges one at a time, either as a self-loop or along a route that a TVdT router computes
 * between the edge's endpoints. FollowRoute sends each route edge to one of five handlers by the
 * integer router.c returns. The handlers share state across calls: StartRoute creates currentEdge
 * and path, the through and split handlers end currentEdge at an intermediate node and start a new
 * one from there, and EndRoute gives path to routedEdge. The handlers therefore expect type 0
 * first. With updateFaces false the router is dropped after each edge; otherwise it stays until
 * a() calls router.AjoS().
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Collections;

namespace qAP9
{
	internal class aVca
	{
		private uVcl context;

		private Graph graph;

		private QV7c tree;

		/// <summary>
		/// Created lazily in b(edges) or set by the static a. It is null whenever no router is
		/// held.
		/// </summary>
		private TVdT router;

		/// <summary>
		/// The piece of the current route still being extended toward routedEdge.Target.
		/// </summary>
		private Edge currentEdge;

		private Edge currentReverse;

		/// <summary>
		/// The input edge being inserted; every piece created for it is tied to it through
		/// context.b(piece, routedEdge).
		/// </summary>
		private Edge routedEdge;

		/// <summary>
		/// The pieces of routedEdge's route, started in StartRoute and handed over in EndRoute.
		/// </summary>
		private Phhn path;

		/// <summary>
		/// When true, faces are refreshed after each step and the router is kept across edges. Both
		/// static helpers clear it.
		/// </summary>
		private bool updateFaces = true;
		public aVca(uVcl context)
		{
			this.context = context;
			graph = this.context.e();
			tree = this.context.d();
		}

		public virtual void a()
		{
			if (router != null)
			{
				router.AjoS();
			}
		}

		public virtual bool b()
		{
			return updateFaces;
		}

		public virtual void a(bool value)
		{
			updateFaces = value;
		}

		/// <summary>
		/// With updateFaces off, b(edges) passes its router to AjoS and sets it to null, so the a()
		/// that follows finds nothing to do.
		/// </summary>
		public static void b(uVcl context, Edge edge)
		{
			aVca inserter = new aVca(context);
			inserter.updateFaces = false;
			inserter.b(new Phhn(edge));
			inserter.a();
		}

		/// <summary>
		/// Only measures a route; no edge is inserted. The result is false only when the length
		/// exceeds the count of context.e(edge), which is read before routing. For example, length
		/// 3.0 against a 4-edge path gives true, and 5.0 gives false.
		/// </summary>
		public static bool a(uVcl context, Edge edge)
		{
			Phhn route = new Phhn();
			Phhn currentPath = context.e(edge);
			aVca inserter = new aVca(context);
			inserter.router = new TVdT(context);
			inserter.updateFaces = false;
			double length = inserter.router.a(edge, route);
			inserter.a();
			if (length > (double)currentPath.Count)
			{
				return false;
			}
			return true;
		}

		public virtual void b(Phhn edges)
		{
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				// The router is recreated here because it is set to null after each edge when
				// updateFaces is false.
				if (router == null)
				{
					router = new TVdT(context);
				}
				routedEdge = (Edge)cursor.SjnK;
				if (routedEdge.gAy7())
				{
					InsertSelfLoop(routedEdge);
				}
				else
				{
					Phhn route = router.b(routedEdge.Source, routedEdge.Target);
					FollowRoute(route);
				}
				if (!updateFaces)
				{
					router.AjoS();
					router = null;
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Appends edge and the edge context.fjbI(edge) returns to context.b(node). With face
		/// updates on, the face of that collection's RhhD element is refreshed.
		/// </summary>
		private void InsertSelfLoop(Edge edge)
		{
			rAp6 node = edge.Source;
			Edge reverse = context.fjbI(edge);
			Phhn adjacency = context.b(node);
			adjacency.bqOR(edge);
			adjacency.bqOR(reverse);
			if (updateFaces)
			{
				Edge last = adjacency.RhhD();
				VVY4 face = context.c(last);
				UpdateFaces(face, edge);
			}
		}

		private void FollowRoute(Phhn route)
		{
			Edge replaced = null;
			fqJR cursor = route.thhs();
			while (cursor.vj5N())
			{
				Edge routeEdge = (Edge)cursor.SjnK;
				int type = router.c(routeEdge);
				// Type 0 returns null and is kept out of face updates. Any value outside 0 to 4
				// throws.
				switch (type)
				{
				case 4:
					replaced = RouteThroughBackward(routeEdge);
					break;
				case 0:
					replaced = StartRoute(routeEdge);
					break;
				case 3:
					replaced = RouteThroughForward(routeEdge);
					break;
				case 1:
					replaced = EndRoute(routeEdge);
					break;
				case 2:
					replaced = SplitTreeEdge(routeEdge);
					break;
				default:
					throw new Exception("Bad routing edge type!");
				}
				if (updateFaces && type != 0)
				{
					VVY4 face = router.a(routeEdge.Source);
					UpdateFaces(face, replaced);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Starts a new path holding only currentEdge, placed at routedEdge.Source next to the edge
		/// FindEdgeFrom finds for routeEdge.Target.
		/// </summary>
		private Edge StartRoute(Edge routeEdge)
		{
			currentEdge = graph.fjbV(routedEdge.Source, routedEdge.Target);
			Edge anchor = FindEdgeFrom(routedEdge.Source, routeEdge.Target);
			context.b(routedEdge.Source, anchor, currentEdge);
			path = new Phhn();
			HhGx cell = path.XqOG(currentEdge);
			context.a(currentEdge, cell);
			context.b(currentEdge, routedEdge);
			return null;
		}

		/// <summary>
		/// Places the edge context.fjbI(currentEdge) returns at routedEdge.Target, then hands the
		/// finished path to routedEdge.
		/// </summary>
		private Edge EndRoute(Edge routeEdge)
		{
			currentReverse = context.fjbI(currentEdge);
			Edge anchor = FindEdgeFrom(routedEdge.Target, routeEdge.Source);
			context.b(routedEdge.Target, anchor, currentReverse);
			context.a(routedEdge, path);
			return currentEdge;
		}

		/// <summary>
		/// Ends currentEdge at the router's node for routeEdge and anchors its reverse using
		/// NextEdgeFrom. It then starts the next piece beside sj2T of that anchor, and the link
		/// runs from the finished piece to the new one.
		/// </summary>
		private Edge RouteThroughForward(Edge routeEdge)
		{
			rAp6 node = router.d(routeEdge);
			graph.xjbG(currentEdge, currentEdge.Source, node);
			currentReverse = context.fjbI(currentEdge);
			Edge anchor = null;
			anchor = NextEdgeFrom(node, currentReverse);
			context.e(node, anchor, currentReverse);
			Edge finished = currentEdge;
			currentEdge = graph.fjbV(node, routedEdge.Target);
			Edge other = context.sj2T(anchor);
			// When sj2T's result does not have Source node, context.d of it is used instead.
			if (other.Source != node)
			{
				other = context.d(other);
			}
			context.a(node, other, currentEdge);
			context.c(finished, currentEdge);
			HhGx cell = path.XqOG(currentEdge);
			context.a(currentEdge, cell);
			context.b(currentEdge, routedEdge);
			return finished;
		}

		/// <summary>
		/// Mirrors RouteThroughForward with the roles exchanged. The reverse goes beside sj2T of
		/// the anchor, the new piece goes beside the anchor found through FindEdgeFrom, and
		/// context.c takes the new piece first.
		/// </summary>
		private Edge RouteThroughBackward(Edge routeEdge)
		{
			rAp6 node = router.d(routeEdge);
			graph.xjbG(currentEdge, currentEdge.Source, node);
			currentReverse = context.fjbI(currentEdge);
			Edge anchor = FindEdgeFrom(node, routeEdge.Target);
			Edge other = context.sj2T(anchor);
			if (other.Source != node)
			{
				other = context.d(other);
			}
			context.a(node, other, currentReverse);
			Edge finished = currentEdge;
			currentEdge = graph.fjbV(node, routedEdge.Target);
			context.e(node, anchor, currentEdge);
			HhGx cell = path.XqOG(currentEdge);
			context.a(currentEdge, cell);
			context.b(currentEdge, routedEdge);
			context.c(currentEdge, finished);
			return finished;
		}

		/// <summary>
		/// Splits router.e(routeEdge) at a new node from graph.tjbA() that also joins the tree. The
		/// edge and its reverse are replaced by four edges through that node, any owner's path is
		/// moved onto the new pieces, and the route then continues from the new node.
		/// </summary>
		private Edge SplitTreeEdge(Edge routeEdge)
		{
			Edge edge = router.e(routeEdge);
			Edge reverse = context.d(edge);
			Edge splitToTarget = null;
			Edge splitToSource = null;
			Edge targetToSplit = null;
			Edge sourceToSplit = null;
			rAp6 target = edge.Target;
			rAp6 source = edge.Source;
			rAp6 splitNode = null;
			nV7W targetTreeNode = tree.a(target);
			nV7W sourceTreeNode = tree.a(source);
			bool swapped = false;
			// When sourceTreeNode equals targetTreeNode.hj(), endpoints, tree nodes and edges are
			// exchanged. swapped remembers this so the final anchors can be chosen to match.
			if (sourceTreeNode == targetTreeNode.hj())
			{
				swapped = true;
				rAp6 swapNode = target;
				target = source;
				source = swapNode;
				nV7W swapTreeNode = targetTreeNode;
				targetTreeNode = sourceTreeNode;
				sourceTreeNode = swapTreeNode;
				Edge swapEdge = reverse;
				reverse = edge;
				edge = swapEdge;
			}
			// After a swap this test is always false, so the first branch runs only when neither
			// endpoint's tree node is the other's hj(). That branch hangs the new tree node under
			// targetTreeNode.hj(), while the else branch hangs it under targetTreeNode.
			if (targetTreeNode != sourceTreeNode.hj())
			{
				splitNode = graph.tjbA();
				context.d(splitNode);
				nV7W parentTreeNode = (nV7W)targetTreeNode.hj();
				nV7W splitTreeNode = tree.a(parentTreeNode, splitNode);
				parentTreeNode.b((WV7J)splitTreeNode);
				if (context.b(reverse))
				{
					sourceToSplit = graph.fjbV(source, splitNode);
					splitToSource = context.fjbI(sourceToSplit);
					splitToTarget = graph.fjbV(splitNode, target);
					targetToSplit = context.fjbI(splitToTarget);
					Edge owner = context.f(edge);
					// The two new pieces go in at the removed edge's cell in the owner's path.
					// Links whose sj2T was the old edge are then pointed at the matching new
					// piece.
					if (owner != null)
					{
						context.Ajow(owner);
						Phhn ownerPath = context.e(owner);
						Edge firstLink = context.i(edge);
						Edge secondLink = context.BjeZ(edge);
						HhGx cell = ownerPath.qqO3(sourceToSplit, context.Kj26(edge));
						context.a(sourceToSplit, cell);
						cell = ownerPath.qqO3(splitToTarget, context.Kj26(edge));
						context.a(splitToTarget, cell);
						ownerPath.Remove(edge);
						context.b(sourceToSplit, owner);
						context.b(splitToTarget, owner);
						if (firstLink != null && context.sj2T(firstLink) == edge)
						{
							context.c(firstLink, splitToTarget);
						}
						if (secondLink != null && context.sj2T(secondLink) == edge)
						{
							context.c(secondLink, sourceToSplit);
						}
					}
					else
					{
						// With no owner, the edge gets a fresh path of the two pieces and is
						// registered as their owner.
						Phhn ownPath = new Phhn();
						context.a(edge, ownPath);
						HhGx cell = ownPath.XqOG(sourceToSplit);
						context.a(sourceToSplit, cell);
						cell = ownPath.XqOG(splitToTarget);
						context.a(splitToTarget, cell);
						context.b(sourceToSplit, edge);
						context.b(splitToTarget, edge);
						context.Ajow(edge);
					}
				}
				else
				{
					targetToSplit = graph.fjbV(target, splitNode);
					splitToTarget = context.fjbI(targetToSplit);
					splitToSource = graph.fjbV(splitNode, source);
					sourceToSplit = context.fjbI(splitToSource);
					Edge owner = context.f(reverse);
					if (owner != null)
					{
						context.Ajow(owner);
						Phhn ownerPath = context.e(owner);
						Edge firstLink = context.i(reverse);
						Edge secondLink = context.BjeZ(reverse);
						HhGx cell = ownerPath.qqO3(targetToSplit, context.Kj26(reverse));
						context.a(targetToSplit, cell);
						cell = ownerPath.qqO3(splitToSource, context.Kj26(reverse));
						context.a(splitToSource, cell);
						ownerPath.Remove(reverse);
						context.b(targetToSplit, owner);
						context.b(splitToSource, owner);
						if (firstLink != null && context.sj2T(firstLink) == reverse)
						{
							context.c(firstLink, splitToSource);
						}
						if (secondLink != null && context.sj2T(secondLink) == reverse)
						{
							context.c(secondLink, targetToSplit);
						}
					}
					else
					{
						Phhn ownPath = new Phhn();
						context.a(reverse, ownPath);
						HhGx cell = ownPath.XqOG(targetToSplit);
						context.a(targetToSplit, cell);
						cell = ownPath.XqOG(splitToSource);
						context.a(splitToSource, cell);
						context.b(targetToSplit, reverse);
						context.b(splitToSource, reverse);
						context.Ajow(reverse);
					}
				}
				context.c(target, reverse, targetToSplit);
				context.b(splitNode).Add(splitToTarget);
				context.c(source, edge, sourceToSplit);
				context.b(splitNode).Add(splitToSource);
				// The old pair is removed only after the four new edges are placed around it.
				RemoveEdge(reverse);
				RemoveEdge(edge);
			}
			else
			{
				splitNode = graph.tjbA();
				context.d(splitNode);
				nV7W splitTreeNode = tree.a(targetTreeNode, splitNode);
				targetTreeNode.b((WV7J)splitTreeNode);
				if (context.b(reverse))
				{
					Edge secondLink = context.BjeZ(edge);
					Edge next = context.sj2T(edge);
					Edge owner = context.f(edge);
					// context.f(edge) is read here with no null check, so this branch expects an
					// owner to exist.
					Phhn ownerPath = context.e(owner);
					context.Ajow(owner);
					splitToTarget = graph.fjbV(splitNode, target);
					targetToSplit = context.fjbI(splitToTarget);
					sourceToSplit = graph.fjbV(source, splitNode);
					splitToSource = context.fjbI(sourceToSplit);
					context.b(splitToTarget, owner);
					context.b(sourceToSplit, owner);
					HhGx cell = ownerPath.qqO3(sourceToSplit, context.Kj26(edge));
					context.a(sourceToSplit, cell);
					cell = ownerPath.qqO3(splitToTarget, context.Kj26(edge));
					context.a(splitToTarget, cell);
					ownerPath.Remove(edge);
					context.c(splitToTarget, next);
					if (secondLink != null && context.sj2T(secondLink) != null)
					{
						context.c(secondLink, sourceToSplit);
					}
				}
				else
				{
					Edge firstLink = context.i(reverse);
					Edge next = context.sj2T(reverse);
					Edge owner = context.f(reverse);
					Phhn ownerPath = context.e(owner);
					context.Ajow(owner);
					targetToSplit = graph.fjbV(target, splitNode);
					splitToTarget = context.fjbI(targetToSplit);
					splitToSource = graph.fjbV(splitNode, source);
					sourceToSplit = context.fjbI(splitToSource);
					context.b(targetToSplit, owner);
					context.b(splitToSource, owner);
					HhGx cell = ownerPath.qqO3(targetToSplit, context.Kj26(reverse));
					context.a(targetToSplit, cell);
					cell = ownerPath.qqO3(splitToSource, context.Kj26(reverse));
					context.a(splitToSource, cell);
					ownerPath.Remove(reverse);
					context.c(targetToSplit, next);
					if (firstLink != null && context.sj2T(firstLink) != null)
					{
						context.c(firstLink, splitToSource);
					}
				}
				context.f(target, reverse, targetToSplit);
				context.b(splitNode).Add(splitToTarget);
				context.c(source, edge, sourceToSplit);
				context.b(splitNode).Add(splitToSource);
				RemoveEdge(reverse);
				RemoveEdge(edge);
			}
			context.Ajow(routedEdge);
			graph.xjbG(currentEdge, currentEdge.Source, splitNode);
			Edge finished = currentEdge;
			Edge finishedReverse = context.fjbI(finished);
			// splitToTarget and splitToSource were named after the possibly exchanged endpoints.
			// The anchors are therefore swapped back so that finishedReverse and the new
			// currentEdge sit on the correct sides.
			if (swapped)
			{
				context.a(splitNode, splitToTarget, finishedReverse);
			}
			else
			{
				context.a(splitNode, splitToSource, finishedReverse);
			}
			currentEdge = graph.fjbV(splitNode, routedEdge.Target);
			if (swapped)
			{
				context.a(splitNode, splitToSource, currentEdge);
			}
			else
			{
				context.a(splitNode, splitToTarget, currentEdge);
			}
			context.b(currentEdge, routedEdge);
			HhGx pathCell = path.XqOG(currentEdge);
			context.a(currentEdge, pathCell);
			return finished;
		}

		/// <summary>
		/// Steps with context.GjMK, not counting start, to the first edge whose Source is source.
		/// The loop ends only if such an edge exists.
		/// </summary>
		private Edge NextEdgeFrom(rAp6 source, Edge start)
		{
			Edge edge = context.GjMK(start);
			while (edge.Source != source)
			{
				edge = context.GjMK(edge);
			}
			return edge;
		}

		/// <summary>
		/// Returns the first edge of router.a(node).b() whose Source is source, or null if there is
		/// none.
		/// </summary>
		private Edge FindEdgeFrom(rAp6 source, rAp6 node)
		{
			Edge found = null;
			fqJR cursor = router.a(node).b();
			while (cursor.vj5N())
			{
				if (((Edge)cursor.SjnK).Source == source)
				{
					found = (Edge)cursor.SjnK;
					break;
				}
				cursor.fj57();
			}
			return found;
		}

		/// <summary>
		/// context.e(target) decides whether the face is passed to context.a with edge alone or
		/// with target as well. Router.a then receives the old face and the resulting array.
		/// </summary>
		private void UpdateFaces(VVY4 face, Edge edge)
		{
			VVY4[] faces;
			rAp6 target = edge.Target;
			if (!context.e(target))
			{
				faces = context.a(face, edge);
			}
			else
			{
				faces = context.a(face, edge, target);
			}
			router.a(face, faces);
		}

		private void RemoveEdge(Edge edge)
		{
			// context.cjdR(edge) decides between graph.kjbl and graph.xjbP.
			if (context.cjdR(edge))
			{
				graph.kjbl(edge);
			}
			else
			{
				graph.xjbP(edge);
			}
		}
	}
}
