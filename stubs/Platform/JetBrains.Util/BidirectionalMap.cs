// Stand-in for the platform's map that is read both ways: each left key maps to one right key and back.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public class BidirectionalMap<TLeft, TRight>
  {
    private readonly Dictionary<TLeft, TRight> myByLeft = new Dictionary<TLeft, TRight>();
    private readonly Dictionary<TRight, TLeft> myByRight = new Dictionary<TRight, TLeft>();

    /// <summary>Maps the two to each other; an earlier mapping of either is replaced when asked to, else kept.</summary>
    public void SetMapping(TLeft left, TRight right, bool replace)
    {
      if (!replace && (myByLeft.ContainsKey(left) || myByRight.ContainsKey(right)))
        return;
      if (myByLeft.TryGetValue(left, out var oldRight))
        myByRight.Remove(oldRight);
      if (myByRight.TryGetValue(right, out var oldLeft))
        myByLeft.Remove(oldLeft);
      myByLeft[left] = right;
      myByRight[right] = left;
    }

    public IEnumerable<TLeft> LeftKeys => myByLeft.Keys;

    public IEnumerable<TRight> RightKeys => myByRight.Keys;

    public TRight GetRightByLeft(TLeft left) => myByLeft[left];

    public TLeft GetLeftByRight(TRight right) => myByRight[right];
  }
}
