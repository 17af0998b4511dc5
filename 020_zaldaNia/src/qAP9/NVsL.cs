/*
 * Force for a rectangular area with rounded corners. The rectangle is shrunk by _radius on every
 * side, and a position outside it gets a component scaled by 1/_radius; corner regions go through
 * cornerForce, which works in one orientation whose result is mirrored. The setters keep
 * _centerX/_centerY equal to the origin plus half the extent, and both cjJl and kjJh read those
 * centers. kjJh shifts every gridding cell by the difference between this center and
 * gridding.k1()/k2().
 */
using System;

using qAw7;
using qAx7;
using qAD2;
using qAF7;
using qABP;
using qABp;
using qAcN;

using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal class NVsL : XVsv, BVse
	{
		private double _width;
		private double _height;
		private double _x;
		private double _y;
		private double _centerX;

		private double _centerY;
		
		/// <summary>
		/// _ratio times _radius gives the inner radius used by cornerForce; the defaults 0.5 and 50
		/// give 25.
		/// </summary>
		private double _ratio = .5;
		double _radius = 50; // radius

		/// <summary>
		/// Sets all four bounds and recomputes both centers; each single-value setter below
		/// recomputes only the center on its own axis.
		/// </summary>
		public virtual void a(double x, double y, double width, double height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
			_centerX = _x + _width/2;
			_centerY = _y + _height/2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double a()
		{
			return _radius;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double A_0)
		{
			_radius = A_0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double b()
		{
			return _ratio;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(double A_0)
		{
			_ratio = A_0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double c()
		{
			return _height;
		}

		/// <summary>
		/// Every setter recomputes the matching center from the current origin and extent, so
		/// bounds can be set in any order.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(double A_0)
		{
			_height = A_0;
			_centerY = _y + A_0/2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double d()
		{
			return _width;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(double A_0)
		{
			_width = A_0;
			_centerX = _x + A_0/2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double e()
		{
			return _x;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void e(double A_0)
		{
			_x = A_0;
			_centerX = A_0 + _width/2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double f()
		{
			return _y;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void f(double A_0)
		{
			_y = A_0;
			_centerY = A_0 + _height/2;
		}

		/// <summary>
		/// All bounds are zero here, so the center starts at the origin, and cjJl returns force
		/// untouched until width and height are positive.
		/// </summary>
		public NVsL()
		{
			_centerX = _x + _width/2;
			_centerY = _y + _height/2;
		}

		public NVsL(double x, double y, double width, double height, double r) : this()
		{
			a(x, y, width, height);
			_radius = r;
		}
		
		public virtual iVIq cjJl(XV8d container, fVsQ data, DVIV force)
		{
			if(_width <= 0 || _height <= 0) 
			{
				return force;
			}

			iVIq position = container.lj();
			// These are the half extents of the inner rectangle: width 300 with radius 50 gives
			// halfWidth 100, and a width under twice the radius makes the value negative.
			double halfWidth = (_width - 2*_radius)/2;
			double halfHeight = (_height - 2*_radius)/2;
			// dx and dy are positive when the center is larger than position.l5()/l6().
			double dx = _centerX - position.l5();
			double dy = _centerY - position.l6();

			// The four corner cases turn the position into positive offsets past the nearest inner
			// corner and call cornerForce. The result is then negated through m6 where dx is
			// positive and through m7 where dy is positive, so cornerForce only has to handle one
			// orientation.
			if(-dx > halfWidth && -dy > halfHeight)
			{
				cornerForce(position.l5() - (_centerX + halfWidth), position.l6() - (_centerY + halfHeight), force);
				return force;
			}
			if(dx > halfWidth && -dy > halfHeight)
			{
				cornerForce(-position.l5() + (_centerX - halfWidth), position.l6() - (_centerY + halfHeight), force);
				force.m6(-force.l5());
				return force;
			}
			if(dx > halfWidth && dy > halfHeight)
			{
				cornerForce(-position.l5() + (_centerX - halfWidth), -position.l6() + (_centerY - halfHeight), force);
				force.m6(-force.l5());
				force.m7(-force.l6());
				return force;
			}
			if(-dx > halfWidth && dy > halfHeight)
			{
				cornerForce(position.l5() - (_centerX + halfWidth), -position.l6() + (_centerY - halfHeight), force);
				force.m7(-force.l6());
				return force;
			}

			// When the position is outside on this axis only, the component grows linearly: dx
			// 120, halfWidth 100 and radius 50 give 0.4, and the method returns before the dy
			// branch runs. When it is inside, the component is zeroed and the dy check follows.
			if(dx > 0)
			{
				if(dx > halfWidth)
				{
					force.m6((dx - halfWidth)/_radius);
					return force;
				}
				force.m6(0.0);
			}
			else
			{
				if(-dx > halfWidth)
				{
					force.m6((dx + halfWidth)/_radius);
					return force;
				}
				force.m6(0.0);
			}

			if(dy > 0)
			{
				if(dy > halfHeight)
				{
					force.m7((dy - halfHeight)/_radius);
					return force;
				}
				force.m7(0.0);
			}
			else
			{
				if(-dy > halfHeight)
				{
					force.m7((dy + halfHeight)/_radius);
					return force;
				}
				force.m7(0.0);
			}
			return force;
		}

		private void cornerForce(double offsetX, double offsetY, DVIV force)
		{
			double forceX = 0.0;
			double forceY = 0.0;

			double inner = _radius * _ratio;
		
			// Offsets past the diagonal band of width inner give only a first component. With
			// inner 25, offsets 40 and 10 satisfy 40 - 25 >= 10, giving -40/50 = -0.8.
			if(offsetX - inner >= offsetY)
			{
				forceX = -offsetX/_radius;
			}
			else if(offsetY - inner >= offsetX)
			{
				forceY = -offsetY/_radius;
			}
			else if(offsetX < inner && offsetY < inner && Math.Sqrt(offsetX*offsetX + offsetY*offsetY) <= inner)
			{
				// Within the quarter circle of radius inner, both components are proportional to
				// the offsets.
				forceX = -offsetX/_radius;
				forceY = -offsetY/_radius;
			}
			else
			{
				// Reaching this branch means |offsetX - offsetY| < inner, so the root is real.
				// (meet, meet) is the diagonal point at distance inner from the offset point,
				// because (offsetX-meet)^2 + (offsetY-meet)^2 = (offsetX-offsetY)^2/2 + root^2 =
				// inner^2. The force points toward that point with length (meet + inner)/_radius;
				// 0.7071067811865476 is 1/sqrt(2).
				double root = Math.Sqrt(inner*inner - (offsetX - offsetY)*(offsetX - offsetY)/2);
				double meet = (offsetX + offsetY)/2 - root*0.7071067811865476;
				double scale = (meet + inner)/(_radius * inner);
				forceX = (meet - offsetX) * scale;
				forceY = (meet - offsetY) * scale;
			}
			force.m6(forceX);
			force.m7(forceY);
		}
		
		public virtual void kjJh(fVsQ data, iVD8 gridding)
		{
			double shiftX = _centerX - gridding.k1();
			double shiftY = _centerY - gridding.k2();

			// Walks the cells using vj5N, qjnJ and fj57, and adds the shift to each cell's
			// lk()/ll() values through a/b.
			gqJh cells = gridding.k5().Vjbm();
			while(cells.vj5N())
			{
				iVD8.DV8p cell = gridding.b(cells.qjnJ);
				cell.a(cell.lk() + shiftX);
				cell.b(cell.ll() + shiftY);
				cells.fj57();
			}
		}
	}
}
