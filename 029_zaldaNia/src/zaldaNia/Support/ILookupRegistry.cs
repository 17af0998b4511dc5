/*
 * Adds and removes chained lookups per type and reports whether a type is registered.
 */
namespace zaldaNia.Support
{
    using System;

    public interface ILookupRegistry
    {
        bool IsRegistered(Type t);

        void AddLookup(Type t, IChainedLookup lookup);

        void RemoveLookup(Type t, IChainedLookup lookup);
    }
}
