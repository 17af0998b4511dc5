namespace zaldaNia.jalsaTro.GraphML.Writer
{
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support;
	using zaldaNia.Support.Annotations;
	using zaldaNia.jalsaTro.UI.Model;
	using System;

/// <summary>
/// Base implementation of mapping types represented as GraphML data elements.
/// The values are written by the <see cref="P:zaldaNia.jalsaTro.GraphML.Writer.SerializedKeyDefinition`2.Serializer"/> if one is set,
/// otherwise by the default serialization.
/// </summary>
/// <typeparam name="TKey">the type of object annotated by property of type <typeparamref name="TValue"/></typeparam>
/// <typeparam name="TValue">the type of property</typeparam>
public class SerializedKeyDefinition<TKey, TValue> : MappedKeyDefinition<TKey, TValue>
{
	private EventHandler<SerializingEventArgs> serializer;

	/// <summary>
	/// This defaults to TValue and is handed to the Serializer unchanged. The default serialization
	/// path does not use it.
	/// </summary>
	private Type sourceType = typeof(TValue);

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.SerializedKeyDefinition`2"/> class.
	/// </summary>
	/// <param name="name">The name for the graphml key.</param>
	public SerializedKeyDefinition(string name) : base(name)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.SerializedKeyDefinition`2"/> class using the given
	/// scope, name and type.
	/// </summary>
	/// <param name="scope">The scope in which this key will be referenced.</param>
	/// <param name="name">The name for the graphml key.</param>
	/// <param name="type">The type for the graphml key.</param>
	public SerializedKeyDefinition(KeyScope scope, string name, KeyType type) : base(scope, name, type)
	{
	}

	/// <summary>
	/// <para style="tooltip">The handler used to serialize the values.</para>
	/// <para style="tooltip">If this property is <see langword="null"/> the default serialization is used.</para></summary>
	[CanBeNull]
	public EventHandler<SerializingEventArgs> Serializer
	{
		get
		{
			return serializer;
		}
		set
		{
			serializer = value;
		}
	}

	/// <summary>
	/// <para style="tooltip">The source <see cref="T:System.Type"/> for the defined key.</para>
	/// <para style="tooltip">This type is passed to the <see cref="P:zaldaNia.jalsaTro.GraphML.Writer.SerializedKeyDefinition`2.Serializer"/>.</para></summary>
	[CanBeNull]
	public Type SourceType
	{
		get
		{
			return sourceType;
		}
		set
		{
			sourceType = value;
		}
	}

	/// <summary>
	/// Writes the value using the serializer if not <c>null</c> or falls
	/// back to the default serialization to determine how <code>TValue</code> should be written.
	/// </summary>
	protected override void WriteValueCore(IWriteContext context, TValue data)
	{
		// When a handler is set, the handler alone produces the value output, with this definition
		// as sender.
		if (serializer != null)
		{
			serializer(this, new SerializingEventArgs(context, data, sourceType));
		}
		else
		{
			GraphMLWriterExtensions.Serialize<TValue>(context, data);
		}
	}
}
}
