/*
 * A bend with a settable owner and location, used by the indicator renderer to carry
 * view-coordinate bend points. X and Y read straight from the current location. Lookup resolves
 * types in a fixed order and can build a move handler when a jxOa is available.
 */
using System;
using System.Windows;
using zaldaNia.Geometry;
namespace zxGs
{
   [zaldaNia.GraphML.MarkupExtensionConverter(typeof(pxLT))]
   public class DummyBend : WxLX, GxZi, VxaX, Mxyi
   {
      jxy3 currentLocation;
      txO9 ownerEdge;
      object tagValue;
      VxaX lookupContext;

      public DummyBend([CanBeNull] txO9 owner, [Fxfb] jxy3 location)
      {
         // The lookup context is set before Owner and Location, which builds it over this bend.
         y3Ch = new j3rh(nxtG.jxu8.Lookup, this);
         Owner = owner;
         Location = location;
      }

      public txO9 Owner {
         get { return ownerEdge; }
         set { ownerEdge = value; }
      }

      public jxy3 Location {
         get { return currentLocation; }
         set
         {
            // A null location is rejected, so X and Y can always read currentLocation.
            if(value == null) throw new ArgumentNullException("value");
            currentLocation = value;
         }
      }

      public double X { get { return currentLocation.X; } }

      public double Y { get { return currentLocation.Y; } }

      public object Tag {
         get { return tagValue; }
         set { tagValue = value; }
      }

      /// <summary>
      /// Resolution order: the y3Ch context, or this bend when that context is null, then the
      /// location object, then the fixed answer for DxD7, then the sxO6 case.
      /// </summary>
      public virtual object Lookup(Type a)
      {
         object looked;
         if(y3Ch != null) looked = y3Ch.Lookup(a);
         else looked = a.IsInstanceOfType(this) ? this : null;
         if(looked != null) return looked;
         if(a.IsInstanceOfType(currentLocation)) return currentLocation;
         if(a == typeof(DxD7)) return wxDU.nxDN;
         if(a == typeof(sxO6))
         {
            // This call goes back through the same Lookup. When no jxOa is found, the sxO6 request
            // returns null instead of a handler.
            var setter = Lookup(typeof(jxOa)) as jxOa;
            if(setter == null) return null;
            return new Nxvh<WxLX>(System.Windows.Input.Cursors.Arrow, setter, nxHS.Move, this);
         }
         return null;
      }
      [CanBeNull]
      public VxaX y3Ch
      {
         get { return lookupContext; }
         set { lookupContext = value; }
      }
   }
}
