using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// What a debugger session is started with. No file of this part names its fields, so it carries none.
  /// </summary>
  public class SessionStartDescriptor : IEquatable<SessionStartDescriptor>, IPrintable
  {
    public static SessionStartDescriptor Read(SerializationCtx ctx, UnsafeReader reader) => new SessionStartDescriptor();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SessionStartDescriptor value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("SessionStartDescriptor ()");

    public override string ToString() => "SessionStartDescriptor ()";

    public bool Equals(SessionStartDescriptor other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as SessionStartDescriptor);

    public override int GetHashCode() => 0;
  }
}
