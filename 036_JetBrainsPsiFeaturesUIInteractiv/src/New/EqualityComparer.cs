/*
 * An object equality comparer that defers to each object's own Equals and GetHashCode, matching
 * what direct calls to those methods would give.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public class EqualityComparer : IEqualityComparer<object>
  {
    public bool Equals(object x, object y)
    {
      return x.Equals(y);
    }

    public int GetHashCode(object obj)
    {
      return obj.GetHashCode();
    }
  }
}
