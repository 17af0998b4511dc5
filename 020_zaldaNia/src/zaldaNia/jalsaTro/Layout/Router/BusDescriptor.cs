/*
 * Describes one bus for routing: an ID, a fixed flag, and a source and a target group ID. Every
 * constructor chains to the four-argument one, which stores the group IDs through their property
 * setters, where null becomes a shared default group ID. Equals and GetHashCode both use all four
 * fields, so descriptors compare by value.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Router
{
	
	/// <summary>
	/// Descriptor class for the buses to guide the routing.
	/// </summary>
	public class BusDescriptor 
	{
		public BusDescriptor(System.Object busID) : this(busID, false, DefaultEdgeGroupId, DefaultEdgeGroupId)
		{
		}
		
		public BusDescriptor(System.Object busID, System.Object sourceGroupID, System.Object targetGroupID) : this(busID, false, sourceGroupID, targetGroupID)
		{
		}
		
		public BusDescriptor(System.Object busID, bool @fixed) : this(busID, @fixed, DefaultEdgeGroupId, DefaultEdgeGroupId)
		{
		}
		
		public BusDescriptor(System.Object busID, bool @fixed, System.Object sourceGroupID, System.Object targetGroupID)
		{
			this.busId = busID;
			this.isFixed = @fixed;
			// Assigning through the properties rather than the fields applies the null-to-default
			// rule, so the group IDs that Equals and GetHashCode use are never null.
			SourceGroupId = sourceGroupID;
			TargetGroupId = targetGroupID;
		}
		
		private System.Object busId;
		private bool isFixed;
		private System.Object sourceGroupId;
		private System.Object targetGroupId;
		
		public override bool Equals(System.Object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			BusDescriptor other = (BusDescriptor) obj;
			// The exact-type check makes an instance of a subclass unequal to a base instance even
			// when all four fields match.
			return this.busId.Equals(other.busId) && this.isFixed == other.isFixed && this.sourceGroupId.Equals(other.sourceGroupId) && this.targetGroupId.Equals(other.targetGroupId);
		}
		
		public override int GetHashCode()
		{
			int prime = 31;
			int result = this.busId.GetHashCode();
			// Hash is ((busHash*31 + fixed)*31 + sourceHash)*31 + targetHash, covering the same
			// fields as Equals; in an unchecked context the products wrap on overflow.
			result = prime * result + ((this.isFixed)?1:0);
			result = prime * result + this.sourceGroupId.GetHashCode();
			result = prime * result + this.targetGroupId.GetHashCode();
			return result;
		}
		
		public virtual System.Object BusId
		{
			get
			{
				return this.busId;
			}
			set
			{
				this.busId = value;
			}
			
		}
		
		public virtual System.Object SourceGroupId
		{
			get
			{
				return this.sourceGroupId;
			}
			set
			{
				// Passing null gives the same group as omitting the group IDs, so such descriptors
				// compare equal.
				if (value == null)
					this.sourceGroupId = DefaultEdgeGroupId;
				else
					this.sourceGroupId = value;
			}
			
		}
		
		public virtual System.Object TargetGroupId
		{
			get
			{
				return this.targetGroupId;
			}
			
			set
			{
				if (value == null)
					this.targetGroupId = DefaultEdgeGroupId;
				else
					this.targetGroupId = value;
			}
			
		}
		
		public virtual bool Fixed
		{
			get
			{
				return this.isFixed;
			}
			set
			{
				this.isFixed = value;
			}
			
		}
		
		
		
		public override System.String ToString()
		{
			return "[ID=" + this.busId + " groupIDs=" + this.sourceGroupId + "," + this.targetGroupId + " fixed=" + this.isFixed + "]";
		}
		
		
		private static readonly System.Object DefaultEdgeGroupId = "DEFAULT_EDGE_GROUP_ID";
	}
}
