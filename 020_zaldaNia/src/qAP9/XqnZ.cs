using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Balanced binary search tree; the heights of the two subtrees of every
	/// node differ by at most one.
	/// </summary>
	internal class XqnZ : Hqny
	{
		public XqnZ(IComparer<object> comparer) : base(comparer)
		{
		}

		/// <summary>
		/// Verifies that the whole tree is balanced and properly ordered.
		/// </summary>
		internal virtual void CheckTree()
		{
			if (!this.d())
			{
				this.CheckBalance(root);
				this.CheckOrder(root);
			}
		}
		
		internal virtual void CheckContainment(kqaD node)
		{
			if (node == null)
			{
				return;
			}

			if (!this.a(node.Uqaw))
			{
				throw new System.Exception("Internal error: containment trouble" + node.Uqaw?.ToString());
			}
			CheckContainment(node.LqaI);
			CheckContainment(node.dqaf);
		}

        /// <summary>
		/// Ensures the value of the node is in the proper relation to all of its children
		/// </summary>
		/// <param name="node">The node</param>
        internal virtual void CheckOrder(kqaD node)
		{
			if (node == null)
			{
				return;
			}
			if (node.LqaI != null && this.Compare(node.LqaI.Uqaw, node.Uqaw) >= 0 || node.dqaf != null && this.Compare(node.dqaf.Uqaw, node.Uqaw) <= 0)
			{
				throw new System.InvalidOperationException("Internal error: compare values trouble");
			}
			CheckOrder(node.LqaI);
			CheckOrder(node.dqaf);
		}
		
		internal virtual void PrintPath(kqaD node)
		{
			if (node.hqa8 != null)
			{
				if (node.hqa8.LqaI == node)
				{
					Console.Out.WriteLine("left up " + node.hqa8);
				}
				else
				{
					Console.Out.WriteLine("right up " + node.hqa8);
				}
				PrintPath(node.hqa8);
			}
		}
		
		internal virtual void PrintTree(kqaD node, System.String indent)
		{
			if (node != null)
			{
				if (node != root)
				{
					Console.Out.WriteLine(indent + ((node.hqa8.LqaI == node)?"[l] ":"[r] ") + node);
				}
				else
				{
					Console.Out.WriteLine(indent + node);
				}
				PrintTree(node.LqaI, indent + " ");
				PrintTree(node.dqaf, indent + " ");
			}
		}
		
		/// <summary>
		/// Ensures that all nodes in the node's subtrees have the proper values in
		/// balance bits and returns the height of the subtree.
		/// </summary>
		/// <param name="node">The node</param>
        internal virtual int CheckBalance(kqaD node)
		{
			int leftHeight = 0;
			int rightHeight = 0;
			if (node.LqaI == null && node.dqaf == null)
			{
				if (node.eqaZ == 0)
					return 1;
				else
					throw new System.Exception("Internal error: balance trouble");
			}

			if (node.LqaI == null)
			{
				rightHeight = this.CheckBalance(node.dqaf);
				if (rightHeight > 1)
					throw new System.Exception("Internal error: balance trouble");
				if (node.eqaZ == 1)
					return rightHeight + 1;
				else
					throw new System.Exception("Internal error: balance trouble");
			}
			
			if (node.dqaf == null)
			{
				leftHeight = this.CheckBalance(node.LqaI);
				if (leftHeight > 1)
					throw new System.Exception("Internal error: balance trouble");
				if (node.eqaZ == - 1)
					return leftHeight + 1;
				else
					throw new System.Exception("Internal error: balance trouble");
			}
			
			leftHeight = this.CheckBalance(node.LqaI);
			rightHeight = this.CheckBalance(node.dqaf);
			
			if (rightHeight - leftHeight != node.eqaZ)
			{
				throw new System.Exception("Internal error: balance trouble " + leftHeight + " " + rightHeight);
			}
			
			return System.Math.Max(leftHeight, rightHeight) + 1;
		}
		
		/* Cause the balance numbers above a grown subtree to be correct */
		internal virtual void FixAfterInsert(kqaD node)
		{
			if (node.hqa8 != null)
			{
				kqaD parent = node.hqa8;
				if (parent.LqaI == node)
				{
					// The left subtree of the parent grew
					switch (parent.eqaZ)
					{
						case 1:  parent.eqaZ = 0; return ;
						
						case 0:  parent.eqaZ = - 1;
							// We may go out of balance
							FixAfterInsert(parent);
							return ;
						
						case - 1:
							if (node.eqaZ == - 1)
							{
								RotateRight(parent);
								parent.eqaZ = 0;
								parent.dqaf.eqaZ = 0;
							}
							else if (node.eqaZ == 1)
							{
								int balance = parent.LqaI.dqaf.eqaZ;
								RotateLeftRight(parent);
								parent.eqaZ = 0;
								switch (balance)
								{
									case - 1: parent.LqaI.eqaZ = 0; parent.dqaf.eqaZ = 1; break;
									
									case 0: parent.LqaI.eqaZ = 0; parent.dqaf.eqaZ = 0; break;
									
									case 1: parent.LqaI.eqaZ = - 1; parent.dqaf.eqaZ = 0; break;
								}
							}
							return ;
						
						default: return ;
					}
				}
				else if (parent.dqaf == node)
				{
					// The right subtree of the parent grew
					switch (parent.eqaZ)
					{
						case - 1:  parent.eqaZ = 0; return ;
						
						case 0:  parent.eqaZ = 1;
							FixAfterInsert(parent);
							return ;
						
						case 1:
							if (node.eqaZ == 1)
							{
								RotateLeft(parent);
								parent.eqaZ = 0;
								parent.LqaI.eqaZ = 0;
							}
							else if (node.eqaZ == - 1)
							{
								int balance = parent.dqaf.LqaI.eqaZ;
								RotateRightLeft(parent);
								parent.eqaZ = 0;
								switch (balance)
								{
									case 0: parent.dqaf.eqaZ = 0; parent.LqaI.eqaZ = 0; break;
									
									case 1: parent.dqaf.eqaZ = 0; parent.LqaI.eqaZ = - 1; break;
									
									case - 1: parent.dqaf.eqaZ = 1; parent.LqaI.eqaZ = 0; break;
								}
							}
							return ;
						
						default: return ;
					}
				}
			}
		}
		
		public override void MjnS(System.Object value)
		{
			kqaD parent = null;
			kqaD node = root;
			if (node == null)
			{
				root = new kqaD(value);
			}
			else
			{
				// Find the node to insert into
				while (node != null)
				{
					parent = node;
					if (Compare(value, node.Uqaw) < 0)
					{
						node = node.LqaI;
					}
					else if (Compare(value, node.Uqaw) > 0)
					{
						node = node.dqaf;
					}
					else
					{
						// An equal value replaces the stored one
						node.Uqaw = value;
						return;
					}
				}
				node = new kqaD(value);
				if (Compare(value, parent.Uqaw) < 0)
				{
					parent.a(node);
					if (parent.eqaZ == 1)
					{
						parent.eqaZ = 0;
					}
					else
					{
						parent.eqaZ = -1;
						// May go out of balance
						FixAfterInsert(parent);
					}
				}
				else
				{
					parent.b(node);
					if (parent.eqaZ == - 1)
					{
						parent.eqaZ = 0;
					}
					else
					{
						parent.eqaZ = 1;
						// May go out of balance
						FixAfterInsert(parent);
					}
				}
			}
			size++;
		}
		
		internal virtual void DeleteNode(kqaD node)
		{
			kqaD parent = node.hqa8;
			
			// Three cases: leaf node
			//              node with one child
			//              node with two children
			if (node.LqaI == null && node.dqaf == null)
			{
				// Leaf case
				if (parent == null)
				{
					// Root node
					root = null;
				}
				else
				{
					FixAfterDelete(node);
					if (node.hqa8.LqaI == node)
					{
						node.hqa8.LqaI = null;
					}
					else
					{
						node.hqa8.dqaf = null;
					}
				}
			}
			else if (node.LqaI == null || node.dqaf == null)
			{
				// Node with one child: take over the value of the child
				if (node.LqaI == null)
				{
					node.Uqaw = node.dqaf.Uqaw;
				}
				else
				{
					node.Uqaw = node.LqaI.Uqaw;
				}
				node.LqaI = node.dqaf = null;
				node.eqaZ = 0;
				FixAfterDelete(node);
			}
			else
			{
				kqaD successor = LeftMost(node.dqaf);
				// Swap data with the left-most child on right
				// Since we know that this node has two children,
				// we have to know that this swapped node has
				// either 0 or 1 children, so the next
				// call to delete data will cascade to
				// one of the first two cases in the if-else,
				// and we will never recur more than once.
				Hqny.SwapValues(node, successor);
				DeleteNode(successor);
			}
		}

        /// <summary>
		/// Maintains the balance above a subtree whose height decreased on
		/// delete.
		/// </summary>
		/// <param name="node">The node whose subtree became lower</param>
        internal virtual void FixAfterDelete(kqaD node)
		{
			if (node.hqa8 != null)
			{
				kqaD parent = node.hqa8;
				if (parent.LqaI == node)
				{
					switch (parent.eqaZ)
					{
						case - 1:  parent.eqaZ = 0; FixAfterDelete(parent); return;
						case 0:  parent.eqaZ = 1; return;
						case 1:
							switch (parent.dqaf.eqaZ)
							{
								case - 1:
									{
										int balance = parent.dqaf.LqaI.eqaZ;
										RotateRightLeft(parent);
										parent.eqaZ = 0;
										switch (balance)
										{
											case - 1:  parent.LqaI.eqaZ = 0; parent.dqaf.eqaZ = 1; break;
											
											case 0:  parent.dqaf.eqaZ = 0; break;
											
											case 1:  parent.LqaI.eqaZ = - 1; parent.dqaf.eqaZ = 0; break;
										}
										FixAfterDelete(parent);
										return;
									}
								case 0:
									RotateLeft(parent);
									parent.eqaZ = - 1;
									parent.LqaI.eqaZ = 1;
									return;
								case 1:
									RotateLeft(parent);
									parent.eqaZ = 0;
									parent.LqaI.eqaZ = 0;
									FixAfterDelete(parent);
									return;
							}
							return;
					}
				}
				else if (parent.dqaf == node)
				{
					switch (parent.eqaZ)
					{
						case 1:  parent.eqaZ = 0; FixAfterDelete(parent); return;
						case 0:  parent.eqaZ = - 1; return;
						case - 1:
							switch (parent.LqaI.eqaZ)
							{
								case - 1:
									RotateRight(parent);
									parent.eqaZ = 0;
									parent.dqaf.eqaZ = 0;
									FixAfterDelete(parent);
									return;
								case 0:
									RotateRight(parent);
									parent.eqaZ = 1;
									parent.dqaf.eqaZ = - 1;
									return;
								case 1:
									{
										int balance = parent.LqaI.dqaf.eqaZ;
										RotateLeftRight(parent);
										parent.eqaZ = 0;
										switch (balance)
										{
											case - 1:  parent.dqaf.eqaZ = 1; parent.LqaI.eqaZ = 0; break;
											
											case 0:  parent.LqaI.eqaZ = 0; break;
											
											case 1:  parent.dqaf.eqaZ = 0; parent.LqaI.eqaZ = - 1; break;
										}
										FixAfterDelete(parent);
										return;
									}
							}
							return;
					}
				}
			}
		}
		
		public override void hjn4(System.Object value)
		{
			kqaD node;
			node = Find(value);
			if (node != null)
			{
				DeleteNode(node);
				size--;
			}
		}

        /// <summary>
		/// Rotates the sub-tree to the left. The node keeps its place and
		/// receives the value of its right child.
		/// </summary>
		/// <param name="node">
		/// the root element of the sub-tree where we start to rotate.
		/// </param>
        internal virtual void RotateLeft(kqaD node)
        {
            kqaD child = node.dqaf;
            node.b(child.dqaf);
            child.b(child.LqaI);
            child.a(node.LqaI);
            node.a(child);
            Hqny.SwapValues(node, child);
        }

        /// <summary>
		/// Rotates the sub-tree to the right. The node keeps its place and
		/// receives the value of its left child.
		/// </summary>
		/// <param name="node">
		/// the root element of the sub-tree where we start to rotate.
		/// </param>
        internal virtual void RotateRight(kqaD node)
        {
            kqaD child = node.LqaI;
            node.a(child.LqaI);
            child.a(child.dqaf);
            child.b(node.dqaf);
            node.b(child);
            Hqny.SwapValues(node, child);
        }

        /// <summary>
		/// Three-way rotation for a right child with a left child.
		/// </summary>
        internal virtual void RotateRightLeft(kqaD node)
		{
			kqaD child = node.dqaf;
			kqaD grandChild = child.LqaI;
			child.a(grandChild.dqaf);
			grandChild.b(grandChild.LqaI);
			grandChild.a(node.LqaI);
			node.a(grandChild);
			Hqny.SwapValues(node, grandChild);
		}

        /// <summary>
		/// Three-way rotation for a left child with a right child.
		/// </summary>
        internal virtual void RotateLeftRight(kqaD node)
		{
			kqaD child = node.LqaI;
			kqaD grandChild = child.dqaf;
			child.b(grandChild.LqaI);
			grandChild.a(grandChild.dqaf);
			grandChild.b(node.dqaf);
			node.b(grandChild);
			Hqny.SwapValues(node, grandChild);
		}
    }
}
