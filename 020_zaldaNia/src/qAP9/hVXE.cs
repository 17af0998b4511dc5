namespace qAP9
{
	using System;

	using zaldaNia.Algorithms;

	/// <summary>
	/// Internal helper class that encapsulates the geometry and the forces of a single node.
	/// </summary>
	internal class hVXE : pAuO
	{
		internal hVXE(rAp6 node, bool isFixed, vAxE nodeRect, double margin, bool circular)
		{
			this.node = node;

			double WIDTH = nodeRect.EhmX + margin;
			double HEIGHT = nodeRect.rhmJ + margin;
			this.width = WIDTH;
			this.height = HEIGHT;

			this.centerX = nodeRect.X + width * 0.5;
			this.centerY = nodeRect.Y + height * 0.5;
			this.isFixed = isFixed;
			this.edgeInfos = new Lqf3();
			this.currentForce = double.MaxValue;
			this.previousForce = double.MaxValue;
			this.minY = double.MinValue;
			this.isCircular = circular;
			if (circular)
			{
				if (width != height)
				{
					throw new InvalidOperationException(
						"Circular node info must have width equal to height");
				}
			}
		}

		/// <summary>
		/// Returns the node.
		/// </summary>
		/// <returns>the node of this NodeInfo</returns>
		public virtual rAp6 a()
		{
			return node;
		}

		/// <summary>
		/// Returns the force sum that was accumulated before the last reset.
		/// </summary>
		/// <returns>the previously accumulated force for this node.</returns>
		public virtual double b()
		{
			return this.previousForce;
		}

		/// <summary>
		/// Returns the new sum of the current forces acting on this node
		/// </summary>
		/// <returns>the (currently) accumulated force for this node</returns>
		public virtual double c()
		{
			return this.currentForce;
		}

		/// <summary>
		/// Adds the given force to the accumulated force in this node info.
		/// </summary>
		/// <param name="force">the new force</param>
		public virtual void a(double force)
		{
			this.currentForce += force;
		}

		/// <summary>
		/// Sets the previously applied force sum to the new accumulated force sum, resets the
		/// accumulated force and clears the mark.
		/// </summary>
		public virtual void d()
		{
			this.previousForce = this.currentForce;
			this.currentForce = 0.0f;
			marked = false;
		}

		/// <summary>
		/// Returns whether this node info is marked. The mark is cleared when the forces are reset.
		/// </summary>
		/// <returns>whether this node info is marked</returns>
		public virtual bool e()
		{
			return this.marked;
		}

		/// <summary>
		/// Sets whether this node info is marked.
		/// </summary>
		/// <param name="apply">whether this node info is marked</param>
		public virtual void a(bool apply)
		{
			this.marked = apply;
		}

		/// <summary>
		/// Returns the lower bound for the y coordinate of the node.
		/// </summary>
		/// <returns>the lower bound for the y coordinate</returns>
		public virtual double f()
		{
			return this.minY;
		}

		/// <summary>
		/// Raises the lower bound for the y coordinate to the given value and moves the node
		/// to it if the node lies below that value.
		/// </summary>
		/// <param name="f">the new lower bound</param>
		public virtual void b(double f)
		{
			if (this.minY < f)
			{
				this.minY = f;
				if (this.centerY < f)
				{
					this.bounds = null;
					this.centerY = f;
				}
			}
		}

		/// <summary>
		/// Adds the given edge info to the node.
		/// </summary>
		/// <param name="info">the edge info to add to the node</param>
		internal virtual void a(iVo6 info)
		{
			this.edgeInfos.Add(info);
		}

		/// <summary>
		/// Resets the edges for the node.
		/// </summary>
		internal virtual void g()
		{
			this.edgeInfos.Clear();
		}

		/// <summary>
		/// Returns the number of edges this node is connected with.
		/// </summary>
		/// <returns>the number of edges this node is connected with</returns>
		public virtual int h()
		{
			return this.edgeInfos.get_Count();
		}

		/// <summary>
		/// Returns the i-th edge info.
		/// </summary>
		/// <param name="i">the index of the edge info to return</param>
		/// <returns>the i-th edge info</returns>
		public virtual iVo6 a(int i)
		{
			return (iVo6) this.edgeInfos.get_Item(i);
		}

		/// <summary>
		/// Returns the center of the node.
		/// </summary>
		/// <returns>the center of the node</returns>
		public virtual fhpl i()
		{
			return new fhpl(this.centerX, this.centerY);
		}

		/// <summary>
		/// Returns the y coordinate of the node.
		/// </summary>
		/// <returns>the y coordinate of the node</returns>
		public virtual double j()
		{
			return this.centerY;
		}

		/// <summary>
		/// Sets the y coordinate of the node if it is greater than the lower bound.
		/// </summary>
		/// <param name="y">the new y coordinate of the node</param>
		public virtual void c(double y)
		{
			if (this.minY < y)
			{
				this.bounds = null;
				this.centerY = y;
			}
		}

		/// <summary>
		/// Returns the x coordinate of the node.
		/// </summary>
		/// <returns>the x coordinate of the node</returns>
		public virtual double k()
		{
			return this.centerX;
		}

		/// <summary>
		/// Sets the x coordinate of the node.
		/// </summary>
		/// <param name="x">the new x coordinate of the node</param>
		public virtual void d(double x)
		{
			this.bounds = null;
			this.centerX = x;
		}

		/// <summary>
		/// Returns <c>true</c> if the node is fixed.
		/// </summary>
		/// <returns>whether the node is fixed</returns>
		public virtual bool l()
		{
			return this.isFixed;
		}

		/// <summary>
		/// Returns the height of the node.
		/// </summary>
		/// <returns>the height of the node</returns>
		public virtual double m()
		{
			return this.height;
		}

		/// <summary>
		/// Returns the width of the node.
		/// </summary>
		/// <returns>the width of the node</returns>
		public virtual double n()
		{
			return this.width;
		}

		/// <summary>
		/// Returns a rectangle representing the current node geometries for collision detection.
		/// </summary>
		/// <returns>a rectangle representing the current node geometries for collision detection</returns>
		public virtual vAxE sjev()
		{
			if (this.bounds == null)
			{
				this.bounds = new vAxE(
					this.centerX - this.width / 2.0f, this.centerY - this.height / 2.0f, this.width, this.height);
			}
			return this.bounds;
		}

		/// <summary>
		/// Returns <code>true</code> if the nodes intersect.
		/// </summary>
		/// <param name="first">node 1</param>
		/// <param name="second">node 2</param>
		/// <returns>whether node bounds intersect</returns>
		public static bool c(hVXE first, hVXE second)
		{
			if (first.isCircular && second.isCircular)
			{
				double dx = first.centerX - second.centerX;
				double dy = first.centerY - second.centerY;
				return Math.Sqrt(dx*dx + dy*dy) < first.n()*0.5 + second.n()*0.5;
			}

			if (nodeBoundsIntersect(first, second))
			{
				if (!first.isCircular && !second.isCircular)
				{
					return true;
				}
				hVXE circular = first.isCircular
					? first
					: second;
				hVXE rect = first.isCircular
					? second
					: first;

				return circleRectIntersect(circular, rect);
			}
			return false;
		}

		private static bool circleRectIntersect(hVXE circle, hVXE rect)
		{
			/*
			 * the circle intersects the rectangle if its center lies inside the rectangle
			 * or if one of the rectangle's sides is closer to the center than the radius
			 */
			if (!circle.isCircular || rect.isCircular)
			{
				throw new ArgumentException();
			}
			if (containsPoint(rect, circle.centerX, circle.centerY))
			{
				return true;
			}
			double radius = circle.width*0.5;
			fhpl[] corners = getCorners(rect);
			if (distanceToSegment(corners[0], corners[1], circle.centerX, circle.centerY) < radius)
			{
				return true;
			}
			if (distanceToSegment(corners[1], corners[2], circle.centerX, circle.centerY) < radius)
			{
				return true;
			}
			if (distanceToSegment(corners[2], corners[3], circle.centerX, circle.centerY) < radius)
			{
				return true;
			}
			return distanceToSegment(corners[3], corners[0], circle.centerX, circle.centerY) < radius;
		}

		private static fhpl[] getCorners(hVXE nodeInfo)
		{
			double x = nodeInfo.centerX - nodeInfo.width*0.5f;
			double y = nodeInfo.centerY - nodeInfo.height*0.5f;
			fhpl p1 = new fhpl(x, y);
			fhpl p2 = new fhpl(x + nodeInfo.width, y);
			fhpl p3 = new fhpl(x + nodeInfo.width, y + nodeInfo.height);
			fhpl p4 = new fhpl(x, y + nodeInfo.height);
			return new fhpl[4] {p1, p2, p3, p4};
		}

		private static double distanceToSegment(fhpl start, fhpl end, double px, double py)
		{
			double x1 = start.rhp3;
			double x2 = end.rhp3;
			double y1 = start.LhpO;
			double y2 = end.LhpO;
			x2 -= x1;
			y2 -= y1;
			px -= x1;
			py -= y1;
			double dist = 0.0f;
			double dist1 = px*x2 + py*y2;
			if (dist1 > 0.0f)
			{
				px = x2 - px;
				py = y2 - py;
				dist1 = px*x2 + py*y2;
				if (dist1 > 0.0f)
				{
					dist = dist1*dist1/(x2*x2 + y2*y2);
				}
				else
				{
					dist = 0.0f;
				}
			}
			double dist3 = px*px + py*py - dist;
			if (dist3 < 0.0f)
			{
				return 0.0f;
			}
			return Math.Sqrt(dist3);
		}

		private static bool containsPoint(hVXE nodeInfo, double x, double y)
		{
			return vAxE.fAxe(nodeInfo.centerX - nodeInfo.width*0.5f, nodeInfo.centerY - nodeInfo.height*0.5f, nodeInfo.width, nodeInfo.height, x, y,
				false);
		}

		/// <summary>
		/// Returns <code>true</code> if the nodes' bounds intersect.
		/// </summary>
		/// <param name="first">node 1</param>
		/// <param name="second">node 2</param>
		/// <returns>whether node bounds intersect</returns>
		private static bool nodeBoundsIntersect(hVXE first, hVXE second)
		{
			double q = first.centerX - first.width/2.0f;
			double r = first.centerY - first.height/2.0f;
			double s = second.centerX - second.width/2.0f;
			double t = second.centerY - second.height/2.0f;
			if (q + first.width > s && r + first.height > t && q < s + second.width)
			{
				return r < t + second.height;
			}
			return false;
		}

		private readonly rAp6 node;
		private readonly bool isFixed;
		private readonly double width;
		private readonly double height;
		private vAxE bounds;
		private double centerX;
		private double centerY;
		private readonly Lqf3 edgeInfos;
		private double currentForce;
		private bool marked;
		private double minY;
		private double previousForce;
		private readonly bool isCircular;
	}
}
