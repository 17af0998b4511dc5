/*
 * Lets a provider offer a deserializer for a pair of key and value types, given a
 * gicdadkcbdjfqcesnfpibnimjqo argument.
 */
namespace zaldaNia.jalsaTro.GraphML{using System;using System.Collections.Generic;using System.Globalization;using System.IO;using System.Reflection;using System.Text;using System.Windows;using System.Windows.Markup;using System.Xml;using System.Xml.Linq;using zaldaNia.Canvas.Geometry.Structs;using zaldaNia.jalsaTro.GraphML.Parser;using zaldaNia.Support.Annotations;using zaldaNia.Support;
/// <summary>
/// The result is annotated as nullable, so callers must check for null when this provider has
/// nothing for TKey and TValue.
/// </summary>
public interface IDeserializerProvider{[zaldaNia.Support.Annotations.CanBeNull]
IElementDeserializer CreateDeserializer<TKey,TValue>([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.gicdadkcbdjfqcesnfpibnimjqo args);}}
