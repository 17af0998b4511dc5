// Stand-in for the platform's set of reasons, each standing while its lifetime lasts: whether there are none, and the
// first one that stands.
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Util.DataFlow
{
  public class Reasons<T>
  {
    private readonly List<T> myReasons = new List<T>();

    /// <summary>The name and the logger are for reading only.</summary>
    public Reasons(Lifetime lifetime, string name, ILogger logger)
    {
      AreEmpty = new Property<bool>(lifetime, name + "::AreEmpty", true);
      FirstReason = new Property<T>(lifetime, name + "::FirstReason");
    }

    /// <summary>Reasons that stand for as long as the program runs; the logger is for reading only.</summary>
    public Reasons(string name, ILogger logger) : this(Lifetime.Eternal, name, logger)
    {
    }

    /// <summary>Reasons that stand for as long as the program runs.</summary>
    public Reasons(string name) : this(Lifetime.Eternal, name, null)
    {
    }

    public IProperty<bool> AreEmpty { get; }

    /// <summary>The reason that has stood longest; the default when there is none.</summary>
    public IProperty<T> FirstReason { get; }

    /// <summary>The reasons that stand now, the oldest first.</summary>
    public T[] GetAllReasons() => ToArray();

    /// <summary>The reasons that stand now.</summary>
    public T[] ToArray()
    {
      lock (myReasons)
        return myReasons.ToArray();
    }

    public void AddReason(Lifetime lifetime, T reason)
    {
      lock (myReasons)
        myReasons.Add(reason);
      Update();
      lifetime.OnTermination(() =>
      {
        lock (myReasons)
          myReasons.Remove(reason);
        Update();
      });
    }

    private void Update()
    {
      T first;
      bool empty;
      lock (myReasons)
      {
        empty = myReasons.Count == 0;
        first = myReasons.FirstOrDefault();
      }
      FirstReason.Value = first;
      AreEmpty.Value = empty;
    }
  }
}
