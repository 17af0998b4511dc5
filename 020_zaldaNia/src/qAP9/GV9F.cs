using zaldaNia.Algorithms;

namespace qAP9
{
	internal class GV9F : QVjJ
	{
		private XqXT firstFlags;
		private XqXT markerFlags;
		private XqXT secondFlags;
		private XqXT clusterValues;
		private XV3n reverseEdges;

		public GV9F(XV3n reverseEdges, XqXT firstFlags, XqXT secondFlags, XqXT markerFlags, XqXT clusterValues)
		{
			this.firstFlags = firstFlags;
			this.secondFlags = secondFlags;
			this.markerFlags = markerFlags;
			this.clusterValues = clusterValues;
			this.reverseEdges = reverseEdges;
		}

		/// <summary> Copies the attributes of an old edge and of its reverse edge 
		/// over to the new edges by which the old edge has been split.
		/// 
		/// </summary>
		/// <param name="oldEdge">
		/// the old edge
		/// </param>
		/// <param name="newEdges">
		/// the new edges
		/// </param>
		public virtual void  lj5O(zaldaNia.Algorithms.Edge oldEdge, zaldaNia.Algorithms.Edge[] newEdges)
		{
			bool isFirst = firstFlags.GetBool(oldEdge);
			bool isSecond = secondFlags.GetBool(oldEdge);
			bool isMarked = markerFlags.GetBool(oldEdge);
			int cluster = clusterValues.GetInt(oldEdge);
			zaldaNia.Algorithms.Edge reverse = reverseEdges.n(oldEdge);
			bool reverseIsFirst = reverse == null?false:firstFlags.GetBool(reverse);
			bool reverseIsSecond = reverse == null?false:secondFlags.GetBool(reverse);
			bool reverseIsMarked = reverse != null ? markerFlags.GetBool(reverseEdges.n(oldEdge)) : false;
			zaldaNia.Algorithms.Edge newReverse = null;
		    int i = 0;
			while (i < newEdges.Length)
			{
				zaldaNia.Algorithms.Edge newEdge = newEdges[i];
				newReverse = reverseEdges.n(newEdge);
				firstFlags.SetBool(newEdge, isFirst);
				firstFlags.SetBool(newReverse, reverseIsFirst);
				secondFlags.SetBool(newEdge, isSecond);
				secondFlags.SetBool(newReverse, reverseIsSecond);
				clusterValues.SetInt(newEdge, cluster);
				clusterValues.SetInt(newReverse, cluster);
				i++;
			}
			
			if (reverseIsMarked == true)
				markerFlags.SetBool(newReverse, true);
			
			if (isMarked == true)
				markerFlags.SetBool(newEdges[0], true);
		}
		
		/// <summary> Copies the attributes of the merged old edges and of their reverse edges 
		/// to the new edge that results from the merger and to its reverse edge.
		/// 
		/// </summary>
		/// <param name="oldEdges">
		/// the old edges that were merged
		/// </param>
		/// <param name="newEdge">
		/// the new edge that results from the merger
		/// </param>
		public virtual void  lj51(zaldaNia.Algorithms.Edge[] oldEdges, zaldaNia.Algorithms.Edge newEdge)
		{
			bool anyMarked = false;
			bool anyReverseMarked = false;
		    int i = 0;
			while (i < oldEdges.Length)
			{
				zaldaNia.Algorithms.Edge oldEdge = oldEdges[i];
				zaldaNia.Algorithms.Edge reverse = reverseEdges.n(oldEdge);
				if (markerFlags.GetBool(oldEdge))
				{
					anyMarked = true;
				}

			    if (markerFlags.GetBool(reverse))
			    {
			        anyReverseMarked = true;
			    }
			    i++;
			}
			
			if (anyMarked == true)
			{
				markerFlags.SetBool(newEdge, true);
			}
			
			if (anyReverseMarked)
			{
				markerFlags.SetBool(reverseEdges.n(newEdge), true);
			}
			
			bool isFirst = firstFlags.GetBool(oldEdges[0]);
			bool isSecond = secondFlags.GetBool(oldEdges[0]);
			int cluster = clusterValues.GetInt(oldEdges[0]);
			zaldaNia.Algorithms.Edge oldReverse = reverseEdges.n(oldEdges[0]);
			bool reverseIsFirst = firstFlags.GetBool(oldReverse);
			bool reverseIsSecond = secondFlags.GetBool(oldReverse);
			zaldaNia.Algorithms.Edge newReverse = reverseEdges.n(newEdge);
			firstFlags.SetBool(newEdge, isFirst);
			firstFlags.SetBool(newReverse, reverseIsFirst);
			secondFlags.SetBool(newEdge, isSecond);
			secondFlags.SetBool(newReverse, reverseIsSecond);
			clusterValues.SetInt(newEdge, cluster);
			clusterValues.SetInt(newReverse, cluster);
		}
		public virtual void  Aj5m(zaldaNia.Algorithms.Edge edge, VVY4[] first, VVY4[] second)
		{
		}
		
		public virtual void  jj5p(zaldaNia.Algorithms.Edge edge, VVY4[] first, VVY4[] second)
		{
		}
	}
}
