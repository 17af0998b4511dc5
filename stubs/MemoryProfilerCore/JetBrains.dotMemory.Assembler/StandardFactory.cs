// Stand-in for the memory profiler's scope: a factory over a builder of its own, whose registrations fall back to those
// of the parent scope; the scope itself is what its components get as IFactory.
using Armature;
using JetBrains.dotMemory.Core;

namespace JetBrains.dotMemory.Assembler
{
  public class StandardFactory : IFactory
  {
    public StandardFactory(string name, Builder parentBuilder = null)
    {
      Name = name;
      Builder = new Builder(parentBuilder);
      Builder.Treat<IFactory>().AsInstance(this);
    }

    public string Name { get; }

    public Builder Builder { get; }

    public T Create<T>(params object[] arguments) => Builder.Build<T>(arguments);
  }
}
