namespace zaldaNia.jalsaTro.GraphML.Writer
{
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support.Annotations;
	using zaldaNia.jalsaTro.UI;
	using zaldaNia.jalsaTro.UI.Model;
	using System;

/// <summary>
/// Base class of a typed key definition that uses a <see cref="P:zaldaNia.jalsaTro.GraphML.Writer.MappedKeyDefinition`2.Mapper"/>
/// to access the TData values of the TKey items.
/// </summary>
/// <typeparam name="TKey">the type of object annotated by property of type <typeparamref name="TData"/></typeparam>
/// <typeparam name="TData">the type of property</typeparam>
public abstract class MappedKeyDefinition<TKey, TData> : KeyDefinition2<TKey, TData>
{
	private IKeyValueTypes mapperMetadata;

	///<summary>
	/// Gets or sets mapper metadata.
	///</summary>
	public IKeyValueTypes MapperMetadata
	{
		get
		{
			return mapperMetadata;
		}
		set
		{
			mapperMetadata = value;
		}
	}

	/// <inheritdoc cref="M:zaldaNia.jalsaTro.GraphML.Writer.KeyDefinition2`2.WriteKeyDefinitionContent(zaldaNia.jalsaTro.GraphML.Writer.IWriteContext)"/>
	public override void WriteKeyDefinitionContent(IWriteContext ctx)
	{
		// KeyMetadata is written before the default element, so it precedes it inside the key
		// definition.
		if (mapperMetadata != null)
		{
			ctx.Writer.WriteStartElement("KeyMetadata", "http://www.zaldania.com/xml/jalsatro-common/2.0");
			GraphMLWriterExtensions.Serialize<IKeyValueTypes>(ctx, mapperMetadata);
			ctx.Writer.WriteEndElement();
		}
		base.WriteKeyDefinitionContent(ctx);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.MappedKeyDefinition`2"/> class using appropriate key type and scope.
	/// </summary>
	/// <param name="name">the name for the GraphML key.</param>
	protected MappedKeyDefinition(string name) : this(MappedKeyDefinition<TKey, TData>.GetKeyScope(typeof(TKey)), name, MappedKeyDefinition<TKey, TData>.GetKeyType(typeof(TData)))
	{
		// Setting default(TData) marks a default as existing. RequiresKeyDefinition then compares
		// every value against it.
		DefaultValue = default(TData);
	}

	private static KeyType GetKeyType(Type type)
	{
		// Exact type matches only. Nullable or derived types fall through to Complex, which writes
		// no attr.type.
		if (type == typeof(float))
		{
			return KeyType.Float;
		}
		if (type == typeof(int))
		{
			return KeyType.Int;
		}
		if (type == typeof(long))
		{
			return KeyType.Long;
		}
		if (type == typeof(string))
		{
			return KeyType.String;
		}
		if (type == typeof(double))
		{
			return KeyType.Double;
		}
		if (type == typeof(bool))
		{
			return KeyType.Boolean;
		}
		return KeyType.Complex;
	}

	private static KeyScope GetKeyScope(Type type)
	{
		// Exact interface matches only, so a concrete node class maps to All, not Node.
		if (type == typeof(INode))
		{
			return KeyScope.Node;
		}
		if (type == typeof(IGraph))
		{
			return KeyScope.Graph;
		}
		if (type == typeof(IEdge))
		{
			return KeyScope.Edge;
		}
		if (type == typeof(IPort))
		{
			return KeyScope.Port;
		}
		return KeyScope.All;
	}

	/// <summary>
	/// The map used to resolve the TData value of a TKey object.
	/// </summary>
	private IRemovableMap<TKey, TData> mapper = MapperFactory.CreateConstantMapper<TKey, TData>(default(TData));

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.MappedKeyDefinition`2"/> class using the given
	/// scope, name and type.
	/// </summary>
	/// <param name="scope">The scope in which this key will be referenced.</param>
	/// <param name="name">The attr.name of the GraphML key.</param>
	/// <param name="type">The attr.type of the GraphML key.</param>
	protected MappedKeyDefinition(KeyScope scope, string name, KeyType type) : base(scope, name, type)
	{
		// As in the name-only constructor, this makes DefaultExists true from construction.
		DefaultValue = default(TData);
	}

	///<summary>
	/// <para style="tooltip">The map used to look up the values of the items.</para>
	///<para style="tooltip">This property should not be <c>null</c>.</para></summary>
	[NotNull]
	public IRemovableMap<TKey, TData> Mapper
	{
		get
		{
			return mapper;
		}
		set
		{
			mapper = value;
		}
	}

	/// <summary>
	/// Returns value corresponding for the given key from the associated mapper.
	/// </summary>
	protected override TData GetValue(IWriteContext context, TKey key)
	{
		// The initial mapper is a constant mapper returning default(TData). Unless Mapper is
		// replaced, every item therefore equals the default.
		return mapper[key];
	}
}
}
