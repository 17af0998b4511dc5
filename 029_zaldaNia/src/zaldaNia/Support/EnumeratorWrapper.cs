namespace zaldaNia.Support
{
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// This simple wrapper class provides an adaptor that makes a non-generic <see cref="IEnumerator"/>
/// instance usable as an <see cref="IEnumerator{T}"/> of an arbitary element type.
/// </summary>
/// <typeparam name="T">An arbitary element type.</typeparam>
public sealed class EnumeratorWrapper<T> : IEnumerator<T>
{
readonly IEnumerator wrapped;
public EnumeratorWrapper(IEnumerator enumerator)
{
this.wrapped = enumerator;
}

#region IEnumerator
public T Current
{
// The explicit cast throws InvalidCastException for an element of another type; a null element of
// a value type T also throws.
get { return (T) wrapped.Current; }
}
object System.Collections.IEnumerator.Current
{
get { return wrapped.Current; }
}
/// <summary>
/// Nothing to release: the wrapped enumerator is never disposed here.
/// </summary>
public void Dispose()
{}

public bool MoveNext()
{
return wrapped.MoveNext();
}
public void Reset()
{
wrapped.Reset();
}
#endregion
}
}
