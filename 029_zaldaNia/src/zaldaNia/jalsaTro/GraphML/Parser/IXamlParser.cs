/*
 * Defines the order in which element deserializers run relative to their owner and children, the
 * creation property keys, and the contracts for parsing an element or turning a node into an
 * object.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser{using System;using System.Collections.Generic;using System.Collections.ObjectModel;using System.Globalization;using System.Reflection;using System.Text;using System.Windows;using zaldaNia.jalsaTro.UI.Model;using zaldaNia.Support.Annotations;using zaldaNia.Canvas.Model;using zaldaNia.Support;using System.Xml.Linq;using System.Xml;
 /// <summary>
 /// First and Last sit at the Int32 limits, so no other value can sort before or after them, and
 /// the named steps in between are spaced ten apart.
 /// </summary>
 public enum ParsePrecedence{First=System.Int32.MinValue,BeforeOwner=-20,BeforeChildren=-10,Default=0,AfterChildren=10,AfterOwner=20,Last=System.Int32.MaxValue}
/// <summary>
/// Every key value carries the prefix "CreationPropertyKeys.", which differs from this class's
/// name.
/// </summary>
public static class CreationKeys{public const string IsGroupNode="CreationPropertyKeys.IsGroupNode";
 public const string Labels="CreationPropertyKeys.Labels";public const string Layout="CreationPropertyKeys.Layout";public const string Style="CreationPropertyKeys.Style";public const string Tag="CreationPropertyKeys.Tag";public const string Bends="CreationPropertyKeys.Bends";public const string PortLocationModelParameter="CreationPropertyKeys.PortLocationModelParameter";}public interface IElementDeserializer{ParsePrecedence Precedence{get;}void ParseElement(IParseContext context,System.Xml.Linq.XObject node);void ApplyDefault(IParseContext context);}
 public interface IObjectDeserializer{
object Deserialize(IParseContext context,XObject node);}}
