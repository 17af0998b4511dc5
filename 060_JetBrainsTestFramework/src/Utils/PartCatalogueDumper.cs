/*
 * Writes an indented, ordered text dump of a parts catalogue: first every assembly, then every
 * part type, each sorted ordinally by name and followed by a blank line. Dump is the public entry;
 * the per-item dump methods nest attributes, members and base types under their owner by opening
 * indentation scopes on one shared IndentedTextWriter. Attributes, members and attribute
 * properties are printed in the order given by the comparer methods rather than the order the
 * catalogue returns them. Property values are rendered by GetValueString with a type tag and
 * invariant-culture formatting.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Linq;
using System.IO;
using JetBrains.Application.Parts;
using JetBrains.Util;
using JetBrains.Util.Collections;

namespace JetBrains.TestFramework.Utils
{
    public class PartCatalogueDumper
    {
        /// <summary>
        /// Shared by every dump method; each nesting level is opened with Indent() inside a using
        /// block, so the indentation ends when the block is disposed.
        /// </summary>
        private readonly IndentedTextWriter myWriter;

        public PartCatalogueDumper(TextWriter writer)
        {
            // Each indentation level adds two spaces.
            myWriter = new IndentedTextWriter(writer, "  ");
        }

        private void DumpAttributes(IEnumerable<PartCatalogueAttribute> partCatalogueAttributes)
        {
            // The sequence is materialized once so it can be counted and then sorted; an empty one
            // prints nothing, not even the header.
            var items = partCatalogueAttributes.ToList();
            if (items.Count == 0) return;

            myWriter.WriteLine("Attributes:");
            using (myWriter.Indent())
            {
                foreach (var attributes in items.OrderBy(x => x, Comparer.Create<PartCatalogueAttribute>(AttributeComparer)))
                    DumpAttribute(attributes);
            }
        }

        private void DumpMembers(IEnumerable<PartCatalogueTypeMember> catalogueTypeMembers)
        {
            var items = catalogueTypeMembers.ToList();
            if (items.Count == 0) return;

            myWriter.WriteLine("Members:");
            using (myWriter.Indent())
            {
                foreach (var member in items.OrderBy(x => x, Comparer.Create<PartCatalogueTypeMember>(MemberComparer)))
                    DumpMember(member);
            }
        }

        /// <summary>
        /// Orders by attribute type full name, then by property count, then pairwise over both
        /// property lists after each is sorted with PropertyComparer. Two attributes of the same
        /// type whose properties come back in different orders therefore compare equal. For
        /// example, type A with one property sorts before type A with two.
        /// </summary>
        private int AttributeComparer(PartCatalogueAttribute x, PartCatalogueAttribute y)
        {
            var result = string.CompareOrdinal(x.Type.FullName, y.Type.FullName);
            if (result != 0) return result;
            
            var xps = x.GetProperties().OrderBy(b => b, Comparer.Create<PartCatalogueAttributeProperty>(PropertyComparer)).ToList();
            var yps = y.GetProperties().OrderBy(b => b, Comparer.Create<PartCatalogueAttributeProperty>(PropertyComparer)).ToList();
            result = xps.Count.CompareTo(yps.Count);
            if (result != 0) return result;
            
            for (var i = 0; i < xps.Count; ++i)
            {
                result = PropertyComparer(xps[i], yps[i]);
                if (result != 0) return result;
            }
            return 0;
        }
        
        /// <summary>
        /// Orders by member name, then parameter count, then each parameter's assembly-qualified
        /// name in declared order, then value type. For example, overload Foo(int) sorts before
        /// Foo(int, int).
        /// </summary>
        private int MemberComparer(PartCatalogueTypeMember x, PartCatalogueTypeMember y)
        {
            var result = string.CompareOrdinal(x.Name, y.Name);
            if (result != 0) return result;
            
            var xps = x.ParameterTypes;
            var yps = y.ParameterTypes;
            result = xps.Count.CompareTo(yps.Count);
            if (result != 0) return result;
            
            for (var i = 0; i < xps.Count; ++i)
            {
                result = string.Compare(xps[i].AssemblyQualifiedName, yps[i].AssemblyQualifiedName,
                    StringComparison.Ordinal);
                if (result != 0) return result;
            }

            result = string.Compare(x.ValueType.AssemblyQualifiedName, y.ValueType.AssemblyQualifiedName,
                StringComparison.Ordinal);
            if (result != 0) return result;

            return 0;
        }

        /// <summary>
        /// Produces the printed form of a property value. An enum is converted to its underlying
        /// integer and rendered again, so an Int32-based enum value 2 prints as "Int32:2". Other
        /// values fall through to TypeCode plus invariant text, so the double 1.5 prints as
        /// "Double:1.5".
        /// </summary>
        private string GetValueString(object value)
        {
            if (value == null) return "(null)";

            var type = value.GetType();
            if (type.IsEnum) return GetValueString(((IConvertible) value).ToType(Enum.GetUnderlyingType(type), null));
            if (type.IsArray) throw new NotImplementedException();

            var text = value as string;
            if (text != null) return text;

            if (value is char) return "Char:" + value;
            if (value is bool) return "Bool:" + value;

            var catalogueType = value as PartCatalogueType;
            if (catalogueType != null) return "typeof(" + catalogueType.AssemblyQualifiedName + ")";
            
            var typeCode = Type.GetTypeCode(type);
            return string.Format("{0}:{1}", typeCode,
                ((IFormattable) value).ToString(null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Prints "Name : ValueType", then always prints the Parameters header, even with no
        /// parameters. Parameters keep their declared order, and member attributes are nested under
        /// the member.
        /// </summary>
        private void DumpMember(PartCatalogueTypeMember member)
        {
            myWriter.WriteLine("{0} : {1}", member.Name, member.ValueType.AssemblyQualifiedName);
            
            using (myWriter.Indent())
            {
                myWriter.WriteLine("Parameters:");
                foreach (var partCatalogue in member.ParameterTypes)
                    myWriter.WriteLine("{0}", partCatalogue.AssemblyQualifiedName);
                
                DumpAttributes(member.GetAttributes());
            }
        }

        private void DumpAttribute(PartCatalogueAttribute attribute)
        {
            myWriter.WriteLine(attribute.Type.AssemblyQualifiedName);
            
            using (myWriter.Indent())
            {
                var propertyInfos = attribute.GetProperties();
                foreach (var val in propertyInfos.OrderBy(b => b, Comparer.Create<PartCatalogueAttributeProperty>(PropertyComparer)))
                {
                    myWriter.WriteLine("{0} = {1}", val.Name.Decapitalize(), GetValueString(val.Value));
                }
            }
        }
        
        /// <summary>
        /// Orders by property name, then by value: null values sort after non-null ones, then by
        /// the value's runtime type full name, then ordinally by ToString text.
        /// </summary>
        private int PropertyComparer(PartCatalogueAttributeProperty x, PartCatalogueAttributeProperty y)
        {
            var result = string.CompareOrdinal(x.Name, y.Name);
            if (result != 0) return result;
            // With x null, a non-null y gives 1, so x sorts later; two nulls are equal.
            if (x.Value == null) return y.Value != null ? 1 : 0;
            if (y.Value == null) return x.Value != null ? -1 : 0;
            
            result = string.CompareOrdinal(x.Value.GetType().FullName, y.Value.GetType().FullName);
            if (result != 0) return result;

            result = string.CompareOrdinal(x.Value.ToString(), y.Value.ToString());
            return result;
        }
        
        /// <summary>
        /// Prints the assembly full name, then the location's Name when a location exists, then the
        /// assembly attributes, all nested under the name.
        /// </summary>
        private void DumpAssembly(PartCatalogueAssembly assembly)
        {
            myWriter.WriteLine(assembly.AssemblyName.FullName);
            
            using (myWriter.Indent())
            {
                var location = assembly.Location;
                if (location != null) myWriter.WriteLine("at {0}", location.Name);
                
                DumpAttributes(assembly.GetAttributes());
            }
        }

        private void DumpType(PartCatalogueType type)
        {
            myWriter.WriteLine(type.AssemblyQualifiedName);
            
            using (myWriter.Indent())
            {
                // Base types are sorted ordinally by assembly-qualified name, and the BaseTypes
                // header is skipped when there are none.
                var baseTypes = type.BaseTypes.ToList();
                if (baseTypes.Any())
                {
                    myWriter.WriteLine("BaseTypes:");
                    using (myWriter.Indent())
                    {
                        foreach (var baseType in baseTypes.OrderBy(x => x.AssemblyQualifiedName,
                            StringComparer.Ordinal))
                            myWriter.WriteLine(baseType.AssemblyQualifiedName);
                    }
                }

                DumpAttributes(type.GetAttributes());
                DumpMembers(type.GetMembers());
            }
        }

        /// <summary>
        /// Assemblies are written before part types, and a blank line follows each entry to
        /// separate blocks.
        /// </summary>
        public void Dump(IPartsCatalogue partsCatalogue)
        {
            foreach (var assembly in partsCatalogue.GetAssemblies().OrderBy(x => x.AssemblyName.FullName,
                StringComparer.Ordinal))
            {
                DumpAssembly(assembly);
                myWriter.WriteLine();
            }

            foreach (var type in partsCatalogue.GetParts().OrderBy(x => x.AssemblyQualifiedName, StringComparer.Ordinal))
            {
                DumpType(type);
                myWriter.WriteLine();
            }
        }
    }
}
