/*
 * Declares a callback that takes a subject and a type and returns an object.
 */
using System;
using zaldaNia.Support;

namespace zaldaNia.Support
{
  public delegate object LookupHandler(object subject, Type type);
}
