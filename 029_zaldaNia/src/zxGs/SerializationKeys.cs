using System;
using System.Collections.Generic;
using System.Linq;
namespace zxGs{
 using zaldaNia.Graph;

 /// <summary>
 /// Provides keys that represent serialization specific properties.
 /// </summary>
 public static class SerializationKeys{
  /// <summary>
  /// Specifies 
  /// bit flags for <see cref="GraphItemTypes"/> that control which user tags are 
  /// excluded from serialization.
  /// </summary>
  /// <value>
  /// If the property is not set, then all user tags will be serialized. For example, to
  /// avoid serializing user tags for instances of <see cref="GraphItemTypes.Edge"/>,
  /// the value of this key should be set to <c>GraphItemTypes.Edge</c>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<GraphItemTypes> DisableUserTags = new SerializationKey<GraphItemTypes>
   ("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.DisableUserTags", GraphItemTypes.None);

  /// <summary>
  /// Specifies the bit flags for <see cref="GraphItemTypes"/> that describe
  /// which styles should be excluded from serialization.
  /// </summary>
  /// <value>
  /// If the property is not set, then all styles will be serialized. For example, to
  /// avoid serializing styles for instances of <see cref="GraphItemTypes.Label"/>,
  /// the value of this key should be set to <c>GraphItemTypes.Label</c>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<GraphItemTypes> DisableStyles = new SerializationKey<GraphItemTypes>
   ("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.DisableStyles", GraphItemTypes.None);
  /// <summary>
  /// Specifies the bit flags for <see cref="GraphItemTypes"/> that describe
  /// which graph items should be excluded from serialization.
  /// </summary>
  /// <remarks>
  /// This key can be used to avoid the serialization of non-serializable parts of the
  /// model. In general, removing the capability for serializing important data, e.g., source and
  /// target information for edges, will likely render serialized graphs useless.
  /// </remarks>
  [UsedImplicitly]
  public static readonly SerializationKey<GraphItemTypes> DisableItems = new SerializationKey<GraphItemTypes>
   ("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.DisableItems", GraphItemTypes.None);
  /// <summary>
  /// Specifies the bit flags for <see cref="GraphItemTypes"/> that describe
  /// which geometric attributes should be excluded from serialization.
  /// </summary>
  [UsedImplicitly]
  public static readonly SerializationKey<GraphItemTypes> DisableGeometry = new SerializationKey<GraphItemTypes>
   ("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.DisableGeometry", GraphItemTypes.None);
  /// <summary>
  /// Specifies 
  /// bit flags for <see cref="StripeTypes"/> that control which user tags are 
  /// excluded from serialization.
  /// </summary>
  /// <value>
  /// If the property is not set, then all user tags will be serialized. For example, to
  /// avoid serializing user tags for instances of <see cref="StripeTypes.Row"/>,
  /// the value of this key should be set to <c>StripeTypes.Row</c>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<StripeTypes> DisableStripeUserTags =
    new SerializationKey<StripeTypes>("zaldania.jalsaTro.GraphML.Writer.SerializationProperties.DisableStripeUserTags", StripeTypes.None);
  /// <summary>
  /// Specifies the bit flags for <see cref="StripeTypes"/> that describe
  /// which styles should be excluded from serialization.
  /// </summary>
  /// <value>
  /// If the property is not set, then all styles will be serialized. For example, to
  /// avoid serializing styles for instances of <see cref="StripeTypes.Row"/>,
  /// the value of this key should be set to <c>StripeTypes.Row</c>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<StripeTypes> DisableStripeStyles = new SerializationKey<StripeTypes>
   ("zaldania.jalsaTro.GraphML.Writer.SerializationProperties.DisableStripeStyles", StripeTypes.None);
  /// <summary>
  /// Specifies the bit flags for <see cref="StripeTypes"/> that describe
  /// which labels should be excluded from serialization.
  /// </summary>
  /// <remarks>
  /// This key can be used to avoid the serialization of non-serializable parts of the
  /// model. In general, removing the capability for serializing important data, e.g., labels that are essential
  /// for your application to function will likely render serialized graphs useless.
  /// </remarks>
  [UsedImplicitly]
  public static readonly SerializationKey<StripeTypes> DisableStripeLabels = new SerializationKey<StripeTypes>
    ("zaldania.jalsaTro.GraphML.Writer.SerializationProperties.DisableStripeLabels", StripeTypes.None);
  /// <summary>
  /// Specifies whether stripe defaults should be serialized.
  /// </summary>
  /// <value>
  /// The default value is <see langword="true"/>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> WriteStripeDefaults = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteStripeDefaults", true);
  /// <summary>
  /// Specifies that visual graph settings should not be included in the serialized
  /// output.
  /// </summary>
  /// <value>
  /// If the property is not set, then graph settings will be serialized.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> DisableGraphSettings = new SerializationKey<bool>
   ("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.DisableGraphSettings", false);
  /// <summary>
  /// Specifies whether case sensitivity of property names should be ignored on serialization.
  /// </summary>
  /// <value>
  /// The default value is <see langword="false"/>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> IgnorePropertyCase = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.IgnorePropertyCase", false);
  /// <summary>
  /// Specifies whether output should be formatted in a user-friendly way.
  /// </summary>
  /// <value>
  /// If the property is not set, then the output will contain additional whitespace and
  /// line breaks to make reading it easier for humans.
  /// This increases the file size of the output. If the file size is more important than human readability,
  /// the key should be <c>false</c>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> IndentOutput =
   new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.IndentOutput", true);
  /// <summary>
  /// Specifies the item of interest and the value to associate with that item.
  /// </summary>
  internal static readonly SerializationKey<GraphItemValuePair> WrappedObject = new SerializationKey<GraphItemValuePair>
    ("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WrappedObject", default);
  /// <summary>
  /// Specifies the current object instance that is currently serialized or parsed.
  /// </summary>
  internal static readonly SerializationKey<object> CurrentSerializedItem = new SerializationKey<object>
    ("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.CurrentSerializedItem", null);
  /// <summary>
  /// Specifies the key scope to use.
  /// </summary>
  [UsedImplicitly]
  public static readonly SerializationKey<KeyScope> CurrentKeyScope =
    new SerializationKey<KeyScope>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.CurrentKeyScope", KeyScope.All);
  /// <summary>
  /// Specifies the edge that is represented by the serialized or parsed GraphML element.
  /// </summary>
  [UsedImplicitly]
  public static readonly SerializationKey<IEdge> RepresentedEdge = new SerializationKey<IEdge>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.RepresentedEdge", null);

