namespace zaldaNia.jalsaTro.GraphML.Writer
{
	using System.Reflection;
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support;
	using zaldaNia.Support.Annotations;
	using zaldaNia.jalsaTro.UI;
	using zaldaNia.jalsaTro.UI.Model;
	using System.Collections.Generic;
	using System;

/// <summary>
/// Base class for key definitions that write a property of type <typeparamref name="TData"/> for items of type <typeparamref name="TKey"/>.
/// </summary>
/// <typeparam name="TKey">the type of object annotated by property of type <typeparamref name="TData"/></typeparam>
/// <typeparam name="TData">the type of property</typeparam>
public abstract class KeyDefinition2<TKey, TData> : IKeyDefinitionWriter
{
	/// <summary>
	/// The list containing the attributes of the key definition element.
	/// </summary>
	private readonly IList<XmlAttributeInfo> keyDefinitionAttributes = new List<XmlAttributeInfo>();

	/// <summary>
	/// The list containing the attributes of the data tags that link to this key definition.
	/// </summary>
	private readonly IList<XmlAttributeInfo> dataTagAttributes = new List<XmlAttributeInfo>();

	///<summary>
	/// The default value.
	///</summary>
	private TData defaultValue;

	///<summary>
	/// Whether a default value has been set.
	///</summary>
	private bool defaultExists;

	///<summary>
	/// The precedence.
	///</summary>
	private WritePrecedence precedence;

	/// <summary>
	/// The key scopes in which a key encoded by this mapper is used.
	/// </summary>
	private ICollection<KeyScope> validScopes;

	/// <summary>
	/// Writes information about the data attached as key value to the current object in the given context.
	/// </summary>
	/// <param name="context">The context.</param>
	/// <param name="data">The data.</param>
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	protected abstract void WriteValueCore(IWriteContext context, TData data);

	/// <summary>
	/// Returns the value for the given key.
	/// </summary>
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	protected abstract TData GetValue(IWriteContext context, TKey key);

	/// <summary>
	/// Indicates whether the default value should be written.
	/// </summary>
	private bool writeKeyDefault = true;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.KeyDefinition2`2"/> class.
	/// </summary>
	protected KeyDefinition2()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.KeyDefinition2`2"/> class with the given scope, name and type.
	/// </summary>
	/// <param name="scope">The scope in which the key will be used.</param>
	/// <param name="name">The name of the key.</param>
	/// <param name="type">The type of the key.</param>
	protected KeyDefinition2(KeyScope scope, [CanBeNull]string name, KeyType type)
	{
		// Constructor arguments are recorded in the order type, name, scope, which is the order
		// the attributes appear on the key element. A Complex type, an empty name or the Graphml
		// scope adds no attribute.
		AddTypeToKeyDefinition(type);
		AddNameToKeyDefinition(name);
		AddScopeToKeyDefinition(scope);

		// A Graphml-scoped key is only valid in that one scope, replacing the lazily created
		// default list of All.
		if (scope == KeyScope.Graphml)
		{
			ValidScopes.Clear();
			ValidScopes.Add(scope);
		}
	}

	/// <summary>
	/// Adds an attribute that defines the name of the key.
	/// </summary>
	/// <param name="name">The name of the key.</param>
	public void AddNameToKeyDefinition(string name)
	{
		// A null or empty name leaves the key without an attr.name attribute rather than writing
		// an empty one.
		if (!string.IsNullOrEmpty(name))
		{
			keyDefinitionAttributes.Add(new XmlAttributeInfo("attr.name", null, name));
		}
	}

	/// <summary>
	/// Adds an attribute to the writer that defines the uri of the key.
	/// </summary>
	public void AddUriToKeyDefinition(string uri)
	{
		if (!string.IsNullOrEmpty(uri))
		{
			keyDefinitionAttributes.Add(new XmlAttributeInfo("attr.uri", "http://www.zaldania.com/xml/jalsatro-common/2.0", uri));
		}
	}

	/// <summary>
	/// Adds an attribute that defines the type of the key.
	/// </summary>
	/// <param name="type">The type of the key.</param>
	public void AddTypeToKeyDefinition(KeyType type)
	{
		// Complex keys carry no attr.type, since the type names come from the lowercased enum
		// name, such as Double becoming "double".
		if (type != KeyType.Complex)
		{
			keyDefinitionAttributes.Add(new XmlAttributeInfo("attr.type", null, type.ToString().ToLowerInvariant()));
		}
	}

	/// <summary>
	/// Adds an attribute that defines the scope of the key.
	/// </summary>
	/// <param name="scope"> The scopes's type.</param>
	public void AddScopeToKeyDefinition(KeyScope scope)
	{
		// Graphml scope is expressed by omitting the "for" attribute. Every other scope writes its
		// lowercased name, such as Node becoming "node".
		if (scope != KeyScope.Graphml)
		{
			keyDefinitionAttributes.Add(new XmlAttributeInfo("for", null, scope.ToString().ToLowerInvariant()));
		}
	}

	#region IKeyDefinition Members

