/*
 * Finds a node's ports for hit testing. I04O returns the port nearest a location, provided it lies
 * strictly within the context's R0Zr radius. z047 returns every port whose location lies in a
 * rectangle, using R0Zr as a margin.
 */
using zaldaNia.Geometry;
using zaldaNia.Graph;
using System.Collections.Generic;

namespace zxGs
{
   internal class Dxsa : pxsd
   {
      [Fxfb]
      private readonly INode node;

      public Dxsa ([Fxfb] INode node)
      {
         this.node = node;
      }

      public YxZ2 I04O (ex9E context, PointD location)
      {
         // Squared distances are compared, so no square root is needed. For example, a radius of 5
         // accepts a port at distance 3 (9 < 25). On a tie the earlier port is kept, and null is
         // returned when no port lies within the radius.
         double bestDistance = double.MaxValue;
         double radius = context.R0Zr;
         double radiusSquared = radius * radius;
         YxZ2 result = null;
         using (IEnumerator<YxZ2> enumerator = node.S0yk.GetEnumerator ())
         {
            while (enumerator.MoveNext ())
            {
               YxZ2 current = enumerator.Current;
               PointD portLocation = Xx6i.yxvw (current);
               double dx = portLocation.X - location.X;
               double dy = portLocation.Y - location.Y;
               double distanceSquared = dx * dx + dy * dy;
               if (distanceSquared >= radiusSquared || distanceSquared >= bestDistance)
               {
                  continue;
               }
               bestDistance = distanceSquared;
               result = current;
            }
         }
         return result;
      }

      public IEnumerable<YxZ2> z047 (ex9E context, RectD rectangle)
      {
         IList<YxZ2> list = null;
         using (IEnumerator<YxZ2> enumerator = node.S0yk.GetEnumerator ())
         {
            while (enumerator.MoveNext ())
            {
               YxZ2 current = enumerator.Current;
               if (!rectangle.ExrU (Xx6i.yxvw (current), context.R0Zr))
               {
                  continue;
               }
               // The list is created only on the first match and sized to the port count. With no
               // match, xxDX<YxZ2>.YxDD is returned instead of null.
               if (list == null)
               {
                  list = new List<YxZ2> (node.S0yk.Count);
               }
               list.Add (current);
            }
         }
         return (IEnumerable<YxZ2>) list ?? xxDX<YxZ2>.YxDD;
      }
   }
}
