/*
 * Extends Bg8w so that when i0HQ runs over a node header, the Fx5n supplied by the header hit
 * temporarily replaces ogaS. H0HN and k0H7 restore the old value, and a flag ensures that only an
 * actual swap is undone. k0H7 then refreshes either the graph editor or the canvas content rect.
 */
namespace zxGs
{
	using System.Linq;
	using System.Windows;
	using zaldaNia.Canvas;
	using zaldaNia.Controls;
	using zaldaNia.Controls.Input;
	using zaldaNia.Geometry;

	public class dSL4 : Bg8w
	{
		private Fx5n previousValue;
		private bool valueSwapped;

		protected override void H0HN(vx7n context)
		{
			base.H0HN(context);
			RestorePreviousValue();
		}

		protected override void i0HQ(vx7n context)
		{
			zaldaNia.Geometry.PointD location = Canvas.WxI7;
			vgW3 hit = FindHeaderHit(location);
			if (hit != null)
			{
				Fx5n value = PxaH.TxaJ<Fx5n>(hit.zgW0);
				if (value != null)
				{
					previousValue = ogaS;
					ogaS = value;
					valueSwapped = true;
				}
			}
			base.i0HQ(context);
		}

		protected override void k0H7(vx7n context)
		{
			base.k0H7(context);
			RestorePreviousValue();
			zaldaNia.Controls.Input.GraphEditorInputMode editorMode = PxaH.TxaJ<zaldaNia.Controls.Input.GraphEditorInputMode>(context.Context);
			if (editorMode != null)
			{
				editorMode.A07x();
			}
			else if (Canvas != null)
			{
				Canvas.UpdateContentRect(default(zaldaNia.Geometry.InsetsD), null);
			}
		}

		private void RestorePreviousValue()
		{
			if (valueSwapped)
			{
				ogaS = previousValue;
				valueSwapped = false;
			}
		}

		/// <summary>
		/// Returns the first hit carrying the Header flag for the node at the location, or null
		/// when there is no node, no hit tester or no such hit.
		/// </summary>
		private vgW3 FindHeaderHit(zaldaNia.Geometry.PointD location)
		{
			zaldaNia.Graph.INode node = eSeI.zSMb(Canvas, g0lH, location);
			if (node != null)
			{
				JgWK hitTester = PxaH.TxaJ<JgWK>(node);
				ex9E inputContext = tg8j();
				if (hitTester != null)
				{
					return hitTester.TgWj(inputContext, location, node).FirstOrDefault(hit => (hit.AgWV() & yVzz.Header) != 0);
				}
			}
			return null;
		}
	}
}