  /// <summary>
  /// Specifies that elements of subordinate items should also write enclosing tags, no matter if there is content or not.
  /// </summary>
  internal static readonly SerializationKey<bool> ForceEnclosingTag = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.ForceEnclosingTag", false);
  /// <summary>
  /// Specifies whether default node styles should be serialized.
  /// </summary>
  /// <value>
  /// If the property is not set, then default node styles will not be serialized.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> WriteNodeStyleDefault = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteNodeStyleDefault", false);
  /// <summary>
  /// Specifies whether default edge styles should be serialized.
  /// </summary>
  /// <value>
  /// If the property is not set, then default edge styles will not be serialized.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> WriteEdgeStyleDefault = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteEdgeStyleDefault", false);
  /// <summary>
  /// Specifies whether default port styles should be serialized.
  /// </summary>
  /// <value>
  /// If the property is not set, then default port styles will be serialized.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> WritePortStyleDefault = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WritePortStyleDefault", true);
  /// <summary>
  /// Specifies a <see cref="System.Predicate{ILabel}">predicate</see> for the current <see cref="ILabel"/>
  /// being serialized that returns whether the preferred size should be serialized or not.
  /// </summary>
  /// <value>
  /// This property is not set by default.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<Predicate<ILabel>> WriteLabelSizePredicate = new SerializationKey<Predicate<ILabel>>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteLabelSizePredicate", null);

  /// <summary>
  /// Specifies whether the preferred label size should be parsed and assigned to the corresponding element.
  /// </summary>
  /// <value>
  /// If the property is not set, the preferred label size will be parsed and assigned to the corresponding element.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> ParseLabelSize = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.ParseLabelSize", true);
  /// <summary>
  /// Specifies the absolute base URI that should be applied to relative references.
  /// </summary>
  /// <value>
  /// Can be set to a <c>string</c> that denotes an absolute URI, or to <c>null</c>
  /// if all references are expected to be absolute as well.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<string> BaseUri = new SerializationKey<string>("zaldaNia.jalsaTro.GraphML.BaseUri", null);

