/*
 * Extends IIterator with Previous, HasPrevious, neighbouring index queries, and Add and Set taking
 * objects.
 */
using System;namespace zaldaNia.jalsaTro.Util {
    public interface IListIterator : IIterator{ void Add (Object o); bool HasPrevious { get; } int NextIndex (); Object Previous (); int PreviousIndex (); void Set (Object o); }
}
