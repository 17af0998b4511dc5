/*
 * Runs per-edge work: EdgeTask keeps an id, a refined flag set from outside and the latest result,
 * while SingleEdgeTask fills that result in Execute. Unrefined tasks take the router's ejEi output
 * directly; refined ones build one path from the edge's self-loop data and endpoint rectangles.
 * Reset restores djeQ to the router's RjDA.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class SingleEdgeTask : EdgeTask
	{
		internal PAYe edgeInfo;

		public SingleEdgeTask(int d, PAYe e) : base(d)
		{
			kind = 1;
			edgeInfo = e;
		}

		public override void Execute(LqyC d)
		{
			DqSw router = edgeInfo.hjez;
			object o = edgeInfo.djeQ;
			Edge edge = d.AjLW(edgeInfo);
			if (!IsRefined())
			{
				result = router.ejEi(edgeInfo, d.OjLx(edge), d.OjLx(edge.Source), d.OjLx(edge.Target));
				return;
			}
			if (router == null)
			{
				return;
			}
			// Falls back to RjDA, the same value Reset writes back into djeQ.
			if (o == null)
			{
				o = router.RjDA;
			}
			RAY7 selfLoop = d.Pj2h(edge);
			eAYX sourceRect = d.yj2l(edge.Source);
			eAYX targetRect = d.yj2l(edge.Target);
			nhmK sharedslPath = router.HjEM(edgeInfo.CjeS.lj5o, selfLoop, sourceRect, targetRect, o);
			YlRY thickness = edgeInfo.mj2H;
			Nq41 path = new Nq41(sharedslPath, o, edgeInfo, thickness.Ljfx());
			// Overwrites any earlier result with a new one holding only this path.
			result = new qqOh();
			result.Add(path);
		}

		public override void Reset()
		{
			edgeInfo.djeQ = edgeInfo.hjez.RjDA;
		}

		public override string ToString()
		{
			return edgeInfo.ToString();
		}
	}

	internal abstract class EdgeTask
	{
		protected qqOh result;

		protected int kind;

		private bool refined;

		private int id;

		public abstract void Execute(LqyC p0);

		public abstract void Reset();

		public EdgeTask(int d)
		{
			id = d;
			refined = false;
		}

		public virtual int GetId()
		{
			return id;
		}

		public virtual qqOh GetResult()
		{
			return result;
		}

		public virtual bool IsRefined()
		{
			return refined;
		}

		public virtual void SetRefined(bool value)
		{
			refined = value;
		}

		internal virtual void SetResult(qqOh value)
		{
			result = value;
		}
	}
}
