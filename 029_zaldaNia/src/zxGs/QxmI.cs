using System.Collections.Generic;
using System.Linq;
using zaldaNia.Geometry;

namespace zxGs
{
  /// <summary>
  /// Keeps the bends of an edge in shape while the edge is reshaped.
  /// </summary>
  internal class QxmI : NxDh
  {
    /// <summary>
    /// Bend locations at the start.
    /// </summary>
    protected PointD[] Bxm1;

    /// <summary>
    /// Target bend locations.
    /// </summary>
    protected PointD[] vxmk;

    /// <summary>
    /// Source location of the new path.
    /// </summary>
    protected PointD QxmA;

    /// <summary>
    /// Target location of the new path.
    /// </summary>
    protected PointD axmT;

    /// <summary>
    /// Maps indices between the old and the new bend path, -1 if unmatched.
    /// </summary>
    private int[] indexMap;

    /// <summary>
    /// Bends that have no counterpart in the new path.
    /// </summary>
    private IList<WxLX> surplusBends;

    /// <summary>
    /// The bends of the edge.
    /// </summary>
    protected List<WxLX> axmD;

    public virtual void T04e( ox6I context, txO9 edge, jxy3[] locations, PointD source, PointD target )
    {
      // The ends are stored before Initialize because InsertPath reads them when interpolating
      // unmatched bends next to the source or target.
      QxmA = source;
      axmT = target;
      Initialize( context, edge, locations );
    }

    /// <summary>
    /// Surplus bends are removed only here, after the reshaping, and only those the context still
    /// reports for them; the bend list is dropped first.
    /// </summary>
    public virtual void b04M( ox6I context, txO9 edge )
    {
      axmD = null;
      if( surplusBends != null )
      {
        foreach( WxLX bend in surplusBends )
        {
          if( context.BSo8( bend ) )
          {
            context.Remove( bend );
          }
        }
      }
    }

    /// <summary>
    /// Creates the auxiliary data structures needed later.
    /// </summary>
    private void Initialize( ox6I context, txO9 edge, jxy3[] locations )
    {
      PointD[] newLocations = locations.Select( a => cxou.Ux5E( a ) ).ToArray();
      int count = edge.Bends.Count;
      axmD = new List<WxLX>( count );
      PointD[] oldLocations = new PointD[count];
      int index = 0;
      foreach( WxLX bend in edge.Bends )
      {
        axmD.Add( bend );
        oldLocations[ index++ ] = cxou.Ux5E( bend.Location );
      }

      int oldCount = axmD.Count;
      int newCount = newLocations.Length;
      // Three cases: surplus bends get interpolated targets so they can be removed later, missing
      // bends are created now, and equal counts map one to one.
      if( oldCount > newCount )
      {
        List<PointD> path = new List<PointD>( newLocations );
        surplusBends = new List<WxLX>();
        T04o( context, edge, oldLocations, newLocations, path, surplusBends );
        vxmk = path.ToArray();
      }
      else if( oldCount < newCount )
      {
        F045( context, edge, oldLocations, newLocations );
        vxmk = newLocations;
      }
      else
      {
        vxmk = newLocations;
      }

      // Start locations are read after F045 may have added bends, so this array has one entry per
      // bend in the final list.
      Bxm1 = edge.Bends.Select( a => cxou.Ux5E( a.Location ) ).ToArray();
    }

    /// <summary>
    /// Matches the new locations to the existing bends when the edge has more bends than locations.
    /// </summary>
    protected virtual void T04o( ox6I context, txO9 edge, PointD[] oldLocations, PointD[] newLocations, IList<PointD> path, IList<WxLX> removedBends )
    {
      indexMap = new int[axmD.Count];
      for( int i = 0; i < axmD.Count; i++ )
      {
        indexMap[ i ] = -1;
      }

      // Match each new location to the closest remaining bend.

      int start = 0;
      int count = newLocations.Length;
      for( int i = 0; i < count; i++ )
      {
        // Leaves room for the later locations: with 3 new locations the first may match only up to
        // the third-last bend, so every location finds a distinct bend in order.
        int remaining = count - i - 1;
        int closest = FindClosest( ( jxy3 ) newLocations[ i ], oldLocations, start, remaining );
        // Matches stay strictly increasing because the next search starts one past this one, so
        // the path order is kept.
        indexMap[ closest ] = i;
        start = closest + 1;
      }

      int previous = -1;
      for( int i = 0; i < oldLocations.Length; i++ )
      {
        if( indexMap[ i ] > -1 )
        {
          InsertPath( path, previous, i, newLocations );
          previous = i;
        }
        else
        {
          removedBends.Add( axmD[ i ] );
        }
      }

      // The index one past the last bend stands for the target end, so bends after the last match
      // are interpolated towards it.
      InsertPath( path, previous, oldLocations.Length, newLocations );
    }

