// Stand-in for the memory profiler's id of a profiling session: a guid.
using System;

namespace JetBrains.dotMemory.Dal.Interface
{
  [Serializable]
  public sealed class ProfilingSessionId : IEquatable<ProfilingSessionId>
  {
    public ProfilingSessionId(Guid guid)
    {
      Guid = guid;
    }

    public Guid Guid { get; }

    public static ProfilingSessionId NewId() => new ProfilingSessionId(Guid.NewGuid());

    public bool Equals(ProfilingSessionId other) => other != null && Guid == other.Guid;

    public override bool Equals(object obj) => Equals(obj as ProfilingSessionId);

    public override int GetHashCode() => Guid.GetHashCode();

    public override string ToString() => Guid.ToString();
  }
}
