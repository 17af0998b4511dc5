/*
 * Maintains a doubly linked chain in which each link holds a left neighbour (side 0), a right
 * neighbour (side 1) and an owning jV1J. Neighbours are matched by reference, so GetOther,
 * ReplaceNeighbour, GetSide, InsertBeside and Splice throw when the given link is neither
 * neighbour. Every insertion rewires both directions: the new link points at this link and at the
 * old neighbour, and the old neighbour is redirected to it.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// An element of a doubly linked chain. Each element has two sides, 0 and 1,
	/// and belongs to an owning element.
	/// </summary>
	internal class ChainLink
	{
		/// <summary>
		/// The two neighbours of the element in the chain
		/// </summary>

		internal ChainLink left;

		internal ChainLink right;

		/// <summary>
		/// The element to which this link belongs
		/// </summary>

		internal jV1J owner;

		internal ChainLink(jV1J owner, ChainLink left, ChainLink right)
		{
			this.owner = owner;
			this.left = left;
			this.right = right;
		}

		internal virtual jV1J GetOwner()
		{
			return owner;
		}

		internal virtual ChainLink GetOther(ChainLink neighbour)
		{
			// When left and right are the same reference, left is matched first, so right is
			// returned.
			if (neighbour == left)
			{
				return right;
			}
			if (neighbour == right)
			{
				return left;
			}
			throw new Exception("Link not known!");
		}

		internal virtual ChainLink GetNeighbour(int side)
		{
			// Any nonzero side selects right, not only 1.
			if (side != 0)
			{
				return right;
			}
			return left;
		}

		internal virtual void SetNeighbour(int side, ChainLink link)
		{
			if (side == 0)
			{
				left = link;
				return;
			}
			right = link;
		}

		internal virtual void ReplaceNeighbour(ChainLink neighbour, ChainLink replacement)
		{
			if (neighbour == left)
			{
				left = replacement;
				return;
			}
			if (neighbour == right)
			{
				right = replacement;
				return;
			}
			throw new Exception("Link not known!");
		}

		internal virtual int GetSide(ChainLink neighbour)
		{
			if (neighbour == left)
			{
				return 0;
			}
			if (neighbour == right)
			{
				return 1;
			}
			throw new Exception("Element not adjacent to this element!");
		}

		internal virtual ChainLink Unlink()
		{
			// Each neighbour is redirected to the other, closing the gap; a null end leaves the
			// other neighbour pointing at null.
			if (left != null)
			{
				left.ReplaceNeighbour(this, right);
			}
			if (right != null)
			{
				right.ReplaceNeighbour(this, left);
			}
			left = null;
			right = null;
			return this;
		}

		internal virtual void InsertBeside(ChainLink neighbour, ChainLink link)
		{
			if (neighbour == left)
			{
				// The new link goes on the side away from the given neighbour, so the opposite
				// neighbour must not be null.
				right.ReplaceNeighbour(this, link);
				link.SetNeighbour(1, right);
				right = link;
				link.SetNeighbour(0, this);
			}
			else if (neighbour == right)
			{
				left.ReplaceNeighbour(this, link);
				link.SetNeighbour(0, left);
				left = link;
				link.SetNeighbour(1, this);
			}
			else
			{
				throw new Exception("Link not known!");
			}
		}

		internal virtual void Splice(ChainLink neighbour, CV1n chain)
		{
			// When chain.a() is true, nothing is spliced and chain.b() is not called.
			if (!chain.a())
			{
				if (neighbour == left)
				{
					right.ReplaceNeighbour(this, chain.f());
					chain.c(right);
					right = chain.e();
					chain.d(this);
				}
				else if (neighbour == right)
				{
					left.ReplaceNeighbour(this, chain.f());
					chain.c(left);
					left = chain.e();
					chain.d(this);
				}
				else
				{
					throw new Exception("Link not known!");
				}
				chain.b();
			}
		}

		internal virtual ChainLink Insert(int side, ChainLink link)
		{
			ChainLink value = GetNeighbour(side);
			link.SetNeighbour(side, value);
			// Here side ^ 1 flips 0 and 1, so with side 1 the link sits between this and its old
			// right neighbour; that neighbour must be non-null.
			link.SetNeighbour(side ^ 1, this);
			value.ReplaceNeighbour(this, link);
			SetNeighbour(side, link);
			return link;
		}

		internal virtual ChainLink Insert(int side, jV1J linkOwner)
		{
			return Insert(side, new ChainLink(linkOwner, null, null));
		}
	}
}
