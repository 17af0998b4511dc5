// Stand-in for WPF's children of a visual (PresentationCore; test-only WPF under Mono): the visuals in order, each in one
// parent's collection at most.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Media
{
  public sealed class VisualCollection : IEnumerable
  {
    private readonly List<Visual> myVisuals = new List<Visual>();

    public VisualCollection(Visual parent)
    {
      Parent = parent ?? throw new ArgumentNullException(nameof(parent));
    }

    private Visual Parent { get; }

    public int Count => myVisuals.Count;

    public Visual this[int index] => myVisuals[index];

    public int Add(Visual visual)
    {
      Insert(myVisuals.Count, visual);
      return myVisuals.Count - 1;
    }

    public void Insert(int index, Visual visual)
    {
      if (visual != null && visual.ParentVisual != null)
        throw new ArgumentException("The visual is a child of another visual already.");
      myVisuals.Insert(index, visual);
      Parent.AddChild(visual);
    }

    public bool Contains(Visual visual) => visual != null && visual.ParentVisual == Parent && myVisuals.Contains(visual);

    public int IndexOf(Visual visual) => myVisuals.IndexOf(visual);

    public void Remove(Visual visual)
    {
      int index = myVisuals.IndexOf(visual);
      if (index >= 0)
        RemoveAt(index);
    }

    public void RemoveAt(int index)
    {
      Visual visual = myVisuals[index];
      myVisuals.RemoveAt(index);
      Parent.RemoveChild(visual);
    }

    public void Clear()
    {
      while (myVisuals.Count > 0)
        RemoveAt(myVisuals.Count - 1);
    }

    public void CopyTo(Visual[] array, int index) => myVisuals.CopyTo(array, index);

    public Enumerator GetEnumerator() => new Enumerator(this);

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public struct Enumerator : IEnumerator
    {
      private readonly VisualCollection myCollection;
      private int myIndex;

      internal Enumerator(VisualCollection collection)
      {
        myCollection = collection;
        myIndex = -1;
      }

      public Visual Current => myCollection.myVisuals[myIndex];

      object IEnumerator.Current => Current;

      public bool MoveNext() => ++myIndex < myCollection.myVisuals.Count;

      public void Reset() => myIndex = -1;
    }
  }
}
