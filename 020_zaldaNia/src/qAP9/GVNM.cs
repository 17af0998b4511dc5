namespace qAP9
{
	/// <summary>
	/// Post processor that derives end segment lengths from the registered edge offsets and
	/// adds size constraints for node sides that are shared by several edges.
	/// </summary>
	internal class GVNM : zV6O 
	{
	  public override void ej5P()
	  {
		IDataProvider sourcePortSegmentLengths = EV6p.ijb7(bV7Y.YV7u);
		IDataProvider targetPortSegmentLengths = EV6p.ijb7(bV7Y.eV73);
		if (sourcePortSegmentLengths != null || targetPortSegmentLengths != null)
		{
		   fqJR edgeEnum = EV6p.Cjbp();
		   while (edgeEnum.vj5N())
		   {
			 zaldaNia.Algorithms.Edge edge = edgeEnum.SjnK;
			  if (zV6m.f(edge)) 
			  {
			edgeEnum.fj57();
			continue;
			  }
			  Insets sourceOffset = sourcePortSegmentLengths == null ? null : (Insets)sourcePortSegmentLengths.Get(edge);
			  Wlql targetOffset = targetPortSegmentLengths == null ? null : (Wlql)targetPortSegmentLengths.Get(edge);
			  if (sourceOffset != null || targetOffset != null)
			  {
			VVeD sourcePortDirection = zV6m.Kj26(edge);
			double sophisticatedSourceOffset = 0;
			double sophisticatedTargetOffset = 0;
			if (VVeD.rVe8.b(sourcePortDirection))
			{
			  sophisticatedSourceOffset = sourceOffset == null ? 0 : sourceOffset.Left;
			  sophisticatedTargetOffset = targetOffset == null ? 0 : targetOffset.plqu;
			}
			else if (VVeD.pVeI.b(sourcePortDirection))
			{
			  sophisticatedSourceOffset = sourceOffset == null ? 0 : sourceOffset.Top;
			  sophisticatedTargetOffset = targetOffset == null ? 0 : targetOffset.ilqY;
			}
			else if (VVeD.QVef.b(sourcePortDirection))
			{
			  sophisticatedSourceOffset = targetOffset == null ? 0 : targetOffset.ilqO;
			  sophisticatedTargetOffset = sourceOffset == null ? 0 : sourceOffset.Right;
			}
			else if (VVeD.SVew.b(sourcePortDirection))
			{
			  sophisticatedSourceOffset = targetOffset == null ? 0 : targetOffset.Mlq3;
			  sophisticatedTargetOffset = sourceOffset == null ? 0 : sourceOffset.Bottom;
			}
	      
			sophisticatedSourceOffset = System.Math.Ceiling(sophisticatedSourceOffset / HV60);
			sophisticatedTargetOffset = System.Math.Ceiling(sophisticatedTargetOffset / HV60);
			zV6m.c(edge, gqw7.a(sophisticatedTargetOffset));
			zV6m.c(zV6m.c(edge), gqw7.a(sophisticatedTargetOffset));
			zV6m.f(edge, gqw7.a(sophisticatedSourceOffset));
			zV6m.f(zV6m.c(edge), gqw7.a(sophisticatedSourceOffset));
			  }
			  edgeEnum.fj57();
		   }
		}

		IDataProvider sufficiencyInlayAndOutlayLengths = EV6p.ijb7(LlQv.YlQb);
		IDataProvider offsetDependentSourcePortConstraints = EV6p.ijb7(bV7Y.AV7O);
		if (sufficiencyInlayAndOutlayLengths != null && offsetDependentSourcePortConstraints != null)
		{
		  Cqsf foldedNodeSides = new Cqsf();
		  NqCc nodeToSidesHavingFoldedInOrOutEdges = EV6p.IjbT();

		  fqJR foldedEdgeEnum = EV6p.Cjbp();
		  while (foldedEdgeEnum.vj5N())
		  {
		zaldaNia.Algorithms.Edge foldedEdge = foldedEdgeEnum.SjnK;
		rAp6 playRoleNode = (rAp6)offsetDependentSourcePortConstraints.Get(foldedEdge);
		    
		if (!zV6m.f(foldedEdge) && playRoleNode != null)
		{
		  Phhn foldedEdgeList = (Phhn)nodeToSidesHavingFoldedInOrOutEdges.Get(playRoleNode);
		  if (foldedEdgeList != null)
		  {
			foldedEdgeList.Add(foldedEdge);
		  } 
		  else 
		  {
			foldedEdgeList = new Phhn(foldedEdge);
			nodeToSidesHavingFoldedInOrOutEdges.Set(playRoleNode, foldedEdgeList);
			foldedNodeSides.Add(playRoleNode);
		  }
		}	
		foldedEdgeEnum.fj57();
		  }

		  IDataProvider nodeSideConstraints = EV6p.ijb7(LlQv.TlQ2);

		  gqJh foldedNodeSideEnum = foldedNodeSides.iqsw();
		  while (foldedNodeSideEnum.vj5N())
		  {
		rAp6 node = foldedNodeSideEnum.qjnJ;
		  Phhn edgesAtNodeSide = (Phhn)nodeToSidesHavingFoldedInOrOutEdges.Get(node);
		  Bhm5 insetsBox = (Bhm5)sufficiencyInlayAndOutlayLengths.Get(node);
		    
		  if (insetsBox != null)
		  {
		NodeSideInfo nodeInfo = GetNodeSideInfo(edgesAtNodeSide);
		Insets constraint = GetEdgeSideConstraintOfRole(node, nodeSideConstraints);
		int horizDifference = GetHorizontalDifference(insetsBox, constraint);
		if (horizDifference > 0)
		{
		  zV6m.a(new uVez(nodeInfo.Left, nodeInfo.Bottom, horizDifference, 1, VVeD.pVeI));
		}
		int increaseDimension = GetVerticalDifference(insetsBox, constraint);
		if (increaseDimension > 0)
		{
		  zV6m.a(new uVez(nodeInfo.Left, nodeInfo.Bottom, increaseDimension, 1, VVeD.QVef));
		}
		  }
		  foldedNodeSideEnum.fj57();
		   }
		    
		   EV6p.Djb6(nodeToSidesHavingFoldedInOrOutEdges);
		}

		base.ej5P(); /* call the default implementation */
	  }

	  /// <summary>
	  /// Computes the node width in grid units minus both horizontal insets of the constraint in grid units.
	  /// </summary>
	  private int GetHorizontalDifference(Bhm5 nodeBox, Insets constraint)
	  {
		int inheritsHeight = gqw7.a(System.Math.Ceiling(nodeBox.Width / HV60));
		int dGridWand = gqw7.a(System.Math.Ceiling(constraint.Left / HV60));
		int dGridBorder = gqw7.a(System.Math.Ceiling(constraint.Right / HV60));
		return inheritsHeight - dGridWand - dGridBorder ;
	  }

	  /// <summary>
	  /// Computes the node height in grid units minus both vertical insets of the constraint in grid units.
	  /// </summary>     
	  private int GetVerticalDifference(Bhm5 nodeBox, Insets constraint)
	  {
		int inheritsHeight = gqw7.a(System.Math.Ceiling(nodeBox.Height / HV60));
		int getBorderHeight = gqw7.a(System.Math.Ceiling(constraint.Top / HV60));
		int getContenuHeight = gqw7.a(System.Math.Ceiling(constraint.Bottom / HV60));
		return inheritsHeight - getBorderHeight - getContenuHeight;
	  }

	  /// <summary>
	  /// Zero insets used when no constraint is registered for a node.
	  /// </summary>
	  private static readonly Insets OffsetDependentSourcePortConstraints = new Insets(0, 0, 0, 0);

	  /// <summary>
	  /// Retrieves the constraint registered for the node, or zero insets if there is none.
	  /// </summary>
	  private static Insets GetEdgeSideConstraintOfRole(rAp6 node, IDataProvider offsetDependentSourcePortConstraints)
	  {
		return offsetDependentSourcePortConstraints == null ? OffsetDependentSourcePortConstraints : (gqw7.a(offsetDependentSourcePortConstraints.Get(node)) ?? OffsetDependentSourcePortConstraints);
	  }

	  /// <summary>
	  /// Holder for the nodes classified by the directions of their edges.
	  /// </summary>
	  internal class NodeSideInfo 
	  {
		/// <summary>
		/// Node whose edge directions read "&gt;_" or "_&gt;".
		/// </summary>
		internal rAp6 Left;

		/// <summary>
		/// Node whose edge directions read "&lt;_" or "_&lt;".
		/// </summary>
		internal rAp6 Right;

		/// <summary>
		/// Node whose edge directions read "&gt;^" or "^&gt;".
		/// </summary>
		internal rAp6 Top;

		/// <summary>
		/// Node whose edge directions read "&lt;^" or "^&lt;".
		/// </summary>
		internal rAp6 Bottom;
	  }

	  /// <summary>
	  /// Classifies the source node of each given edge by the concatenated directions of that node's edges.
	  /// </summary>
	  private NodeSideInfo GetNodeSideInfo(Phhn sharedSideFoldedEdges)
	  {
		NodeSideInfo info = new NodeSideInfo();
		fqJR edgeEnum = sharedSideFoldedEdges.thhs();
		while (edgeEnum.vj5N())
		{
		  rAp6 sourceColorString = edgeEnum.SjnK.Source;
		  string completeNodeEdgeRolesString = string.Empty;
		  fqJR sourceEnum = sourceColorString.BApE(null);
		  while (sourceEnum.vj5N())
		  {
			zaldaNia.Algorithms.Edge sourceEdge = sourceEnum.SjnK;
			VVeD sourcePortDirection = zV6m.Kj26(sourceEdge);
			completeNodeEdgeRolesString += sourcePortDirection;
			sourceEnum.fj57();
		  }
		  if (completeNodeEdgeRolesString.Equals(">_") || completeNodeEdgeRolesString.Equals("_>"))
		  {
			info.Left = sourceColorString;
		  }
		  else if (completeNodeEdgeRolesString.Equals("<_") || completeNodeEdgeRolesString.Equals("_<"))
		  {
			info.Right = sourceColorString;
		  }
		  else if (completeNodeEdgeRolesString.Equals(">^") || completeNodeEdgeRolesString.Equals("^>"))
		  {
			info.Top = sourceColorString;
		  }
		  else if (completeNodeEdgeRolesString.Equals("<^") || completeNodeEdgeRolesString.Equals("^<"))
		  {
			info.Bottom = sourceColorString;
		  }
		  edgeEnum.fj57();
		}
		return info;
	  }
	}
}
