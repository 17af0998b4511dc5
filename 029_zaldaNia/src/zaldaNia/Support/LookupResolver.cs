/*
 * Delegate that resolves an object of a given type for a subject.
 */
namespace zaldaNia.Support
{
    using System;

    public delegate object LookupResolver(object subject, Type type);
}
