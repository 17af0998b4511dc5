// Stand-in for the protocol framework's reflection-based serializers: a reader and writer for each type, registered
// by hand or made from the type: plain values, enums, nullables, arrays, lists and dictionaries, the protocol's own
// entities (written as their ids), and other classes and structs field by field. A value whose declared type does not
// fix its class (an interface, an abstract or unsealed class) is written with the name of its class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using JetBrains.Collections.Viewable;
using JetBrains.Core;
using JetBrains.Rd.Base;
using JetBrains.Serialization;

namespace JetBrains.Rd.Reflection
{
  /// <summary>
  /// Keeps three caches under one lock: pairs registered by hand, which are checked first and so
  /// always win; pairs made for a declared type; and instance pairs for exact classes that are read
  /// or written after a class name. A lookup that finds nothing fires BeforeCreation and checks the
  /// registered pairs again. It then tries the known shapes, falls back to a polymorphic or
  /// field-by-field pair, and caches the result. Made readers and writers look up item, field and
  /// run-time class pairs only when they run. GetPolymorphic builds a fresh pair each call unless
  /// the cached one is polymorphic, and it does not cache that pair.
  /// </summary>
  public class ReflectionSerializers
  {
    private readonly object myLock = new object();
    private readonly Dictionary<Type, SerializerPair> myRegistered = new Dictionary<Type, SerializerPair>();
    private readonly Dictionary<Type, SerializerPair> myMade = new Dictionary<Type, SerializerPair>();
    private readonly Dictionary<Type, SerializerPair> myInstances = new Dictionary<Type, SerializerPair>();
    private readonly Signal<Type> myBeforeCreation = new Signal<Type>();

