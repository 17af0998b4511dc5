using System;
using System.Collections.Generic;
using zaldaNia.Utils;

namespace zxGs
{
  /// <summary>
  /// Lists the locations along an edge path: the source port, the bends and the target port.
  /// </summary>
  internal class CxsW : IListEnumerable<jxy3>
  {
    private IListEnumerable<WxLX> bends;

    private jxy3 sourceLocation;

    private jxy3 targetLocation;

    public CxsW( IListEnumerable<WxLX> bends, jxy3 sourceLocation, jxy3 targetLocation )
    {
      this.bends = bends;
      this.sourceLocation = sourceLocation;
      this.targetLocation = targetLocation;
    }

    /// <summary>
    /// Gets or sets the inner bends of the edge.
    /// </summary>
    public IListEnumerable<WxLX> Bends
    {
      get
      {
        return bends;
      }
      set
      {
        bends = value;
      }
    }

    /// <summary>
    /// Gets or sets the source port location of the edge.
    /// </summary>
    public jxy3 SourceLocation
    {
      get
      {
        return sourceLocation;
      }
      set
      {
        sourceLocation = value;
      }
    }

    /// <summary>
    /// Gets or sets the target port location of the edge.
    /// </summary>
    public jxy3 TargetLocation
    {
      get
      {
        return targetLocation;
      }
      set
      {
        targetLocation = value;
      }
    }

    /// <summary>
    /// Implements the required interface.
    /// </summary>
    public int Count
    {
      get
      {
        // The two extra entries are the source and target locations around the bends.
        return bends.Count + 2;
      }
    }


    /// <summary>
    /// Implements the required interface.
    /// </summary>
    public jxy3 this[ int index ]
    {
      get
      {
        // Index 0 is the source; any index past the last bend yields the target, so values beyond
        // Count still return the target rather than failing.
        if( index == 0 )
        {
          return sourceLocation;
        }
        else if( index > bends.Count )
        {
          return targetLocation;
        }
        else
        {
          // Bends are shifted by one because the source takes index 0.
          return bends[ index - 1 ].Location;
        }
      }
    }


    /// <summary>
    /// Implements the required interface.
    /// </summary>
    public IEnumerator<jxy3> GetEnumerator()
    {
      return new Enumerator( this );
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private class Enumerator : IEnumerator<jxy3>
    {
      private readonly CxsW owner;

      private int position;

      public Enumerator( CxsW owner )
      {
        this.owner = owner;
        // Starts before the first entry, so the first MoveNext moves to the source.
        position = -1;
      }

      jxy3 IEnumerator<jxy3>.Current
      {
        get
        {
          return owner[ position ];
        }
      }

      public void Dispose()
      {
      }

      public bool MoveNext()
      {
        ++position;
        // The count is read on each step, so bends added or removed during enumeration change how
        // far it runs.
        return position < owner.Count;
      }

      public void Reset()
      {
        position = -1;
      }

      public object Current
      {
        get
        {
          return owner[ position ];
        }
      }
    }
  }
}
