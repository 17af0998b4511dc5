/*
 * Disjoint-set forest: each OqC8 points to a parent (zqCI, null at a root) and carries a size
 * (HqCf) and a payload. a(element) finds the root and compresses the path; b(first, second) links
 * the smaller tree under the larger.
 */
namespace qAP9
{
	internal class oqCD
	{
		internal class OqC8
		{
			internal oqCD.OqC8 zqCI;

			internal int HqCf;

			internal object IqCw;

			internal OqC8(object value)
			{
				this.HqCf = 1;
				this.zqCI = null;
				this.IqCw = value;
			}
		}

		public virtual oqCD.OqC8 a(object value)
		{
			return new oqCD.OqC8(value);
		}

		public virtual oqCD.OqC8 a(oqCD.OqC8 element)
		{
			// Two passes: first walk to the root, then repoint every element on the path straight
			// at it. Example: a chain x to y to z ends with both x and y pointing at z.
			oqCD.OqC8 parent = element.zqCI;
			if (parent == null)
			{
				return element;
			}
			oqCD.OqC8 root;
			for (root = element; root.zqCI != null; root = root.zqCI)
			{
			}
			while (parent != root)
			{
				element.zqCI = root;
				element = parent;
				parent = element.zqCI;
			}
			return root;
		}

		public virtual bool a(oqCD.OqC8 first, oqCD.OqC8 second)
		{
			return this.a(first) == this.a(second);
		}

		public virtual void b(oqCD.OqC8 first, oqCD.OqC8 second)
		{
			first = this.a(first);
			second = this.a(second);
			if (first == second)
			{
				return;
			}
			// Union by size, and on a tie first goes under second. HqCf is only updated at roots,
			// so it is meaningful only there.
			if (first.HqCf <= second.HqCf)
			{
				first.zqCI = second;
				second.HqCf += first.HqCf;
				return;
			}
			second.zqCI = first;
			first.HqCf += second.HqCf;
		}

		/// <summary>
		/// Resets one element to a singleton of size 1; elements whose parent is this one still
		/// point at it.
		/// </summary>
		internal virtual void b(oqCD.OqC8 element)
		{
			oqCD.OqC8 parent = element.zqCI;
			if (parent != null)
			{
				element.zqCI = null;
			}
			element.HqCf = 1;
		}

		public virtual void a(System.Collections.Generic.ICollection<object> elements)
		{
			IIterator cursor = mqf8.c<object>(elements);
			while (cursor.HasNext())
			{
				oqCD.OqC8 element = (oqCD.OqC8)cursor.Next();
				this.b(element);
			}
		}

		public virtual object c(oqCD.OqC8 element)
		{
			return element.IqCw;
		}
	}
}
