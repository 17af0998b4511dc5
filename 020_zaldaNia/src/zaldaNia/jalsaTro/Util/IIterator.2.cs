/*
 * Forward iteration contract with a HasNext check, a Next returning an object, and Remove.
 */
using System;
namespace zaldaNia.jalsaTro.Util {
    public interface IIterator{ bool HasNext { get; } Object Next (); void Remove (); }
}
