/*
 * Describes how one GraphML key definition is written: a precedence, attribute sets for the key
 * definition and its data tags, a check on whether to write it, and separate header and content
 * steps.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer{using System;using System.Collections.Generic;using System.Globalization;using System.IO;using System.Reflection;using System.Windows;using System.Windows.Markup;using zaldaNia.Canvas.Geometry.Structs;using zaldaNia.jalsaTro.GraphML.Parser;using zaldaNia.Canvas.Model;using System.ComponentModel;using zaldaNia.Support.Annotations;public interface IKeyDefinitionWriter{WritePrecedence Precedence{get;}
[NotNull]
System.Collections.Generic.IEnumerable<eaamhdhtsiirsbafnkg> KeyDefinitionAttributes{get;}
/// <summary>
/// Both attribute sets are annotated as non-null, so an implementation with nothing to add returns
/// an empty sequence.
/// </summary>
[NotNull]
System.Collections.Generic.IEnumerable<eaamhdhtsiirsbafnkg> DataTagAttributes{get;}bool ShouldWriteKeyDefinition([NotNull]IWriteContext ctx);void WriteKeyDefinitionHeader([NotNull]IWriteContext ctx);
 void WriteKeyDefinitionContent([NotNull]IWriteContext ctx);}}
