using System;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Specialized <see cref="KeyedDataParser{TKey,TData}"/> that uses a map to store custom data values for keys.
  /// </summary>
  /// <typeparam name="TKey">The key type.</typeparam>
  /// <typeparam name="TData">The type of custom data this parser parses.</typeparam>
  /// <remarks>
  /// The default implementation puts data into a fresh <see cref="DefaultKeyMap{TKey,TData}"/> instance.
  /// <para>
  /// You may also hook this up to a custom map instance. Unless <see cref="OverrideDefaultValue"/> is <c>true</c>,
  /// <see cref="ApplyDefault"/> does nothing if the current map entry already equals the default value.
  /// </para>
  /// </remarks>
  public abstract class MappedDataParser<TKey, TData> : KeyedDataParser<TKey, TData>
  {
    /// <summary>
    /// Every parser starts with its own empty map; replacing it through Mapper drops the values
    /// stored so far.
    /// </summary>
    private IRemovableMap<TKey, TData> mapper = new DefaultKeyMap<TKey, TData>();
    private bool overrideDefaultValue;

    protected MappedDataParser()
    {
    }

    protected MappedDataParser(ProcessingPrecedence precedence) : base(precedence)
    {
    }

    /// <summary>
    /// The map that acts as container in which this parser stores its values.
    /// </summary>
    /// <value>The map to use. The value must not be <code>null</code>.</value>
    [NotNull]
    public IRemovableMap<TKey, TData> Mapper
    {
      get { return mapper; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        mapper = value;
      }
    }

    /// <summary>
    /// This property defines whether default values are applied regardless of the current map entry.
    /// </summary>
    public bool OverrideDefaultValue
    {
      get { return overrideDefaultValue; }
      set { overrideDefaultValue = value; }
    }

    /// <summary>
    /// Sets the given data as value for the given key.
    /// </summary>
    /// <param name="context">The parse context.</param>
    /// <param name="key">The key.</param>
    /// <param name="data">The data.</param>
    protected override void SetValue(IParseContext context, TKey key, TData data)
    {
      // Writing to an existing key replaces its value, so a later data element overwrites an
      // earlier default or value.
      mapper[key] = data;
    }

    /// <summary>
    /// This implementation does nothing if <see cref="OverrideDefaultValue"/> is <c>false</c> and the current map entry already equals the default value.
    /// </summary>
    public override void ApplyDefault(IParseContext context)
    {
      // With OverrideDefaultValue set, the default is always written again through the base class,
      // even when the entry already matches it.
      if (!OverrideDefaultValue)
      {
        if (DefaultExists)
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
          // the entry already holds the default value:
          if (Equals(mapper[key], DefaultValue))
          {
            // Skips the write when the entry already equals the default, for example when a map
            // returns the default value for keys it does not hold.
            return;
          }
        }
      }

      base.ApplyDefault(context);
    }
  }
}
