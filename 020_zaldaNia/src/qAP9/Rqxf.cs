/*
 * Stacks a node's labels along the fixed direction (0, -1) through the point JjK9 gives for the
 * node, using the spacing and total height from Vqxt.
 */
namespace qAP9
{
	internal class Rqxf : Vqxt
	{
		internal Rqxf(LqyC graph, double spacing) : base(graph, spacing)
		{
		}
		internal override nhmK[] HjLd(rAp6 node)
		{
            nhpx up;
            fhpl anchor = c().JjK9(node);
			up = new nhpx(0.0, -1.0);
			if (d())
			{
				if (up.Y > 0.0)
				{
					up = up.lYTS(3.141592653589793);
				}
			}
			gAYd[] labels = c().Ej2R(node);
			double remaining = b(node) / 2.0;
			nhmK[] bounds = new nhmK[labels.Length];
			int index = 0; while (index < labels.Length)
			{
				nhmK box = labels[index].CjeS;
				box.UYve(up.X, up.Y);
				nhpx offset = new nhpx(up);
				// Worked example: label heights 10 and 20 with spacing 5 give remaining 17.5. The
				// first box moves 12.5 along up and the second -7.5, so the 35-high stack is
				// centred on the anchor with a gap of 5.
				double stem = remaining - box.Vj2V / 2.0;
				if (stem != 0.0)
				{
					offset.EjfS(stem);
					box.NYl1 = nhpx.Add(anchor, offset);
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
