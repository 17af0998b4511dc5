using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// One signature that parameter info shows. No file of this part names its fields, so it carries none.
  /// </summary>
  public class SignatureItem : IEquatable<SignatureItem>, IPrintable
  {
    public static SignatureItem Read(SerializationCtx ctx, UnsafeReader reader) => new SignatureItem();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SignatureItem value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("SignatureItem ()");

    public override string ToString() => "SignatureItem ()";

    public bool Equals(SignatureItem other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as SignatureItem);

    public override int GetHashCode() => 0;
  }
}
