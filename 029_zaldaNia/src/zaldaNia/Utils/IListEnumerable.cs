using System.Collections.Generic;
using System.Reflection;

namespace zaldaNia.Utils;

/// <summary>
/// Extends the <see cref="IEnumerable{T}"/> interface with a specified number of elements that can be enumerated.
/// </summary>
/// <typeparam name="T">The type of objects to enumerate.</typeparam>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public interface IListEnumerable<T> : IEnumerable<T>
{
    /// <summary>
    /// Gets the number of elements contained in the collection.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    int Count { get; }
}
