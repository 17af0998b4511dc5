/*
 * Converts points and rectangles between the two coordinate spaces of a render context. Each
 * method first looks for a BxAn, either the context itself or one found through Lookup. If there
 * is none, it looks for a CanvasControl. As a last resort it scales only the size by the context's
 * B0Zl. Rectangles are converted through two corners, Rxoi and bxoA, and rebuilt from them.
 */
using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
namespace zxGs
{
   internal static class ViewTransforms
   {
      /// <summary>
      /// This returns c unchanged when neither a BxAn nor a CanvasControl can be found.
      /// </summary>
      internal static PointD ToViewPoint(this rxOl a, PointD c)
      {
         var view = a as BxAn ?? a.Lookup(typeof(BxAn)) as BxAn;
         if(view != null) return view.L051(c);
         var lookedUp = a.Lookup(typeof(zaldaNia.Controls.CanvasControl));
         if(lookedUp is zaldaNia.Controls.CanvasControl control) return control.TxNf(c);
         return c;
      }

      internal static RectD ToViewRect(this rxOl a, GxoV c)
      {
         var view = a as BxAn ?? a.Lookup(typeof(BxAn)) as BxAn;
         if(view != null)
         {
            var topLeft = view.L051(mxor.Rxoi(c));
            var bottomRight = view.L051(mxor.bxoA(c));
            // Width and height are clamped at zero, so corners that end up reversed give an empty
            // size and not a negative one. For example, x values of 50 and 30 give a width of 0.
            return new RectD(
               topLeft.X, topLeft.Y,
               Math.Max(0, bottomRight.X - topLeft.X),
               Math.Max(0, bottomRight.Y - topLeft.Y));
         }

         var lookedUp = a.Lookup(typeof(zaldaNia.Controls.CanvasControl));
         if(lookedUp is zaldaNia.Controls.CanvasControl control) return CanvasToViewRect(control, c);
         // Here the corner stays where it is and only the size scales. A width of 40 with B0Zl
         // equal to 2 becomes 80.
         return new RectD(c.X, c.Y, 
            c.Width * a.B0Zl, c.Height * a.B0Zl);
      }

      static RectD CanvasToViewRect(zaldaNia.Controls.CanvasControl a, GxoV c)
      {
         var topLeft = a.TxNf(mxor.Rxoi(c));
         var bottomRight = a.TxNf(mxor.bxoA(c));
         return new RectD(
            topLeft.X, topLeft.Y,
            Math.Max(0, bottomRight.X - topLeft.X),
            Math.Max(0, bottomRight.Y - topLeft.Y));
      }

      internal static RectD ToWorldRect(this rxOl a, RectD c)
      {
         var view = a as BxAn ?? a.Lookup(typeof(BxAn)) as BxAn;
         if(view != null)
         {
            // p05I maps the view corners back. ToWorldRect is the inverse direction of ToViewRect.
            var topLeft = view.p05I.Transform((System.Windows.Point)mxor.Rxoi((GxoV)c));
            var bottomRight = view.p05I.Transform((System.Windows.Point)mxor.bxoA((GxoV)c));
            return new RectD(
               topLeft.X, topLeft.Y,
               Math.Max(0, bottomRight.X - topLeft.X),
               Math.Max(0, bottomRight.Y - topLeft.Y));
         }

         var lookedUp = a.Lookup(typeof(zaldaNia.Controls.CanvasControl));
         if(lookedUp is zaldaNia.Controls.CanvasControl control) return CanvasToWorldRect(control, c);
         // The fallback divides by B0Zl, so a width of 80 with B0Zl equal to 2 becomes 40.
         return
            new RectD(c.X, c.Y,
               c.Width / a.B0Zl, c.Height / a.B0Zl);
      }

      static RectD CanvasToWorldRect(zaldaNia.Controls.CanvasControl a, RectD c)
      {
         var topLeft = a.IxNd(mxor.Rxoi((GxoV)c));
         var bottomRight = a.IxNd(mxor.bxoA((GxoV)c));
         return new RectD(
            topLeft.X, topLeft.Y,
            Math.Max(0, bottomRight.X - topLeft.X),
            Math.Max(0, bottomRight.Y - topLeft.Y));
      }

      /// <summary>
      /// Converts an oriented rectangle, starting from a copy made by m3lT.
      /// </summary>
      internal static qxot ToWorldOrientedRect(this rxOl a, qxot c)
      {
         var result = new m3lT(c);

         var view = a as BxAn ?? a.Lookup(typeof(BxAn)) as BxAn;
         if(view != null)
         {
            var anchor = view.p05I.Transform((System.Windows.Point)G3OP.J3Og(c));
            var origin = view.p05I.Transform(
                  (System.Windows.Point)PointD.Origin);
            // The size is taken as the difference between the transformed (Width, Height) and the
            // transformed origin, so any translation cancels. With a scale of 0.5 and an offset of
            // (100, 0), (40, 20) maps to (120, 10) and the origin to (100, 0), which gives a size
            // of 20 by 10.
            var size = view.p05I.Transform(
                  (System.Windows.Point)new PointD(c.Width, c.Height));
            result.Width = (size.X - origin.X);
            result.Height = (size.Y - origin.Y);
            result.I3lt = (jxy3)new PointD(anchor);
         }
         else
         {
            var lookedUp = a.Lookup(typeof(zaldaNia.Controls.CanvasControl));
            if(lookedUp is zaldaNia.Controls.CanvasControl control) return CanvasToWorldOrientedRect(control, c);
            // On this fallback path only the width and height are divided by B0Zl.
            result.Width = c.Width / a.B0Zl;
            result.Height = c.Height / a.B0Zl;
         }

         return result;
      }

      static qxot CanvasToWorldOrientedRect(zaldaNia.Controls.CanvasControl a, qxot c)
      {
         var result = new m3lT(c);
         var anchor = a.IxNd(G3OP.J3Og(c));
         var origin = a.IxNd(PointD.Origin);
         // Subtracting the mapped origin here removes any translation, just as in the view branch
         // above.
         var size = a.IxNd(new PointD(c.Width, c.Height));
         result.Width = size.X - origin.X;
         result.Height = size.Y - origin.Y;
         result.I3lt = (jxy3)anchor;
         return result;
      }
   }
}
