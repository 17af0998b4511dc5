namespace qAP9
{
	/// <summary>
	/// An element of an orthogonal link structure. Bundles are grouped in
	/// lists as elements of vertices.
	/// </summary>
	internal class LinkBundle : bV1W
	{
		/// <summary>
		/// The vertex to which this bundle belongs
		/// </summary>
		private LinkVertex owner;

		/// <summary>
		/// The vertex to whom this link element is connected
		/// </summary>
		private LinkVertex target;

		private BundleListNode listNode;
		private bool removed;

		internal LinkBundle(LinkVertex owner, LinkVertex target)
		{
			this.owner = owner;
			this.target = target;
		}

		public override string ToString()
		{
			if (WV1X != null)
			{
				return vjoR().ToString() + "^" + target.vjoR().ToString() + ": " + WV1X.ToString();
			}
			return vjoR().ToString() + "^" + target.vjoR().ToString();
		}

		internal override string Qjoh()
		{
			return vjoR().ToString() + "^" + target.vjoR().ToString();
		}

		internal override LinkVertex qjoP()
		{
			return owner;
		}

		internal virtual LinkVertex GetTarget()
		{
			return target;
		}

		internal virtual void Release()
		{
			WV1X.c();
			if (target != null)
			{
				target.GetPredecessor().d();
			}
		}

		internal virtual void MarkRemoved()
		{
			removed = true;
			if (listNode != null)
			{
				listNode.Remove();
			}
			listNode = null;
		}

		internal virtual void ClearRemoved()
		{
			removed = false;
		}

		internal virtual void SetListNode(BundleListNode node)
		{
			listNode = node;
		}

		internal override int vjoR()
		{
			return owner.vjoR();
		}

		internal virtual bool TargetReachesBelow(int number)
		{
			return target.GetMinReachable() < number;
		}

		internal virtual bool TargetReaches(int number)
		{
			return target.GetMinReachable() == number;
		}

		internal override bool ajoG()
		{
			return removed;
		}
	}
}
