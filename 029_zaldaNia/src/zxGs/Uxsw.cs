/*
 * Answers type queries for a label by returning objects taken from the label, its style, its
 * layout parameter or indicator template keys, and otherwise passing the query to the next lookup
 * in the chain.
 */
using System;

namespace zxGs
{
  /// <summary>
  /// Lookup for labels.
  /// </summary>
  internal class Uxsw : KxDl<sxyv>
  {
    public Uxsw( sxyv label ) : base( label )
    {
    }
    public Uxsw() : this( null )
    {
    }

    public new void a( sxyv label )
    {
      base.a( label );
    }

    public sxyv a()
    {
      return base.bxDr;
    }
    /// <summary>
    /// Types checked before the renderer context cannot be overridden by the style's renderer,
    /// while types checked after it are used only when that context returns null.
    /// </summary>
    protected override object a04w( sxyv label, Type type, VxaX baseLookup, VxaX nextLookup )
    {
      if( type == typeof( ix1k ) )
      {
        return label.Style.Renderer.GetHitTestable( label, label.Style );
      }

      if( type == typeof( DxDI ) )
      {
        return mxDi.ixDv( Xx6i.Lxv3( label ) );
      }

      if( type == typeof( WxZ6 ) )
      {
        return label.Style;
      }

      if( type == typeof( Tx8L ) )
      {
        return label.LayoutParameter;
      }

      if( type == typeof( Sxs8 ) )
      {
        return label.LayoutParameter.D0L6;
      }

      // Selection, focus and highlight each wrap a different template key of the oriented
      // rectangle indicator, and each query creates a new wrapper.
      if( type == typeof( QxAM ) )
      {
        return new lxsR( zaldaNia.Controls.OrientedRectangleIndicatorInstaller.SelectionTemplateKey );
      }

      if( type == typeof( IxAe ) )
      {
        return new lxsR( zaldaNia.Controls.OrientedRectangleIndicatorInstaller.FocusTemplateKey );
      }

      if( type == typeof( YxAj ) )
      {
        return new lxsR( zaldaNia.Controls.OrientedRectangleIndicatorInstaller.HighlightTemplateKey );
      }

      WxZ6 style = label.Style;
      object result = style.Renderer.GetContext( label, style ).Lookup( type );
      if( result != null )
      {
        return result;
      }

      // These fallback types return their value directly, even when it is null, without consulting
      // the next lookup.
      if( type == typeof( ExsG ) )
      {
        return label.LayoutParameter.D0L6.Lookup( type );
      }

      if( type == typeof( DxD7 ) )
      {
        return bxsK.Kxsj;
      }

      if( type == typeof( Rxs3 ) )
      {
        return label.LayoutParameter.D0L6;
      }

      if( type == typeof( exsx ) )
      {
        return label.LayoutParameter.D0L6.Lookup( type );
      }

      // Only types matched nowhere above reach the next lookup.
      return nextLookup.Lookup( type );
    }
  }
}