    /// <summary>
    /// Matches the existing bends to the new locations when the edge has fewer bends than locations.
    /// </summary>
    protected virtual void F045( ox6I context, txO9 edge, PointD[] oldLocations, PointD[] newLocations )
    {
      indexMap = new int[newLocations.Length];
      for( int i = 0; i < newLocations.Length; i++ )
      {
        indexMap[ i ] = -1;
      }

      // Store known positions.

      int start = 0;
      int count = axmD.Count;
      for( int i = 0; i < count; i++ )
      {
        // Same reservation as in T04o, with old and new roles swapped: the bends are matched into
        // the longer list of locations.
        int remaining = count - i - 1;
        jxy3 location = axmD[ i ].Location;
        int closest = FindClosest( location, newLocations, start, remaining );
        indexMap[ closest ] = i;
        start = closest + 1;
      }

      int previous = -1;
      for( int i = 0; i < newLocations.Length; i++ )
      {
        if( indexMap[ i ] > -1 )
        {
          InsertBends( context, edge, previous, i, newLocations );
          previous = i;
        }
      }

      InsertBends( context, edge, previous, newLocations.Length, newLocations );
    }

    /// <summary>
    /// Inserts interpolated locations for the unmatched bends between two matched ones into the path.
    /// </summary>
    private void InsertPath( IList<PointD> path, int from, int to, PointD[] newLocations )
    {
      // Only runs when at least one unmatched bend lies strictly between the two matched indices.
      if( from < to - 1 )
      {
        // Compute source location.

        PointD start;
        if( from == -1 )
        {
          start = QxmA;
        }
        else
        {
          start = newLocations[ indexMap[ from ] ];
        }

        // Compute target location.

        PointD end;
        if( axmD.Count == to )
        {
          end = axmT;
        }
        else
        {
          end = newLocations[ indexMap[ to ] ];
        }

        // Compute insertion index.

        int insertAt;
        if( newLocations.Length == 0 || axmD.Count == to )
        {
          insertAt = path.Count;
        }
        else
        {
          // Earlier insertions have lengthened the path, so the matched location's index is
          // shifted by how many entries were already added.
          int offset = path.Count - newLocations.Length;
          insertAt = indexMap[ to ] + offset;
        }

        // Insert path between given locations.

        for( int i = to - 1; i > from; i-- )
        {
          PointD location = cxou.Ux5E( axmD[ i ].Location );
          // Moves the old bend into the frame spanned by the new start and end, keeping its
          // position relative to its neighbours.
          PointD interpolated = location.IxyK( start, end );
          path.Insert( insertAt, interpolated );
        }
      }
    }

