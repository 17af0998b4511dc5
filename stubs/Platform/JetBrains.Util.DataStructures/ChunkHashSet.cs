// Stand-in for the platform's hash set that keeps its items in chunks (for large sets): a hash set here.
using System.Collections.Generic;

namespace JetBrains.Util.DataStructures
{
  public class ChunkHashSet<T> : HashSet<T>
  {
  }
}
