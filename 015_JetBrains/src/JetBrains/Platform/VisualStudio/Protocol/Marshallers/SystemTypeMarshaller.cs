/*
 * Sends a Type as its assembly-qualified name, or null for a null type, and resolves it back with
 * Type.GetType.
 */
using System;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers
{
  public class SystemTypeMarshaller : IBuiltInMarshaller<Type>
  {
    public Type Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      var className = reader.ReadString();
      if (className == null)
        return null;
      try
      {
        return Type.GetType(className);
      }
      catch (Exception e)
      {
        // Resolution errors are logged rather than thrown, so a bad name reads back as null.
        Logger.LogError($"Failed to unmarshall type {className}: {e.Message}");
      }

      return null;
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, Type value)
    {
      writer.Write(value?.AssemblyQualifiedName);
    }
  }
}
