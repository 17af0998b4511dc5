using zaldaNia.Algorithms;
namespace qAP9
{
	/// <summary>
	/// Abstract base class that collects nodes and turns their positions into a polygon
	/// which is handed to a representative.
	/// </summary>
	internal abstract class kV5z
	{
		private readonly jVoV dataProvider;

		protected Cqsf xVoH;

		internal kV5z(jVoV provider)
		{
			xVoH = new Cqsf();
			dataProvider = provider;
		}

		internal abstract lqaY njWk();

		internal abstract bool XjWc();

		/// <summary>
		/// Adds the given node to the collected nodes.
		/// </summary>
		internal virtual void a(rAp6 node)
		{
			xVoH.Add(node);
		}

		/// <summary>
		/// Transforms the collected nodes to a polygon, computes the offsets of its points
		/// relative to the first point, and stores them in the given representative.
		/// Note that the collected nodes may be reordered while the polygon is built.
		/// </summary>
		internal virtual void a(XV51 representative)
		{
			lqaY polygon = njWk();
			Cqsf nodes = new Cqsf(xVoH);
			rAp6 firstNode = (rAp6)nodes.WqO9();
			fhpl origin = (fhpl)polygon.b(0);
			double[] xOffsets = new double[polygon.a() - 1];
			double[] yOffsets = new double[polygon.a() - 1];
			for (int index = 1; index < polygon.a(); index++)
			{
				fhpl point = (fhpl)polygon.b(index);
				xOffsets[index - 1] = point.rhp3 - origin.rhp3;
				yOffsets[index - 1] = point.LhpO - origin.LhpO;
			}
			representative.a(c(firstNode), d(nodes), xOffsets, yOffsets);
		}

		/// <summary>
		/// Returns the average position of the given nodes.
		/// </summary>
		internal virtual fhpl c(Cqsf nodes)
		{
			double sumX = 0.0;
			double sumY = 0.0;
			gqJh cursor = nodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				DldW.glxw position = b(node);
				sumX += position.flgH;
				sumY += position.SlgA;
				cursor.fj57();
			}
			return new fhpl(sumX / nodes.Count, sumY / nodes.Count);
		}

		internal virtual DldW.glxw b(rAp6 node)
		{
			return dataProvider.GjW7(node);
		}

		internal virtual oVK7 c(rAp6 node)
		{
			return dataProvider.LjWN(node);
		}

		internal virtual lqaY d(Cqsf nodes)
		{
			lqaY result = new lqaY();
			gqJh cursor = nodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				result.a(dataProvider.LjWN(node));
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Base class that sorts the collected nodes by their angle around their center
		/// and scales the polygon along one axis by an aspect ratio.
		/// </summary>
		internal abstract class oVoI : kV5z
		{
			internal class EVKS
			{
				internal double qVK4;

				internal rAp6 VVKQ;
			}

			internal kVKC.HVK8 oVof;

			internal double vVoy;

			internal oVoI(kVKC.HVK8 settings, jVoV provider)
				: base(provider)
			{
				oVof = settings;
			}

			/// <summary>
			/// Returns half of the horizontal extent of the given nodes.
			/// </summary>
			protected virtual double a(Cqsf nodes)
			{
				double max = double.MinValue;
				double min = double.MaxValue;
				gqJh cursor = nodes.iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					double value = b(node).flgH;
					max = System.Math.Max(value, max);
					min = System.Math.Min(value, min);
					cursor.fj57();
				}
				return (max - min) / 2.0;
			}

			/// <summary>
			/// Returns half of the vertical extent of the given nodes.
			/// </summary>
			protected virtual double b(Cqsf nodes)
			{
				double max = double.MinValue;
				double min = double.MaxValue;
				gqJh cursor = nodes.iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					double value = b(node).SlgA;
					max = System.Math.Max(value, max);
					min = System.Math.Min(value, min);
					cursor.fj57();
				}
				return (max - min) / 2.0;
			}

			/// <summary>
			/// Reorders the collected nodes by their angle around the given center.
			/// </summary>
			protected virtual void pjWx(fhpl center, double angle)
			{
				EVKS[] entries = a(center);
				double minAngle = double.MaxValue;
				for (int index = 0; index < entries.Length; index++)
				{
					minAngle = System.Math.Min(minAngle, entries[index].qVK4);
				}
				double shift = minAngle + 0.01;
				for (int index = 0; index < entries.Length; index++)
				{
					EVKS entry = entries[index];
					double shifted = entry.qVK4 + shift;
					if (shifted >= System.Math.PI * 2.0)
					{
						shifted -= System.Math.PI * 2.0;
					}
					entry.qVK4 = shifted;
				}
				Mqfm.a(entries, new AngleComparer());
				xVoH = new Cqsf();
				for (int index = 0; index < entries.Length; index++)
				{
					xVoH.Add(entries[index].VVKQ);
				}
			}

			protected virtual EVKS[] a(fhpl center)
			{
				EVKS[] entries = new EVKS[xVoH.Count];
				int index = 0;
				gqJh cursor = xVoH.iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					DldW.glxw position = b(node);
					nhpx offset = new nhpx(new fhpl(position.flgH, position.SlgA), center);
					double angle = System.Math.Atan2(offset.Y, offset.X);
					if (angle < 0.0)
					{
						angle = System.Math.PI * 2.0 + angle;
					}
					EVKS entry = new EVKS();
					entry.VVKQ = node;
					entry.qVK4 = angle;
					entries[index] = entry;
					cursor.fj57();
					index++;
				}
				return entries;
			}

			internal override lqaY njWk()
			{
				fhpl center = c(xVoH);
				double[] extents = new double[2]
				{
					a(xVoH),
					b(xVoH)
				};
				sbyte direction = GetScaleDirection(extents);
				double width;
				double height;
				double angle;
				if (direction == 0)
				{
					width = extents[0];
					height = extents[0] / vVoy;
					angle = System.Math.Atan2(1.0, vVoy);
				}
				else
				{
					width = extents[1] / vVoy;
					height = extents[1];
					angle = System.Math.Atan2(vVoy, 1.0);
				}
				pjWx(center, angle);
				return YjWd(center, width, height, direction);
			}

			protected abstract lqaY YjWd(fhpl p0, double p1, double p2, sbyte p3);

			internal virtual void a()
			{
				if (oVof.b() == 0)
				{
					double[] array = new double[2]
					{
						a(xVoH),
						b(xVoH)
					};
					vVoy = System.Math.Max(array[0], array[1]) / System.Math.Min(array[0], array[1]);
				}
				else
				{
					vVoy = oVof.c();
				}
			}

			/// <summary>
			/// Method to determine which direction the polygon should be scaled.
			/// </summary>
			private sbyte GetScaleDirection(double[] extents)
			{
				sbyte result;
				switch (oVof.b())
				{
				case 0:
					if (extents[0] >= extents[1])
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
					break;
				case 1:
					result = 0;
					break;
				default:
					result = 1;
					break;
				}
				return result;
			}

			private sealed class AngleComparer : System.Collections.Generic.IComparer<object>
			{
				public int Compare(object first, object second)
				{
					EVKS firstEntry = (EVKS)first;
					EVKS secondEntry = (EVKS)second;
					return aA0I.uA6H(firstEntry.qVK4, secondEntry.qVK4);
				}
			}
		}

		internal interface jVoV
		{
			oVK7 LjWN(rAp6 p0);

			DldW.glxw GjW7(rAp6 p0);
		}
	}
}
