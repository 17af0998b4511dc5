/*
 * Marshals native window handles for the Rd protocol. Win32HandleMarshaller holds the shared
 * handle encoding, and Win32WindowMarshaller reuses it behind a nullness flag so that a null
 * IWin32Window round-trips as null.
 */
using System;
using JetBrains.Interop.WinApi.Wrappers;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.UI.CrossFramework;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers
{
  public class Win32HandleMarshaller : IBuiltInMarshaller<Win32Handle>
  {
    /// <summary>
    /// Shared instance whose Read and Write methods the configurator registers directly as a
    /// delegate pair.
    /// </summary>
    public static Win32HandleMarshaller Instance { get; } = new Win32HandleMarshaller();

    public Win32Handle Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      return new Win32Handle(ReadHandle(reader));
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, Win32Handle value)
    {
      WriteHandle(writer, value.Handle);
    }
    
    public static IntPtr ReadHandle(UnsafeReader reader)
    {
      return new IntPtr(reader.ReadInt());
    }

    public static void WriteHandle(UnsafeWriter writer, IntPtr handle)
    {
      // The handle travels as a 32-bit int: the cast keeps the low 32 bits of ToInt64, and
      // ReadHandle widens the value back through the IntPtr(int) constructor.
      writer.Write((int) handle.ToInt64());
    }
  }

  public class Win32WindowMarshaller : IBuiltInMarshaller<System.Windows.Forms.IWin32Window>
  {
    public System.Windows.Forms.IWin32Window Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      if (reader.ReadNullness())
      {
        var handle = Win32HandleMarshaller.ReadHandle(reader);
        return new Win32Window(handle);
      }

      return null;
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, System.Windows.Forms.IWin32Window value)
    {
      if (!writer.WriteNullness(value))
        return;

      Win32HandleMarshaller.WriteHandle(writer, value.Handle);
    }
  }
}
