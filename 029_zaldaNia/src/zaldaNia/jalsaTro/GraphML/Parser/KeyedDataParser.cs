using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Abstract base class for data parsers that have keys and values.
  /// </summary>
  /// <typeparam name="TKey">The key type. This is usually a class type like <code>INode</code> or <code>IEdge</code>.</typeparam>
  /// <typeparam name="TData">The value type.</typeparam>
  /// <remarks>
  /// <para>
  /// The method <see cref="ParseDataCore"/> needs to be overridden by subclasses in order to do the actual parsing,
  /// and <see cref="SetValue"/> stores the parsed value for the key.
  /// </para>
  /// <para>
  /// A default value declared in a key definition is read by <see cref="InitializeFromKeyDefinition"/>
  /// and applied to the current element by <see cref="ApplyDefault"/>.
  /// </para>
  /// </remarks>
  public abstract class KeyedDataParser<TKey, TData> : IElementHandler
  {
    /// <summary>
    /// Is initialized in the <see cref="InitializeFromKeyDefinition"/>-method.
    /// </summary>
    private TData defaultValue;
    /// <summary>
    /// Set only when a default was parsed or assigned; ApplyDefault does nothing while this is
    /// false.
    /// </summary>
    private bool defaultExists;

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanBeNull]
    protected abstract TData ParseDataCore([NotNull] IParseContext context, [NotNull] XObject node);

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    protected abstract void SetValue([NotNull] IParseContext context, TKey key, TData data);

    /// <summary>
    /// Uses ProcessingPrecedence.Default when no precedence is given.
    /// </summary>
    protected KeyedDataParser() : this(ProcessingPrecedence.Default)
    {
    }

    protected KeyedDataParser(ProcessingPrecedence precedence)
    {
      this.precedence = precedence;
    }

    private bool parseDefaultValue = true;

    /// <summary>
    /// Returns whether or not this default value will be parsed.
    /// </summary>
    public bool ParseDefaultValue
    {
      get { return parseDefaultValue; }
      set { parseDefaultValue = value; }
    }

    /// <summary>
    /// When <see cref="ApplyDefault"/> is called and <see cref="DefaultExists"/> is <c>true</c>, this value will be set for the current data element.
    /// </summary>
    /// <returns>The default value.</returns>
    public TData DefaultValue
    {
      get { return defaultValue; }
      set { defaultValue = value; }
    }

    /// <summary>
    /// Returns whether or not the default value exists.
    /// If <c>true</c>, <see cref="ApplyDefault"/> will actually apply the the default value using <see cref="DefaultValue"/>, otherwise <see cref="ApplyDefault"/> does nothing.
    /// </summary>
    /// <value>Indicates whether default value exists.</value>
    public bool DefaultExists
    {
      get { return defaultExists; }
      set { defaultExists = value; }
    }

    private ProcessingPrecedence precedence;

    /// <summary>
    /// Returns the precedence of this parser.
    /// </summary>
    public ProcessingPrecedence Precedence
    {
      get { return precedence; }
      set { precedence = value; }
    }

    /// <summary>
    /// Handles elements which can have data elements.
    /// </summary>
    /// <seealso cref="ValidScopes"/>
    /// <remarks>
    /// If the current key scope is valid, the data is parsed from the given node and stored for
    /// <c>context.CurrentObject</c>, or for the default key if the current object is not of the key type.
    /// </remarks>
    public virtual void HandleData([NotNull] IParseContext context, [NotNull]XObject node)
    {
      if (IsValidScope(context))
      {
        TKey key;
        // When the current object is not a TKey, for example while the graph element itself is
        // read, the data is stored under default(TKey).
        if (context.CurrentObject is TKey)
        {
          key = (TKey)context.CurrentObject;
        }
        else
        {
          key = default(TKey);
        }

        // ParseDataCore may return null; that value is still passed to SetValue.
        TData data = ParseDataCore(context, node);
        SetValue(context, key, data);
      }
    }

    private bool IsValidScope(IParseContext context)
    {
      // Reads the field, not the property, so a parser whose ValidScopes was never touched accepts
      // every scope.
      if (validScopes == null)
      {
        return true;
      }
      // A parser whose scopes include Graph accepts data in any scope, including the default list
      // created by the ValidScopes getter.
      if (validScopes.Contains(KeyScope.Graph))
      {
        return true;
      }
      // Only reached when the scope list is set and does not contain Graph, so data is taken only
      // in the listed scopes.
      KeyScope currentScope = context.GetContextValue<KeyScope>(SerializationProperties.CurrentKeyScope);
      return validScopes.Contains(currentScope);
    }

    private ICollection<KeyScope> validScopes;

    /// <summary>
    /// Gets or sets the key scopes in which this parser handles data.
    /// </summary>
    /// <value>The valid scopes.</value>
    [NotNull]
    public ICollection<KeyScope> ValidScopes
    {
      get
      {
        if (validScopes == null)
        {
          // Reading the getter creates the default list { Graph }, which still accepts every
          // scope, because Graph short-circuits IsValidScope.
          validScopes = new List<KeyScope> { KeyScope.Graph };
        }
        return validScopes;
      }
      set
      {
        if (value != null)
        {
          validScopes = value;
        }
        else
        {
          // A null scope list is refused.
          throw new ArgumentNullException();
        }
      }
    }

    /// <summary>
    /// Handles key definitions.
    /// </summary>
    /// <remarks>
    /// If <see cref="ParseDefaultValue"/> is <c>true</c> and the key definition declares a default,
    /// the implementation uses the <see cref="ParseDataCore"/>-Method to initialize <see cref="DefaultValue"/> and sets <see cref="DefaultExists"/> to <c>true</c>. This way, <see cref="ApplyDefault"/> can be called to actually apply the default value.
    /// </remarks>
    public virtual void InitializeFromKeyDefinition([NotNull] IParseContext context, [NotNull] XElement definition)
    {
      if (ParseDefaultValue)
      {
        // A key definition without a default element leaves DefaultValue and DefaultExists
        // untouched, including values set earlier.
        XElement defaultValueElement = KeyDefinitionHelper.FindDefaultElement(definition, context);
        if (defaultValueElement != null)
        {
          // The default is parsed once with the same ParseDataCore as ordinary data, so it is in
          // the same form as ordinary values.
          TData newDefaultValue = ParseDataCore(context, defaultValueElement);
          DefaultValue = newDefaultValue;
          DefaultExists = true;
        }
      }
    }

    /// <summary>
    /// Called for resetting the element to default.
    /// </summary>
    /// <remarks>
    /// If <see cref="DefaultExists"/> is <c>true</c> and the current key scope is valid, the default value as returned by <see cref="DefaultValue"/> is applied
    /// to <c>context.CurrentObject</c>, or to the default key if the current object is not of the key type, using the method <see cref="SetValue"/>.
    /// </remarks>
    public virtual void ApplyDefault([NotNull] IParseContext context)
    {
      if (DefaultExists)
      {
        if (IsValidScope(context))
        {
          TKey key;
          if (context.CurrentObject is TKey)
          {
            key = (TKey)context.CurrentObject;
          }
          else
          {
            key = default(TKey);
          }
          // Hands the same DefaultValue instance to every element; the instance is not copied per
          // key.
          TData data = DefaultValue;
          SetValue(context, key, data);
        }
      }
    }
  }
}
