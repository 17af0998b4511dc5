using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The open list of the path search: the entrances still to be expanded, the one with the lowest
  /// costs first. The heap entry of each entrance is kept with the entrance.
  /// </summary>
  internal sealed class EntranceQueue : DataPriorityQueue
  {
    internal EntranceQueue()
      : this( new HeapEntries() )
    {
    }

    private EntranceQueue( HeapEntries entries )
      : base( 16, entries, entries )
    {
    }

    internal SearchEntrance RemoveMin()
    {
      return (SearchEntrance) Dequeue();
    }

    internal bool IsEmpty()
    {
      return Empty;
    }

    internal void UpdatePriority( SearchEntrance entrance, double priority )
    {
      SetPriority( entrance, priority );
    }

    /// <summary>
    /// Reads and writes the heap entry stored in an entrance.
    /// </summary>
    private sealed class HeapEntries : DataAccessor, IDataWriter
    {
      public override object Get( object dataHolder )
      {
        return ((SearchEntrance) dataHolder).searchTreeEntry;
      }

      public void Set( object dataHolder, object value )
      {
        ((SearchEntrance) dataHolder).searchTreeEntry = (DoubleHeapNode) value;
      }

      public void SetInt( object dataHolder, int value )
      {
        throw new System.NotSupportedException();
      }

      public void SetDouble( object dataHolder, double value )
      {
        throw new System.NotSupportedException();
      }

      public void SetBool( object dataHolder, bool value )
      {
        throw new System.NotSupportedException();
      }
    }
  }
}
