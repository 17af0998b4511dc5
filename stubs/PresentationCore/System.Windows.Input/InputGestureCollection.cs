// Stand-in for WPF's gestures of a command (PresentationCore; test-only WPF under Mono): the gestures in order; once
// sealed, none is added.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Input
{
  public sealed class InputGestureCollection : IEnumerable
  {
    private readonly List<InputGesture> myGestures = new List<InputGesture>();
    private bool mySealed;

    public int Count => myGestures.Count;

    public int Add(InputGesture inputGesture)
    {
      if (mySealed)
        throw new NotSupportedException("A sealed collection of gestures can't be changed.");
      myGestures.Add(inputGesture ?? throw new ArgumentNullException(nameof(inputGesture)));
      return myGestures.Count - 1;
    }

    public void Seal() => mySealed = true;

    public IEnumerator GetEnumerator() => myGestures.GetEnumerator();
  }
}