    public ReflectionSerializers(TypesCatalog typesCatalog)
    {
      TypesCatalog = typesCatalog;
      Register((ctx, reader) => reader.ReadBoolean(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadByte(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadSByte(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadInt16(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadUInt16(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadInt32(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadUInt32(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadInt64(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadUInt64(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadSingle(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadDouble(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadDecimal(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadChar(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadString(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => reader.ReadGuid(), (ctx, writer, value) => writer.Write(value));
      Register((ctx, reader) => DateTime.FromBinary(reader.ReadInt64()), (ctx, writer, value) => writer.Write(value.ToBinary()));
      Register((ctx, reader) => TimeSpan.FromTicks(reader.ReadInt64()), (ctx, writer, value) => writer.Write(value.Ticks));
      Register((ctx, reader) => new IntPtr(reader.ReadInt64()), (ctx, writer, value) => writer.Write(value.ToInt64()));
      Register((ctx, reader) => Unit.Instance, (ctx, writer, value) => { });
      Register((ctx, reader) => reader.ReadNullness() ? new Uri(reader.ReadString(), UriKind.RelativeOrAbsolute) : null,
        (ctx, writer, value) =>
        {
          if (writer.WriteNullness(value))
            writer.Write(value.OriginalString);
        });
    }

    public TypesCatalog TypesCatalog { get; }

    /// <summary>Fires a type before its reader and writer are made, so that a handler may register them first.</summary>
    public ISource<Type> BeforeCreation => myBeforeCreation;

    /// <summary>The activator that makes the protocol's entities read as values.</summary>
    internal ReflectionRdActivator Activator { get; set; }

    public void Register(Type type, SerializerPair pair)
    {
      lock (myLock)
        myRegistered[type] = pair;
    }

    public void Register<T>(CtxReadDelegate<T> read, CtxWriteDelegate<T> write) => Register(typeof(T), new SerializerPair(read, write));

    public CtxReadDelegate<T> GetReader<T>() => GetOrRegisterSerializerPair(typeof(T)).GetReader<T>();

    public CtxWriteDelegate<T> GetWriter<T>() => GetOrRegisterSerializerPair(typeof(T)).GetWriter<T>();

    /// <summary>Writes each value with the name of its class, whatever the type T lets through.</summary>
    public SerializerPair GetPolymorphic<T>()
    {
      lock (myLock)
      {
        if (!myMade.TryGetValue(typeof(T), out var pair) || !pair.IsPolymorphic)
          pair = MakePolymorphic(typeof(T));
        return pair;
      }
    }

    /// <summary>The registered reader and writer of the type, else those made for it (and kept). An instance pair
    /// writes values of exactly this class, with no name of their class, where a class can have instances.</summary>
    public SerializerPair GetOrRegisterSerializerPair(Type type, bool instance = false)
    {
      lock (myLock)
      {
        if (myRegistered.TryGetValue(type, out var pair))
          return pair;
        var made = instance && CanHaveInstances(type) ? myInstances : myMade;
        if (made.TryGetValue(type, out pair))
          return pair;
        myBeforeCreation.Fire(type);
        if (myRegistered.TryGetValue(type, out pair))
          return pair;
        pair = MakeShaped(type) ?? (made == myMade && IsPolymorphic(type) ? MakePolymorphic(type) : MakeInstance(type));
        made[type] = pair;
        return pair;
      }
    }

    private static bool CanHaveInstances(Type type) => !type.IsInterface && !type.IsAbstract;

    private static bool IsPolymorphic(Type type) => type.IsInterface || type.IsAbstract || (type.IsClass && !type.IsSealed && !type.IsArray);

    private SerializerPair MakePolymorphic(Type type) => SerializerPair.Create(type,
      (ctx, reader) =>
      {
        if (!reader.ReadNullness())
          return null;
        var runtimeType = (ctx?.Serializers ?? this).TypesCatalog.Find(reader.ReadString());
        return GetOrRegisterSerializerPair(runtimeType, true).ReadObject(ctx, reader);
      },
      (ctx, writer, value) =>
      {
        if (!writer.WriteNullness(value))
          return;
        var runtimeType = value.GetType();
        TypesCatalog.AddType(runtimeType);
        writer.Write(runtimeType.FullName);
        GetOrRegisterSerializerPair(runtimeType, true).WriteObject(ctx, writer, value);
      }, true);

    /// <summary>Types of a known shape: nullables, enums, arrays, lists, dictionaries and the protocol's entities.</summary>
    private SerializerPair MakeShaped(Type type)
    {
      if (ReflectionRdActivator.IsReactive(type))
        return MakeEntity(type, Array.Empty<FieldInfo>());
      if (type.IsEnum)
        return SerializerPair.Create(type, (ctx, reader) => Enum.ToObject(type, reader.ReadInt64()), (ctx, writer, value) => writer.Write(Convert.ToInt64(value)), false);
      if (type.IsArray)
      {
        var item = type.GetElementType();
        return SerializerPair.Create(type, (ctx, reader) =>
        {
          var count = reader.ReadInt32();
          if (count < 0)
            return null;
          var array = Array.CreateInstance(item, count);
          var pair = GetOrRegisterSerializerPair(item);
          for (var i = 0; i < count; i++)
            array.SetValue(pair.ReadObject(ctx, reader), i);
          return array;
        }, (ctx, writer, value) => WriteItems(ctx, writer, (IEnumerable) value, item), false);
      }
      if (!type.IsGenericType)
        return null;
      var definition = type.GetGenericTypeDefinition();
      var arguments = type.GetGenericArguments();
      if (definition == typeof(Nullable<>))
        return SerializerPair.Create(type, (ctx, reader) => reader.ReadNullness() ? GetOrRegisterSerializerPair(arguments[0]).ReadObject(ctx, reader) : null,
          (ctx, writer, value) =>
          {
            if (writer.WriteNullness(value))
              GetOrRegisterSerializerPair(arguments[0]).WriteObject(ctx, writer, value);
          }, false);
      if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>) ||
          definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>))
      {
        var listType = typeof(List<>).MakeGenericType(arguments);
        return SerializerPair.Create(type, (ctx, reader) =>
        {
          var count = reader.ReadInt32();
          if (count < 0)
            return null;
          var list = (IList) System.Activator.CreateInstance(listType, count);
          var pair = GetOrRegisterSerializerPair(arguments[0]);
          for (var i = 0; i < count; i++)
            list.Add(pair.ReadObject(ctx, reader));
          return list;
        }, (ctx, writer, value) => WriteItems(ctx, writer, (IEnumerable) value, arguments[0]), false);
      }
      if (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>) || definition == typeof(IReadOnlyDictionary<,>))
      {
        var dictionaryType = typeof(Dictionary<,>).MakeGenericType(arguments);
        return SerializerPair.Create(type, (ctx, reader) =>
        {
          var count = reader.ReadInt32();
          if (count < 0)
            return null;
          var dictionary = (IDictionary) System.Activator.CreateInstance(dictionaryType);
          var keys = GetOrRegisterSerializerPair(arguments[0]);
          var values = GetOrRegisterSerializerPair(arguments[1]);
          for (var i = 0; i < count; i++)
          {
            var key = keys.ReadObject(ctx, reader);
            dictionary[key] = values.ReadObject(ctx, reader);
          }
          return dictionary;
        }, (ctx, writer, value) =>
        {
          if (value == null)
          {
            writer.Write(-1);
            return;
          }
          var entries = ((IEnumerable) value).Cast<object>().ToList();
          writer.Write(entries.Count);
          var keys = GetOrRegisterSerializerPair(arguments[0]);
          var values = GetOrRegisterSerializerPair(arguments[1]);
          var entryType = typeof(KeyValuePair<,>).MakeGenericType(arguments);
          foreach (var entry in entries)
          {
            keys.WriteObject(ctx, writer, entryType.GetProperty("Key").GetValue(entry));
            values.WriteObject(ctx, writer, entryType.GetProperty("Value").GetValue(entry));
          }
        }, false);
      }
      return null;
    }

    private void WriteItems(SerializationCtx ctx, UnsafeWriter writer, IEnumerable items, Type itemType)
    {
      if (items == null)
      {
        writer.Write(-1);
        return;
      }
      var list = items.Cast<object>().ToList();
      writer.Write(list.Count);
      var pair = GetOrRegisterSerializerPair(itemType);
      foreach (var item in list)
        pair.WriteObject(ctx, writer, item);
    }

    /// <summary>Values of exactly this class or struct: a model of the protocol as its id and its plain fields,
    /// anything else field by field.</summary>
    private SerializerPair MakeInstance(Type type)
    {
      if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer || type.IsInterface || type.IsAbstract)
        throw new NotSupportedException("No reader and writer can be made for " + type.FullName);
      var fields = FieldsOf(type);
      if (typeof(IRdBindable).IsAssignableFrom(type))
        return MakeEntity(type, fields.Where(field => !ReflectionRdActivator.IsReactive(field.FieldType) && !typeof(IRdBindable).IsAssignableFrom(field.FieldType)).ToArray());
      return SerializerPair.Create(type, (ctx, reader) =>
      {
        if (!type.IsValueType && !reader.ReadNullness())
          return null;
        var value = FormatterServices.GetUninitializedObject(type);
        ReadFields(ctx, reader, value, fields);
        return value;
      }, (ctx, writer, value) =>
      {
        if (!type.IsValueType && !writer.WriteNullness(value))
          return;
        WriteFields(ctx, writer, value, fields);
      }, false);
    }

    /// <summary>An entity of the protocol: its id (its members' ids follow from it), then its plain fields; it is made
    /// anew by the reading side's activator and bound where the value is kept.</summary>
    private SerializerPair MakeEntity(Type type, FieldInfo[] fields) => SerializerPair.Create(type, (ctx, reader) =>
    {
      if (!reader.ReadNullness())
        return null;
      var id = new RdId(reader.ReadInt64());
      var entity = (IRdBindable) (type.IsInterface || type.IsAbstract || type.ContainsGenericParameters ? Activator.CreateMember(type) : Activator.Activate(type));
      entity.Identify(ctx?.Protocol?.Identities, id);
      ReadFields(ctx, reader, entity, fields);
      return entity;
    }, (ctx, writer, value) =>
    {
      if (!writer.WriteNullness(value))
        return;
      var id = ((IRdBindable) value).RdId;
      if (id.IsNil)
        throw new InvalidOperationException(value + " has no id: it is written once it is bound");
      writer.Write(id.Value);
      WriteFields(ctx, writer, value, fields);
    }, false);

    private void ReadFields(SerializationCtx ctx, UnsafeReader reader, object value, FieldInfo[] fields)
    {
      foreach (var field in fields)
        field.SetValue(value, GetOrRegisterSerializerPair(field.FieldType).ReadObject(ctx, reader));
    }

    private void WriteFields(SerializationCtx ctx, UnsafeWriter writer, object value, FieldInfo[] fields)
    {
      foreach (var field in fields)
        GetOrRegisterSerializerPair(field.FieldType).WriteObject(ctx, writer, field.GetValue(value));
    }

    /// <summary>The instance fields from the topmost class down, those of the protocol's own entity bases left out.</summary>
    private static FieldInfo[] FieldsOf(Type type)
    {
      var chain = new List<Type>();
      for (var current = type; current != null && current != typeof(object); current = current.BaseType)
        if (current.Assembly != typeof(ReflectionSerializers).Assembly || !typeof(IRdBindable).IsAssignableFrom(current))
          chain.Insert(0, current);
      return chain.SelectMany(current => current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(field => !field.IsNotSerialized)
        .ToArray();
    }
  }
}
