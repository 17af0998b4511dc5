/*
 * Buffers changes from any thread and applies them later in one pass. Queued UVXA actions and
 * per-node or per-edge values are stored under a single lock on pendingActions, which every member
 * takes. OjXr runs and drains the queued actions. jjXS writes each buffered value into the node or
 * edge data that subclasses resolve through LjXQ and njX4, then empties the buffers. VjXZ and KjXy
 * tell callers whether either pass has work.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal abstract class MVsV : yVsm
	{
		/// <summary>
		/// Serves as the lock object for every buffer below, not just for this queue.
		/// </summary>
		private readonly Lqf3 pendingActions = new Lqf3();

		private readonly Bqwq edgeValues = new Bqwq();

		private readonly Bqwq nodeDValues = new Bqwq();

		private readonly Bqwq nodeEValues = new Bqwq();

		private readonly Bqwq nodeAValues = new Bqwq();

		private readonly Bqwq nodeBValues = new Bqwq();

		private readonly Bqwq nodeCValues = new Bqwq();

		private readonly Bqwq nodeFValues = new Bqwq();

		/// <summary>
		/// A list rather than a map, so a node flagged twice is kept twice and processed twice.
		/// </summary>
		private readonly Lqf3 flaggedNodes = new Lqf3();

		private readonly Bqwq nodeLocations = new Bqwq();

		private readonly Bqwq nodeSizes = new Bqwq();

		protected SVDe iVsl;

		/// <summary>
		/// Subclasses map a buffered key to its edge data (njX4) or node data (LjXQ) inside the
		/// given iVD8; returning null makes jjXS skip that entry.
		/// </summary>
		public abstract iVD8.DV8P njX4(iVD8 p0, object p1);

		public abstract iVD8.DV8p LjXQ(iVD8 p0, object p1);

		public virtual void CjXC(UVXA action)
		{
			lock (pendingActions)
			{
				pendingActions.Add(action);
			}
		}

		public virtual void OjXr(fVsQ context)
		{
			lock (pendingActions)
			{
				if (pendingActions.rr())
				{
					return;
				}
				IIterator cursor = pendingActions.ri();
				while (cursor.HasNext())
				{
					try
					{
						// Each action is removed before it runs, so an action that throws is not
						// retried, and the actions after it stay queued for the next call.
						UVXA action = (UVXA)cursor.Next();
						cursor.Remove();
						action.TjWg();
					}
					catch (Exception ex)
					{
						// Rethrows with only the message, dropping the original exception type and
						// stack trace; the e() call below is then skipped.
						throw new Exception(ex.Message);
					}
				}
			}
			// Reached only when the queue was non-empty and every action ran; the early return
			// above skips it.
			context.fjJY().e();
		}

		public virtual void xjXt(Edge edge, double value)
		{
			lock (pendingActions)
			{
				if (edge == null)
				{
					throw new ArgumentNullException("edge", "Edge must not be null");
				}
				// Stored by key, so a later value for the same edge replaces an earlier one before
				// the flush.
				edgeValues.set_Item(edge, (object)value);
			}
		}

		public virtual void gjXL(rAp6 node, double value)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				nodeDValues.set_Item(node, (object)value);
			}
		}

		public virtual void ejXn(rAp6 node, double value)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				nodeEValues.set_Item(node, (object)value);
			}
		}

		public virtual void cjXs(rAp6 node, double value)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				nodeAValues.set_Item(node, (object)value);
			}
		}

		public virtual void VjXa(rAp6 node, double value)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				nodeBValues.set_Item(node, (object)value);
			}
		}

		public virtual void yjXD(rAp6 node, double value)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				nodeCValues.set_Item(node, (object)value);
			}
		}

		public virtual void fjX8(rAp6 node, double value)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				nodeFValues.set_Item(node, (object)value);
			}
		}

		public virtual void gjXI(rAp6 node)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				flaggedNodes.Add(node);
			}
		}

		public virtual void IjXf(rAp6 node, iVIq location)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				nodeLocations.set_Item(node, location);
			}
		}

		public virtual void ojXw(rAp6 node, double width, double height)
		{
			lock (pendingActions)
			{
				if (node == null)
				{
					throw new ArgumentNullException("node", "Node must not be null");
				}
				// Width and height are kept together and applied through the node data's a and b
				// setters during jjXS.
				nodeSizes.set_Item(node, new fl0g(width, height));
			}
		}

		public virtual bool VjXZ()
		{
			lock (pendingActions)
			{
				return pendingActions.get_Count() > 0;
			}
		}

		public virtual bool KjXy()
		{
			lock (pendingActions)
			{
				// Returns false only when every value buffer is empty; the action queue is not
				// checked here (see VjXZ).
				if (nodeSizes.r1() && nodeCValues.get_Count() <= 0 && nodeBValues.get_Count() <= 0 && nodeAValues.get_Count() <= 0 && nodeEValues.get_Count() <= 0 && nodeDValues.get_Count() <= 0 && edgeValues.get_Count() <= 0 && flaggedNodes.get_Count() <= 0 && nodeFValues.get_Count() <= 0 && nodeLocations.get_Count() <= 0)
				{
					return false;
				}
				return true;
			}
		}

		public virtual void jjXS(fVsQ context)
		{
			lock (pendingActions)
			{
				iVD8 data = context.fjJY();
				// Only the D and E passes set this flag, so the closing f() call happens only when
				// one of those two maps had entries.
				bool changed = false;
				if (!nodeDValues.r1())
				{
					IIterator entries = mqf8.c<object>(nodeDValues.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						// The map is cleared after the loop whether or not every key resolved, so
						// unresolved values are dropped, not retried.
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							nodeData.d(gqw7.f((IConvertible)entry.r0()));
						}
					}
					nodeDValues.Clear();
					changed = true;
				}
				if (!nodeEValues.r1())
				{
					IIterator entries = mqf8.c<object>(nodeEValues.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							nodeData.e(gqw7.f((IConvertible)entry.r0()));
						}
					}
					nodeEValues.Clear();
					changed = true;
				}
				if (!nodeAValues.r1())
				{
					IIterator entries = mqf8.c<object>(nodeAValues.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							nodeData.a(gqw7.f((IConvertible)entry.r0()));
						}
					}
					nodeAValues.Clear();
				}
				// Sizes go through the same a and b setters as the A and B maps and run between
				// them. For one node, a size's width overrides a buffered A value, while a
				// buffered B value overrides the size's height.
				if (!nodeSizes.r1())
				{
					IIterator entries = mqf8.c<object>(nodeSizes.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							fl0g size = (fl0g)entry.r0();
							nodeData.a(size.jl0o);
							nodeData.b(size.tl0W);
						}
					}
					nodeSizes.Clear();
				}
				if (!nodeBValues.r1())
				{
					IIterator entries = mqf8.c<object>(nodeBValues.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							nodeData.b(gqw7.f((IConvertible)entry.r0()));
						}
					}
					nodeBValues.Clear();
				}
				if (!nodeCValues.r1())
				{
					IIterator entries = mqf8.c<object>(nodeCValues.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							nodeData.c(gqw7.f((IConvertible)entry.r0()));
						}
					}
					nodeCValues.Clear();
				}
				if (!nodeFValues.r1())
				{
					IIterator entries = mqf8.c<object>(nodeFValues.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							nodeData.f(gqw7.f((IConvertible)entry.r0()));
						}
					}
					nodeFValues.Clear();
				}
				if (!nodeLocations.r1())
				{
					IIterator entries = mqf8.c<object>(nodeLocations.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8p nodeData = LjXQ(data, entry.rz());
						if (nodeData != null)
						{
							nodeData.a((iVIq)entry.r0());
						}
					}
					nodeLocations.Clear();
				}
				if (!edgeValues.r1())
				{
					IIterator entries = mqf8.c<object>(edgeValues.r7());
					while (entries.HasNext())
					{
						YqwA entry = (YqwA)entries.Next();
						iVD8.DV8P edgeData = njX4(data, entry.rz());
						if (edgeData != null)
						{
							edgeData.a(gqw7.f((IConvertible)entry.r0()));
						}
					}
					edgeValues.Clear();
				}
				// Flagged nodes are handled last, after all value maps have been written.
				if (!flaggedNodes.rr())
				{
					IIterator cursor = flaggedNodes.ri();
					while (cursor.HasNext())
					{
						iVD8.DV8p nodeData = LjXQ(data, cursor.Next());
						if (nodeData != null)
						{
							nodeData.e();
						}
					}
					flaggedNodes.Clear();
				}
				if (changed)
				{
					context.fjJY().f();
				}
			}
		}
	}
}