  /// <summary>
  /// Specifies that relative resource URIs should be serialized as absolute URIs.
  /// </summary>
  /// <value>
  /// The default value is <see langword="true"/>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> RewriteRelativeResourceUris = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.RewriteRelativeResourceUris", true);
  /// <summary>
  /// Specifies that object deserialization should ignore Xaml deserialization errors.
  /// </summary>
  /// <value>
  /// If the property is not set, then Xaml deserialization errors are not ignored.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> IgnoreXamlDeserializationErrors = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Xaml.XamlDeserializer.IgnoreXamlDeserializationErrors", false);
  /// <summary>
  /// Specifies the pass number of the current serialization process.
  /// </summary>
  internal static readonly SerializationKey<int> Pass = new SerializationKey<int>("zaldaNia.jalsaTro.GraphML.Writer.Pass", 0);
  /// <summary>
  /// Specifies the <see cref="String"/> value that should be serialized into the header comment <code>&lt;!-- comment --&gt;</code> section.
  /// </summary>
  /// <value>
  /// The <see cref="String"/> value to be placed into the header comment section.
  /// </value>
  internal static readonly SerializationKey<string> HeaderComment = new SerializationKey<string>("zaldaNia.jalsaTro.GraphML.Writer.HeaderComment", null);
  /// <summary>
  /// Specifies the mapping of prefix to URI
  /// for the top-level namespaces.
  /// </summary>
  internal static readonly SerializationKey<IDictionary<string, string>> ToplevelNamespaces = new SerializationKey<IDictionary<string, string>>("zaldaNia.jalsaTro.GraphML.Writer.ToplevelNamespaces", null);
  /// <summary>
  /// Specifies the mapping of namespace URI to schema location used when writing out the schema locations.
  /// </summary>
  internal static readonly SerializationKey<IDictionary<string, string>> SchemaLocations = new SerializationKey<IDictionary<string, string>>("zaldaNia.jalsaTro.GraphML.Writer.SchemaLocations", null);
  /// <summary>
  /// Internal flag that gates writing the schema locations. It defaults to false, so the mapping
  /// held under SchemaLocations only counts once this key is set to true.
  /// </summary>
  internal static readonly SerializationKey<bool> WriteSchemaLocations = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.WriteSchemaLocations", false);
  /// <summary>
  /// Specifies the id of the graph.
  /// </summary>
  internal static readonly SerializationKey<string> GraphId = new SerializationKey<string>("zaldaNia.jalsaTro.GraphML.Parser.GraphId", null);

  /// <summary>
  /// Specifies that external references should be cached when writing GraphML.
  /// </summary>
  /// <value>
  /// The default value is <see langword="true"/>.
  /// </value>
  [UsedImplicitly]
  public static readonly SerializationKey<bool> CacheExternalReferences = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.CacheExternalReferences", true);
  /// <summary>
  /// Specifies that the XAML serializer should write its value as an explicit element.
  /// </summary>
  internal static readonly SerializationKey<bool> InPrimitivesElementSyntax = new SerializationKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.XamlSerializer.InPrimitivesElementSyntax", false);
  /// <summary>
  /// Specifies the factory for default value serializers.
  /// </summary>
  [UsedImplicitly] internal static readonly SerializationKey<IValueSerializerFactory> DefaultValueSerializerFactory = new SerializationKey<IValueSerializerFactory>("zaldaNia.jalsaTro.GraphML.DefaultValueSerializerFactory", null);

  /// <summary>
  /// Pairs a graph item with the value to be associated with it, and is carried under the
  /// WrappedObject key. It is a struct, so the default given for that key is a pair whose Item and
  /// Value are both null. Readers of WrappedObject must therefore expect null members whenever the
  /// key was never set, and should not treat a null Item as an error.
  /// </summary>
  internal struct GraphItemValuePair{
   /// <summary>
   /// Both fields are readonly and are set only by the constructor, so a pair cannot be changed
   /// after it is created. Copying the struct copies only the two references. The item and value
   /// objects they point to are shared with the copy, not cloned.
   /// </summary>
   private readonly object item;
   private readonly object value;

   /// <summary>
   /// Returns the item exactly as it was passed to the constructor. The type is object, so callers
   /// must cast it to the graph item type they expect. The cast fails at run time if a different
   /// kind of object was wrapped.
   /// </summary>
   internal object Item{
    get { return item; }
   }

   /// <summary>
   /// Returns the associated value unchanged. It may be null, either because null was passed in or
   /// because the pair is the default value of the struct.
   /// </summary>
   internal object Value{
    get { return value; }
   }

   /// <summary>
   /// Neither argument is checked, so null is accepted for both. The same object may also be passed
   /// as item and value, and nothing here prevents it.
   /// </summary>
   public GraphItemValuePair(object item, object value){
    this.item = item;
    this.value = value;
   }
  }
 }
}
