// Stand-in for the IDE integration's children of a debugger property read from Visual Studio's enumerator: from the
// child at the offset, at most length of them; indexed by child index, as the asynchronous builders' results are.
using System;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public sealed class VsDebugChildrenBuilt : IDebugBuiltChildren, IDisposable
  {
    private readonly DEBUG_PROPERTY_INFO[] myItems;
    private readonly int myOffset;

    public VsDebugChildrenBuilt(IEnumDebugPropertyInfo2 enumerator, int offset, int length)
    {
      myOffset = offset;
      if (enumerator == null || enumerator.GetCount(out var total) < 0 || offset > total || (offset > 0 && enumerator.Skip((uint) offset) < 0))
        return;
      var wanted = (int) Math.Min((long) length, (long) total - offset);
      var items = new DEBUG_PROPERTY_INFO[wanted];
      if (wanted > 0)
      {
        if (enumerator.Next((uint) wanted, items, out var fetched) < 0)
          return;
        Array.Resize(ref items, (int) fetched);
      }
      myItems = items;
      IsSucceeded = true;
    }

    public bool IsSucceeded { get; }

    public int Fetched => myItems?.Length ?? 0;

    public int Count => Fetched;

    public DEBUG_PROPERTY_INFO this[int index] => myItems[index - myOffset];

    public void Dispose()
    {
    }
  }
}
