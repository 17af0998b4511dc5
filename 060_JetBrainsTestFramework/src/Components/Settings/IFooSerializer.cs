/*
 * Writes an IFoo as its Id string and reads it back as a new Foo built from that string.
 */
using JetBrains.Util;
using JetBrains.Util.Reflection;

namespace JetBrains.TestFramework.Components.Settings
{
  public class IFooSerializer : ValueSerializerBase<IFoo>
  {
    public IFooSerializer() : base((foo, logger) => foo.Id, (s, logger) => new Foo(s))
    {
      
    }
  }
}
