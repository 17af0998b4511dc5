/*
 * Stacks a node's labels along a direction derived from the vector between the node's point and
 * referencePoint. When placeBesideNode is set, it pushes the stack out beside the node by the
 * extent that nodeExtents gives for it. The per-label stacking matches Rqxf's and is centred on an
 * anchor that may be moved first.
 */
using System;

namespace qAP9
{
	internal class wqxa : Vqxt
	{
		private fhpl referencePoint;
		private IDataProvider nodeExtents;
		private bool placeBesideNode;
		public virtual void a(fhpl A_0)
		{
			referencePoint = A_0;
		}
		internal virtual bool a()
		{
			return placeBesideNode;
		}
		internal virtual void a(bool A_0)
		{
			placeBesideNode = A_0;
		}
		internal wqxa(LqyC graph, double spacing, fhpl referencePoint, IDataProvider nodeExtents, bool placeBesideNode) : base(graph, spacing)
		{
			this.referencePoint = referencePoint;
			this.nodeExtents = nodeExtents;
			this.placeBesideNode = placeBesideNode;
		}
		internal override nhmK[] HjLd(rAp6 node)
		{
			fhpl anchor = c().JjK9(node);
			double extent = nodeExtents.GetDouble(node);
			nhpx up = new nhpx(0.0, 1.0);
			nhpx offset = null;
			if (anchor.Equals(referencePoint))
			{
				offset = new nhpx(referencePoint, (fhpl)null);
			}
			else
			{
				offset = new nhpx(anchor, referencePoint);
			}
			if (offset.X == 0.0)
			{
				up = offset.lYTS(-1.5707963267948966);
			}
			else
			{
				up = nhpx.whpo(offset);
			}
			// When the node sits on referencePoint, the direction falls back to (0, -1).
			if (referencePoint.Equals(anchor))
			{
				up = new nhpx(0.0, -1.0);
			}
			if (d() && up.Y > 0.0)
			{
				up = up.lYTS(3.141592653589793);
			}
			double totalHeight = b(node);
			double maxWidth = a(node);
			gAYd[] labels = c().Ej2R(node);
			double remaining = totalHeight / 2.0;
			nhmK[] bounds = new nhmK[labels.Length];
			int index = 0; while (index < labels.Length)
			{
				nhmK box = labels[index].CjeS;
				box.UYve(up.X, up.Y);
				offset.tYvc();
				double halfExtent = extent / 2.0;
				double distance;
				// Example with placeBesideNode set: extent 40, spacing 5, widest label 30 and this
				// label 10 give distance 20 + 5 + 15 = 40 and shift 40 - 10 = 30. Without the
				// flag, shift is never positive and the anchor stays put.
				if (placeBesideNode)
				{
					distance = halfExtent + b() + maxWidth / 2.0;
				}
				else
				{
					distance = 0.0;
				}
				double shift = distance - (maxWidth - box.Aj2A) / 2.0;
				if (shift > 0.0)
				{
					offset.EjfS(shift);
					// The anchor is recomputed from the node's point each time, so shifts do not
					// add up across labels.
					anchor = nhpx.Add(c().JjK9(node), offset);
				}
				nhpx stemOffset = new nhpx(up);
				double stem = remaining - box.Vj2V / 2.0;
				if (stem != 0.0)
				{
					stemOffset.EjfS(stem);
					box.NYl1 = nhpx.Add(anchor, stemOffset);
				}
				else
				{
					box.NYl1 = anchor;
				}
				remaining -= box.Vj2V;
				remaining -= b();
				bounds[index] = box;
				index++;
			}
			return bounds;
		}
	}
}
