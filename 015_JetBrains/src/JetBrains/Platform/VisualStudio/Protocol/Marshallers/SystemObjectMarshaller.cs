/*
 * Sends an arbitrary object as a nullness flag, its assembly-qualified type name and a string
 * form. Read rebuilds the object by resolving that type and converting the string back through the
 * type's TypeConverter.
 */
using System;
using System.ComponentModel;
using JetBrains.Diagnostics;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.Serialization.Impl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers
{
  public class SystemObjectMarshaller : IBuiltInMarshaller<object>
  {
    public object Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      if (reader.ReadNullness())
      {
        var className = reader.ReadString();
        var stringValue = reader.ReadString()!;
        try
        {
          var type = Type.GetType(className);
          var converter = TypeDescriptor.GetConverter(type);
          // Without a string converter the text is dropped: a warning is logged and a default
          // instance from Activator.CreateInstance is returned instead.
          if (converter.CanConvertFrom(typeof(string)))
            return converter.ConvertFrom(stringValue)!;
          
          Logger.LogMessage(LoggingLevel.WARN, $"Not sure how to convert '{stringValue}' to type {className}");
          return Activator.CreateInstance(type);
        }
        catch (Exception e)
        {
          // Any failure to resolve, convert or construct is logged, and the method then falls
          // through to return null.
          Logger.LogError($"Failed to unmarshall object of type {className} of value '{stringValue}': {e.Message}");
        }
      }
      return null;

    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, object value)
    {
      if (!writer.WriteNullness(value))
        return;

      var type = value.GetType();
      writer.Write(type.AssemblyQualifiedName!);
      
      var converter = TypeDescriptor.GetConverter(type);
      // The converter's string form is preferred so that Read's ConvertFrom can parse it back;
      // ToString is the fallback.
      if (converter.CanConvertTo(typeof(string)))
      {
        writer.Write((string) converter.ConvertTo(value, typeof(string))!);
      }
      else
      {
        writer.Write(value.ToString()!);
      }
    }
  }
}