	/// <summary>
	/// Gets or sets the default value as defined by the the key.
	/// </summary>
	public TData DefaultValue
	{
		get
		{
			return defaultValue;
		}
		set
		{
			// Any assignment, even of default(TData), marks the default as present, so
			// DefaultExists cannot be cleared through this setter.
			defaultExists = true;
			defaultValue = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether a default value is present.
	/// </summary>
	public bool DefaultExists
	{
		get
		{
			return defaultExists;
		}
		protected set
		{
			defaultExists = value;
		}
	}

	/// <summary>
	/// Gets or sets the preferred ranking when this key definition competes
	/// with other key definitions over a property conflict.
	/// </summary>
	public WritePrecedence Precedence
	{
		get
		{
			return precedence;
		}
		set
		{
			precedence = value;
		}
	}

	/// <summary>
	/// Gets all xml attributes that should be written for the graphml key definition.
	/// </summary>
	public IEnumerable<XmlAttributeInfo> KeyDefinitionAttributes
	{
		get
		{
			return keyDefinitionAttributes;
		}
	}

	/// <summary>
	/// Gets all xml attributes that should be written for the data tags.
	/// </summary>
	public IEnumerable<XmlAttributeInfo> DataTagAttributes
	{
		get
		{
			return dataTagAttributes;
		}
	}
	#endregion
	/// <summary>
	/// Returns <c>true</c> if the current key scope is not one of the valid scopes. Otherwise returns whether
	/// a default value exists and the value of the current object equals it.
	/// </summary>
	/// <param name="ctx">the current context</param>
	/// <seealso cref="P:zaldaNia.jalsaTro.GraphML.Writer.KeyDefinition2`2.DefaultValue"/>
	public virtual bool RequiresKeyDefinition(IWriteContext ctx)
	{
		// A key used outside its valid scopes is always reported as requiring a definition.
		if (!IsInValidScope(ctx))
		{
			return true;
		}

		// Without a default there is nothing to compare against, so the answer is false.
		if (!DefaultExists)
		{
			return false;
		}

		object currentObject = ctx.CurrentObject;
		// A null current object is still looked up, as default(TKey). An object of another type
		// reports true without a lookup.
		if (currentObject is TKey || currentObject == null)
		{
			TData value = GetValue(ctx, (TKey)currentObject);
			return Equals(value, DefaultValue);
		}
		return true;
	}

	private bool IsInValidScope(IWriteContext context)
	{
		// we don't have a scope list, return true
		if (validScopes == null)
		{
			return true;
		}

		// KeyScope.all appears in scopes list, return true
		if (validScopes.Contains(KeyScope.All))
		{
			return true;
		}

		KeyScope currentScope = context.GetContextValue<KeyScope>(SerializationProperties.CurrentKeyScope);

		// if the current scope equals one of the scopes list, return true
		return validScopes.Contains(currentScope);
	}

	///<summary>
	///<para style="tooltip">The types of graph elements this definition will be used for.</para></summary>
	[NotNull]
	public ICollection<KeyScope> ValidScopes
	{
		get
		{
			// The getter creates the All list on first read, so a caller's Clear and Add edit the
			// stored list.
			if (validScopes == null)
			{
				validScopes = new List<KeyScope>
				{
					KeyScope.All
				};
			}
			return validScopes;
		}
		set
		{
			if (value == null)
			{
				// Null is rejected here; a null backing field means "all scopes" only before first
				// access.
				throw new ArgumentNullException();
			}
			validScopes = value;
		}
	}

	/// <summary>
	/// Writes the value of the property encoded by this <see langword="class"/> for the object currently serialized to the provided context.
	/// </summary>
	/// <param name="ctx">the appropriate context</param>
	public void WriteDataTag(IWriteContext ctx)
	{
		object currentObject = ctx.CurrentObject;
		// Objects that are not TKey are skipped silently, while null passes through and is cast to
		// default(TKey).
		if (!(currentObject is TKey) && currentObject != null)
		{
			return;
		}
		TKey source = (TKey)currentObject;
		TData value = GetValue(ctx, source);
		WriteValueCore(ctx, value);
	}

	/// <summary>
	/// Writes the content of the key definition, that is the default value if one exists and should be written.
	/// </summary>
	/// <param name="ctx">The context to write to.</param>
	public virtual void WriteKeyDefinitionContent(IWriteContext ctx)
	{
		// The default element is written only when a default was set and WriteKeyDefault is still
		// true. Its content goes through the same WriteValueCore as the data tags.
		if (DefaultExists && WriteKeyDefault)
		{
			ctx.Writer.WriteStartElement("default", "http://graphml.graphdrawing.org/xmlns");
			WriteValueCore(ctx, DefaultValue);
			ctx.Writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether to write the value of <see cref="P:zaldaNia.jalsaTro.GraphML.Writer.KeyDefinition2`2.DefaultValue"/>.
	/// </summary>
	public bool WriteKeyDefault
	{
		get
		{
			return writeKeyDefault;
		}
		set
		{
			writeKeyDefault = value;
		}
	}
}
}
