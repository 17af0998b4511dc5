using System;

namespace zaldaNia.Support
{
  /// <summary>
  /// The result of an operation that determines its value later (a label that the user finishes editing, a
  /// mapper that a parsed document fills): it holds the value once it is determined and tells its listeners.
  /// </summary>
  public sealed class ResultHandle<T>
  {
    private T value;
    private bool determined;

    /// <summary>The determined value; the default value while none is determined.</summary>
    public T Value { get { return value; } }

    /// <summary>Whether the value is determined.</summary>
    public bool Determined { get { return determined; } }

    /// <summary>Raised when the value is determined.</summary>
    public event Action<T> ValueDetermined;

    public void OnValueDetermined(T result)
    {
      value = result;
      determined = true;
      if (ValueDetermined != null) ValueDetermined(result);
    }
  }
}
