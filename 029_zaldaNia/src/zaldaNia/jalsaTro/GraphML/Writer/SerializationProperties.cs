/*
 * Declares the PropertyKey constants and version values shared by the GraphML writing and parsing
 * code. Each key pairs a name with a value type and a default; two PropertyKey instances with the
 * same name and value type compare equal and hash alike. Keys built without a default carry
 * default(T), such as false for bool, 0 for int and decimal, and null for string, object, delegate
 * and dictionary values.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Support;
using zaldaNia.jalsaTro.GraphML.Xaml;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  public static class SerializationProperties
  {
    /// <summary>
    /// The 1.1 namespace below is this one with a /1.1 segment appended.
    /// </summary>
    internal const string FoldingNamespace = "http://schemas.example/xml/common/2.0/folding";
    internal const string FoldingNamespaceV11 = "http://schemas.example/xml/common/2.0/folding/1.1";

    public static readonly PropertyKey<bool> DisableUserTags = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.DisableUserTags", false);
    /// <summary>
    /// Its name differs from that of DisableUserTags only in the case of one letter; names are
    /// compared with case-sensitive string equality, so the two are separate keys.
    /// </summary>
    public static readonly PropertyKey<bool> DisableStripeUserTags = new PropertyKey<bool>("zaldania.jalsaTro.GraphML.Writer.SerializationProperties.DisableUserTags", false);
    public static readonly PropertyKey<bool> WriteGraphSettings = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteGraphSettings", false);
    public static readonly PropertyKey<bool> DisableGraphSettings = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.DisableGraphSettings", false);
    /// <summary>
    /// Defaults to true, as do CacheExternalReferences, WritePortStyleDefault, WriteStripeDefaults
    /// and RewriteRelativeResourceUris; most boolean keys here default to false.
    /// </summary>
    internal static readonly PropertyKey<bool> WriteSharedReferences = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteSharedReferences", true);
    public static readonly PropertyKey<bool> CacheExternalReferences = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.CacheExternalReferences", true);
    internal static readonly PropertyKey<GraphMLSharingMode> SharedCurrentObject = new PropertyKey<GraphMLSharingMode>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.SharedCurrentObject");
    /// <summary>
    /// With no explicit default, this key's default is a KeyValuePair whose key and value are both
    /// null.
    /// </summary>
    internal static readonly PropertyKey<KeyValuePair<object, object>> WrappedObject = new PropertyKey<KeyValuePair<object, object>>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WrappedObject");
    internal static readonly PropertyKey<object> CurrentSerializedItem = new PropertyKey<object>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.CurrentSerializedItem");
    public static readonly PropertyKey<KeyScope> CurrentKeyScope = new PropertyKey<KeyScope>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.CurrentKeyScope");
    public static readonly PropertyKey<IEdge> RepresentedEdge = new PropertyKey<IEdge>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.RepresentedEdge");
    public static readonly PropertyKey<bool> ForceEnclosingTag = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.ForceEnclosingTag");
    /// <summary>
    /// Defaults to 0, which matches neither FoldingVersionOne nor FoldingVersionOnePointOne below.
    /// </summary>
    public static readonly PropertyKey<decimal> FoldingVersion = new PropertyKey<decimal>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.FoldingVersion");
    /// <summary>
    /// Decimal values of the same type as the FoldingVersion value; 1.1m is exact in decimal, where
    /// a double cannot hold 1.1 exactly.
    /// </summary>
    internal static readonly decimal FoldingVersionOne = 1m;
    internal static readonly decimal FoldingVersionOnePointOne = 1.1m;
    public static readonly PropertyKey<bool> WriteNodeStyleDefault = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteNodeStyleDefault", false);
    public static readonly PropertyKey<bool> WriteEdgeStyleDefault = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteEdgeStyleDefault", false);
    public static readonly PropertyKey<bool> WritePortStyleDefault = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WritePortStyleDefault", true);
    public static readonly PropertyKey<bool> WriteStripeDefaults = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteStripeDefaults", true);
    /// <summary>
    /// Holds a Predicate over ILabel; its default is null since none is passed.
    /// </summary>
    public static readonly PropertyKey<Predicate<ILabel>> WriteLabelSizePredicate = new PropertyKey<Predicate<ILabel>>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteLabelSizePredicate");
    /// <summary>
    /// The name leaves out the Writer and SerializationProperties segments most keys here carry;
    /// equality goes by this exact name.
    /// </summary>
    public static readonly PropertyKey<string> BaseUri = new PropertyKey<string>("zaldaNia.jalsaTro.GraphML.BaseUri");
    public static readonly PropertyKey<bool> RewriteRelativeResourceUris = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.RewriteRelativeResourceUris", true);
    /// <summary>
    /// Its name is the bare word FoldingManager, without a dotted namespace-style prefix.
    /// </summary>
    internal static readonly PropertyKey<FoldingManager> FoldingManagerKey = new PropertyKey<FoldingManager>("FoldingManager");
    /// <summary>
    /// Named under Parser rather than Writer; Directedness here names both this field and its value
    /// type.
    /// </summary>
    internal static readonly PropertyKey<Directedness> Directedness = new PropertyKey<Directedness>("zaldaNia.jalsaTro.GraphML.Parser.Directedness");
    public static readonly PropertyKey<bool> IgnoreXamlDeserializationErrors = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Xaml.XamlDeserializer.IgnoreXamlDeserializationErrors");
    internal static readonly PropertyKey<int> Pass = new PropertyKey<int>("zaldaNia.jalsaTro.GraphML.Writer.Pass");
    internal static readonly PropertyKey<object> WritingReference = new PropertyKey<object>("zaldaNia.jalsaTro.GraphML.Writer.WritingReference");
    internal static readonly PropertyKey<string> HeaderComment = new PropertyKey<string>("zaldaNia.jalsaTro.GraphML.Writer.HeaderComment");
    /// <summary>
    /// ToplevelNamespaces and SchemaLocations both hold string-to-string dictionaries and default
    /// to null.
    /// </summary>
    internal static readonly PropertyKey<IDictionary<string, string>> ToplevelNamespaces = new PropertyKey<IDictionary<string, string>>("zaldaNia.jalsaTro.GraphML.Writer.ToplevelNamespaces");
    internal static readonly PropertyKey<IDictionary<string, string>> SchemaLocations = new PropertyKey<IDictionary<string, string>>("zaldaNia.jalsaTro.GraphML.Writer.SchemaLocations");
    /// <summary>
    /// Built without a default, so its default is false.
    /// </summary>
    internal static readonly PropertyKey<bool> WriteSchemaLocations = new PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.WriteSchemaLocations");
    internal static readonly PropertyKey<string> GraphId = new PropertyKey<string>("zaldaNia.jalsaTro.GraphML.Parser.GraphId");
  }
}