    /// <summary>
    /// Creates new bends for the unmatched locations between two matched ones.
    /// </summary>
    private void InsertBends( ox6I context, txO9 edge, int from, int to, PointD[] newLocations )
    {
      if( from < to - 1 )
      {
        // Compute source location.

        PointD start;
        if( from == -1 )
        {
          start = Xx6i.yxvw( edge.SourcePort );
        }
        else
        {
          start = cxou.Ux5E( axmD[ indexMap[ from ] ].Location );
        }

        // Compute target location.

        PointD end = newLocations.Length == to ? Xx6i.yxvw( edge.TargetPort ) : cxou.Ux5E( axmD[ indexMap[ to ] ].Location );

        // Inserting at the index of the next matched bend places the new bends before it; with no
        // bends or no next match they are appended.
        int insertAt;
        if( axmD.Count == 0 || newLocations.Length == to )
        {
          insertAt = axmD.Count;
        }
        else
        {
          insertAt = indexMap[ to ];
        }

        int inserted = 0;
        // Stops once the bend count reaches the number of locations, so no more bends are created
        // than there are targets.
        for( int i = to - 1; i > from && axmD.Count < newLocations.Length; i--, inserted++ )
        {
          PointD location = cxou.Ux5E( ( jxy3 ) newLocations[ i ] );
          PointD interpolated = location.IxyK( start, end );
          Sxm2( context, edge, interpolated, insertAt );
        }

        // Matched entries at or after the insertion point now refer to bends that moved up by the
        // number inserted.
        if( inserted > 0 )
        {
          for( int i = 0; i < indexMap.Length; i++ )
          {
            if( indexMap[ i ] >= insertAt )
            {
              indexMap[ i ] += inserted;
            }
          }
        }
      }
    }

    /// <summary>
    /// Inserts a new bend at the given index.
    /// </summary>
    protected void Sxm2( ox6I context, txO9 edge, PointD location, int index = -1 )
    {
      // An index of -1 appends the bend at the end of the list.
      if( index == -1 )
      {
        axmD.Add( context.Q0o8( edge, location, -1 ) );
      }
      else
      {
        axmD.Insert( index, context.Q0o8( edge, location, index ) );
      }
    }

    /// <summary>
    /// Finds the index of the location in the array which is closest to the
    /// given one, starting at <c>start</c> and leaving <c>remaining</c> entries at the end.
    /// </summary>
    private int FindClosest( jxy3 location, PointD[] candidates, int start, int remaining )
    {
      double best = double.MaxValue;
      int result = -1;
      // Returns -1 when no candidate lies in the range, for example when start is past the last
      // allowed index.
      for( int i = start; i + remaining < candidates.Length; i++ )
      {
        double distance = cxou.ox5c( location, ( jxy3 ) candidates[ i ] );
        if( best > distance )
        {
          result = i;
          best = distance;
        }
      }

      return result;
    }

    /// <summary>
    /// Checks whether the bend at the given index differs from its target position.
    /// </summary>
    public bool W04B( txO9 edge, int index )
    {
      // Compares by index, so it assumes vxmk has one entry per bend, as Initialize arranges.
      return !axmD[ index ].Location.Equals( ( jxy3 ) vxmk[ index ] );
    }

    /// <summary>
    /// Updates the bends positions.
    /// </summary>
    public virtual void h04b( ox6I context, txO9 edge, int index, double ratio )
    {
      // Skips indexes past the current bends and bends the context no longer reports for.
      if( edge.Bends.Count > index )
      {
        if( context.BSo8( axmD[ index ] ) )
        {
          K044( context, index, ratio );
        }
      }
    }

    /// <summary>
    /// Moves the bend at the given index between its start and target position
    /// according to the given ratio.
    /// </summary>
    protected virtual void K044( ox6I context, int index, double ratio )
    {
      PointD target = vxmk[ index ];
      PointD start = Bxm1[ index ];
      WxLX bend = axmD[ index ];
      // At a ratio of 1 or more the bend snaps exactly to the target instead of being
      // extrapolated.
      if( ratio >= 1 )
      {
        context.U0oa( bend, cxou.Ux5E( ( jxy3 ) target ) );
      }
      else
      {
        double complement = 1 - ratio;
        // With ratio 0.25, a start x of 0 and a target x of 100 give 25.
        double x = cxmJ( ratio, complement, start.X, target.X );
        double y = cxmJ( ratio, complement, start.Y, target.Y );
        context.U0oa( bend, new PointD( x, y ) );
      }
    }

    /// <summary>
    /// Computes weighted average value for the given setting.
    /// </summary>
    protected static double cxmJ( double weight, double complement, double from, double to )
    {
      // Equal values are returned unchanged, so a coordinate that does not move picks up no
      // rounding error from the weighting.
      if( from != to )
      {
        return from * complement + to * weight;
      }

      return from;
    }
  }
}
