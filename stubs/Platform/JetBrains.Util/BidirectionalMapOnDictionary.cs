// Stand-in for the platform's one-to-one map, looked up from either side.
using System.Collections.Generic;

namespace JetBrains.Util
{
  /// <summary>
  /// Keeps two dictionaries in step, one for each direction; Add throws when either key is already
  /// mapped.
  /// </summary>
  public class BidirectionalMapOnDictionary<TLeft, TRight>
  {
    private readonly Dictionary<TLeft, TRight> myByLeft = new Dictionary<TLeft, TRight>();
    private readonly Dictionary<TRight, TLeft> myByRight = new Dictionary<TRight, TLeft>();

    public void Add(TLeft left, TRight right)
    {
      myByLeft.Add(left, right);
      myByRight.Add(right, left);
    }

    public bool TryGetRightByLeft(TLeft left, out TRight right) => myByLeft.TryGetValue(left, out right);

    public bool TryGetLeftByRight(TRight right, out TLeft left) => myByRight.TryGetValue(right, out left);

    public void Clear()
    {
      myByLeft.Clear();
      myByRight.Clear();
    }
  }
}
