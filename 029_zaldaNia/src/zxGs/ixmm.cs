/*
 * Collects an edge's handles by merging those from its style renderer's context with source and
 * target handles from a provider looked up on the edge itself, falling back to whichever source
 * exists.
 */
using System.Collections.Generic;

namespace zxGs
{
  /// <summary>
  /// Provides the handles of an edge: those of its style's renderer together with
  /// those of its source and target ports.
  /// </summary>
  internal sealed class ixmm : Rxmr
  {
    private readonly txO9 edge;


    public ixmm( txO9 edge ) : base()
    {
      this.edge = edge;
    }


    /// <summary>
    /// Returns the shared empty sequence when neither provider yields anything; otherwise it builds
    /// a new list.
    /// </summary>
    public IEnumerable<sxO6> V04y( ex9E context )
    {
      Rxmr styleProvider = PxaH.TxaJ<Rxmr>( edge.Style.Renderer.GetContext( edge, edge.Style ) );

      ExHV portProvider = PxaH.TxaJ<ExHV>( edge );
      if( portProvider == null )
      {
        if( styleProvider != null )
        {
          return styleProvider.V04y( context );
        }
        else
        {
          return xxDX<sxO6>.YxDD;
        }
      }
      else
      {
        // The boolean selects the end: true for the source port handle, false for the target.
        sxO6 sourceHandle = portProvider.Q0oI( context, edge, true );
        sxO6 targetHandle = portProvider.Q0oI( context, edge, false );

        if( sourceHandle == null && targetHandle == null )
        {
          if( styleProvider != null )
          {
            return styleProvider.V04y( context );
          }
          else
          {
            return xxDX<sxO6>.YxDD;
          }
        }

        if( styleProvider != null )
        {
          // Style handles come first, then the source handle, then the target handle.
          List<sxO6> handles = new List<sxO6>();
          handles.AddRange( styleProvider.V04y( context ) );
          if( sourceHandle != null ) handles.Add( sourceHandle );
          if( targetHandle != null ) handles.Add( targetHandle );
          return handles;
        }
        else
        {
          // Capacity is the number of non-null port handles, one or two here, since both being
          // null returned earlier.
          List<sxO6> handles = new List<sxO6>( ( sourceHandle != null ? 1 : 0 ) + ( targetHandle != null ? 1 : 0 ) );
          if( sourceHandle != null ) handles.Add( sourceHandle );
          if( targetHandle != null ) handles.Add( targetHandle );
          return handles;
        }
      }
    }
  }
}
