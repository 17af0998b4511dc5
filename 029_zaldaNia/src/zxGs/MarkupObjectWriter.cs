/*
 * Writes an arbitrary object as a markup element. WriteObject brackets the content between the
 * writer's N0y3 and Y0ye calls: a TypeArguments attribute for generic types, then the object's
 * members, then collection items. Members are filtered (ShouldSerialize methods, local
 * dependency-property values, defaults, visibility) and split into attribute-capable and element
 * members. All attributes, plus a Freeze option for frozen Freezables, are written before any
 * property element. Each member gets a child context carrying its value and sharing policy. Values
 * that cannot be written as text go through r3Dk, and collections are written entry by entry, with
 * a separate path for generic dictionaries.
 */
namespace zxGs
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using System.Windows.Markup;

    public sealed class MarkupObjectWriter
    { 
        /// <summary>
        /// Shared singleton; the private constructor prevents other instances.
        /// </summary>
        [Fxfb]
        public static readonly MarkupObjectWriter Instance = new MarkupObjectWriter();
        
        MarkupObjectWriter() { }

        public void WriteObject([Fxfb] exai context, [Fxfb] object subject)
        {
            Xxa2 writer = context.o0Lm;
            System.Xml.Linq.XName name = GetElementName(context, subject);
            string namespaceName = name.NamespaceName;
            string prefix = null;
            // A prefix is looked up only when the element name has a namespace. Otherwise null is
            // passed on.
            if (namespaceName != null)
            {
                prefix = GetPrefix(context, namespaceName);
            }
            writer.N0y3(prefix, name.LocalName, namespaceName);
            WriteTypeArguments(context, subject.GetType());
            WriteMembers(context, subject, name);
            writer.Y0ye();
        }
        
        internal static void WriteTypeArguments([Fxfb] exai context, [Fxfb] Type type)
        {
            Type[] typeArguments = type.GetGenericArguments();
            if (typeArguments.Length != 0)
            {
                // Generic arguments become one comma-separated attribute in the common markup
                // namespace; non-generic types get no attribute.
                K3zz.vVWP(context.o0Lm, new G3na(System.Xml.Linq.XName.Get("TypeArguments", "http://www.zaldania.com/xml/jalsatro-common/markup/3.0"), GetTypeArgumentList(context, typeArguments)));
            }
        }
        
        static string GetTypeArgumentList([Fxfb] exai context, [Fxfb] Type[] typeArguments)
        {
            StringBuilder builder = new StringBuilder(64);
            for (int index = 0; index < typeArguments.Length; index++)
            {
                // Each argument is turned into a name by TxfM.KxfB with the current context. For
                // two arguments A and B the result is "A,B", with no trailing comma.
                string typeName = TxfM.KxfB(typeArguments[index], context);
                builder.Append(typeName);
                if (index < typeArguments.Length - 1)
                {
                    builder.Append(',');
                }
            }
            return builder.ToString();
        }
        
        void WriteMembers([Fxfb] exai context, [Fxfb] object subject, System.Xml.Linq.XName name)
        {
            // Attributes have to be emitted before child elements in XML, so members are
            // partitioned first and written in two passes.
            List<MemberValue> attributeMembers = new List<MemberValue>();
            List<MemberValue> elementMembers = new List<MemberValue>();
            
            foreach (MemberValue member in GetSerializableMembers(context, subject))
            {
                if (CanWriteAsAttribute(CreateMemberContext(context, member.Member, subject, member.Value), member.Member, subject, member.Value))
                {
                    attributeMembers.Add(member);
                }
                else
                {
                    elementMembers.Add(member);
                }
            }
            
            Xxa2 writer = context.o0Lm;
            foreach (MemberValue member in attributeMembers)
            {
                WriteAttribute(CreateMemberContext(context, member.Member, subject, member.Value), member.Member, subject, member.Value);
            }
            
            // The Freeze option attribute goes after the member attributes but before any property
            // element, because it is still an attribute of the open element.
            Freezable freezable = subject as Freezable;
            if (freezable != null && freezable.IsFrozen)
            {
                string prefix = writer.Q0yb.t0Lh("http://schemas.microsoft.com/winfx/2006/xaml/presentation/options");
                writer.K0yV(prefix, "Freeze", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options", "true");
            }
            
            foreach (MemberValue member in elementMembers)
            {
                WritePropertyElement(CreateMemberContext(context, member.Member, subject, member.Value), member.Member, name, subject, member.Value);
            }
            
            fVP9 descriptorProvider = PxaH.ixa1<fVP9>(context);
            // Items are written only when the type counts as a collection to Property.Vx8X and its
            // descriptor's a() is null.
            if (zaldaNia.GraphML.Property.Vx8X(subject.GetType()) && descriptorProvider.sVPQ(subject.GetType()).a() == null)
            {
                WriteItems(context, subject);
            }
        }
        
        [Fxfb]
        static exai CreateMemberContext([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, object owner, object value)
        {
            // A property without a GraphML attribute falls back to the Auto sharing policy.
            zaldaNia.GraphML.GraphMLSharingPolicy sharingPolicy = GetSharingPolicy(property.Oxax);
            M3ui memberContext = new M3ui(context);
            // The child context inherits from the parent and overrides only the sharing-policy and
            // current-value entries.
            memberContext.v0iU(kVPS.VVPj, sharingPolicy);
            memberContext.v0iU(kxfZ.hxfU, value);
            return memberContext;
        }
        
        void WriteItems([Fxfb] exai context, [Fxfb] object collection)
        {
            M3ui itemContext = new M3ui(context);
            // Marks everything written below as a collection item. LeaveItemsContext clears this
            // flag again for nested property values.
            itemContext.v0iU(kxfZ.bxfi, true);
            
            // The generic IDictionary<,> check comes first, so a type implementing both interfaces
            // has its entries written with their typed key and value types.
            Type dictionaryType = ogON.AgOA(collection.GetType(), typeof(IDictionary<,>));
            if (dictionaryType != null)
            {
                new GenericDictionaryWriter(collection, itemContext).fV6x(dictionaryType.GetGenericArguments()[0], dictionaryType.GetGenericArguments()[1], this);
                return;
            }
            IDictionary dictionary = collection as IDictionary;
            if (dictionary != null)
            {
                IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object key = enumerator.Key;
                    object value = enumerator.Value;
                    // The current-value entry is updated for each item before writing it, so the
                    // shared item context always describes the entry being written.
                    itemContext.v0iU(kxfZ.hxfU, value);
                    // A non-generic dictionary has no static types, so both key and value are
                    // recorded as object.
                    r3Dk.R3DA(itemContext, new ReferenceEntryData(key, typeof(object), value, typeof(object)));
                }
                return;
            }
            // Plain collections write each element directly, without key wrapping.
            foreach (object item in (IEnumerable)collection)
            {
                r3Dk.R3DA(itemContext, item);
            }
        }
        
        [CanBeNull]
        static System.Xml.Linq.XName GetElementName([Fxfb] exai context, [Fxfb] object subject)
        {
            // Delegates to the AxaI service obtained from the context; the caller handles a name
            // without a namespace.
            return PxaH.ixa1<AxaI>(context).GetName(context, subject.GetType());
        }
        
        internal static string GetPrefix([Fxfb] exai context, [Fxfb] string namespaceName)
        {
            return PxaH.ixa1<Nxa6>(context).t0Lh(namespaceName);
        }
        
        [Fxfb]
        static IList<MemberValue> GetSerializableMembers([Fxfb] exai context, [Fxfb] object subject)
        {
            Type type = subject.GetType();
            List<MemberValue> members = new List<MemberValue>();
            // Candidate properties come from the fVP9 descriptor service. Each then passes several
            // filters in order before its value is read.
            using (IEnumerator<zaldaNia.GraphML.Property> enumerator = PxaH.ixa1<fVP9>(context).tVPC(subject).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    zaldaNia.GraphML.Property property = enumerator.Current;
                    string propertyName = property.Lxae.Name;
                    // Follows the ShouldSerializeX convention: for a property "Width" it looks for
                    // a public parameterless instance method ShouldSerializeWidth returning bool.
                    MethodInfo shouldSerializeMethod = type.GetMethod("ShouldSerialize" + propertyName, Type.EmptyTypes);
                    if (shouldSerializeMethod != null && !shouldSerializeMethod.IsStatic && shouldSerializeMethod.ReturnType == typeof(bool))
                    {
                        try
                        {
                            // A false result, or any exception from the method, drops the member
                            // instead of aborting the whole write.
                            if (!(bool)shouldSerializeMethod.Invoke(subject, new object[0])) continue;
                        }
                        catch
                        {
                            continue;
                        }
                    }
                    
                    DependencyObject dependencyObject = subject as DependencyObject;
                    if (dependencyObject != null)
                    {
                        // For a DependencyObject, a matching static "WidthProperty" field
                        // identifies the dependency property. Members with no locally set value
                        // are then skipped, so inherited or styled values are not written.
                        FieldInfo field = type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                        if (field != null && field.FieldType == typeof(DependencyProperty))
                        {
                            DependencyProperty dependencyProperty = field.GetValue(null) as DependencyProperty;
                            if (dependencyProperty != null && dependencyObject.ReadLocalValue(dependencyProperty) == DependencyProperty.UnsetValue) continue;
                        }
                    }
                    
                    if (property.zxaa()) continue;
                    // The value is read once here and carried in MemberValue, so later filtering
                    // and writing see the same value.
                    object value = property.ax8A(subject);
                    if (ShouldWriteMember(context, property, subject, value))
                    {
                        members.Add(new MemberValue(property, value));
                    }
                }
            }
            return members;
        }

        static bool IsDefaultValue([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, object owner, object value)
        {
            // Only properties that declare a default (txaK) can be skipped. object.Equals treats
            // two nulls as equal, so a null default matches a null value.
            return property.txaK() && object.Equals(property.FxaG, value);
        }
        
        static bool ShouldWriteMember([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, object owner, object value)
        {
            // The checks run in this order: Wx8D, then Hidden visibility, then default value, then
            // content collections, and finally wx8s decides.
            if (!property.Wx8D())
            {
                return false;
            }
            if (property.wx8Y() == DesignerSerializationVisibility.Hidden)
            {
                return false;
            }
            if (IsDefaultValue(context, property, owner, value))
            {
                return false;
            }
            if (IsCollectionProperty(context, property) && property.wx8Y() == DesignerSerializationVisibility.Content)
            {
                // A content collection is written only if it yields at least one item, so empty
                // collections produce no element.
                return HasItems(value as IEnumerable);
            }
            return property.wx8s();
        }

        static bool HasItems(IEnumerable items)
        {
            if (items == null)
            {
                return false;
            }
            // Only the first MoveNext is needed, so large or lazy sequences are not enumerated in
            // full.
            return items.GetEnumerator().MoveNext();
        }

        static bool IsCollectionProperty([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property)
        {
            return zaldaNia.GraphML.Property.Vx8X(property.Type);
        }
        
        void WritePropertyElement([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, System.Xml.Linq.XName ownerName, object owner, object value)
        {
            // The value is written in a context with the item flag cleared, while the enclosing
            // tag is decided against the original context.
            exai valueContext = LeaveItemsContext(context);
            bool writeEnclosingTag = WritesEnclosingTag(context, property);
            Xxa2 writer = context.o0Lm;
            if (writeEnclosingTag)
            {
                zaldaNia.GraphML.GraphMLAttribute attribute = property.Oxax;
                string namespaceName = attribute == null ? null : attribute.XmlNamespace;
                if (string.IsNullOrEmpty(namespaceName))
                {
                    // Without an explicit XmlNamespace, the property element uses the owner
                    // element's namespace. For owner "Button" and property "Content", the element
                    // is named "Button.Content".
                    namespaceName = ownerName.NamespaceName;
                }
                writer.N0y3(ownerName.LocalName + "." + property.Name, namespaceName);
            }
            WritePropertyValue(valueContext, property, owner, value);
            if (writeEnclosingTag)
            {
                writer.Y0ye();
            }
        }

        [Fxfb]
        static exai LeaveItemsContext([Fxfb] exai context)
        {
            if (context.i0Ln(kxfZ.bxfi))
            {
                M3ui valueContext = new M3ui(context);
                valueContext.v0iU(kxfZ.bxfi, false);
                return valueContext;
            }
            return context;
        }
        
        static bool WritesEnclosingTag([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property)
        {
            // When ixa3() is true, the value is written directly with no "Owner.Property" wrapper
            // element.
            if (property.ixa3())
            {
                return false;
            }
            zaldaNia.GraphML.GraphMLAttribute attribute = property.Oxax;
            if (attribute == null)
            {
                // Properties without a GraphML attribute are wrapped by default.
                return true;
            }
            return attribute.WriteEnclosingTag;
        }
        
        static bool CanWriteAsAttribute([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, object owner, object value)
        {
            if (!property.Wx8D())
            {
                return false;
            }
            if (!property.wx8s())
            {
                return false;
            }
            if (value == null)
            {
                // Null always fits in an attribute, because WriteAttribute renders it as a Null
                // markup extension.
                return true;
            }
            zaldaNia.GraphML.GraphMLAttribute attribute = property.Oxax;
            if (attribute != null)
            {
                // An explicit Never or Always policy on the attribute overrides the serializer
                // checks below.
                if (attribute.WriteAsAttribute == zaldaNia.GraphML.XamlAttributeWritePolicy.Never) return false;
                if (attribute.WriteAsAttribute == zaldaNia.GraphML.XamlAttributeWritePolicy.Always) return true;
            }
            // The serializer checks run in a fresh child context, so anything they add does not
            // reach the caller's context.
            context = new M3ui(context);
            IValueSerializerContext serializerContext = new wVcy(context) {Instance = value, Owner = owner};
            ValueSerializer serializer = Pxam.kxfE(context, property, serializerContext, owner, value);
            if (serializer != null)
            {
                return serializer.CanConvertToString(value, serializerContext);
            }
            // When no value serializer is found, the value can still be an attribute if it maps to
            // a markup extension whose type has a serializer that can produce a string.
            MarkupExtension markupExtension = Pxam.dxfw(context, property, owner, value);
            if (markupExtension == null)
            {
                return false;
            }
            serializer = ValueSerializer.GetSerializerFor(markupExtension.GetType(), serializerContext);
            if (serializer == null)
            {
                return false;
            }
            return serializer.CanConvertToString(markupExtension, serializerContext);
        }
        
        static void WriteAttribute([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, object owner, object value)
        {
            Xxa2 writer = context.o0Lm;
            string attributeName = property.Name;
            if (value == null)
            {
                WriteNullAttribute(context, attributeName);
                return;
            }
            IValueSerializerContext serializerContext = new wVcy(context) {Instance = value, Owner = owner};
            ValueSerializer serializer = Pxam.kxfE(context, property, serializerContext, owner, value);
            // A direct string conversion is preferred. Its text is escaped so that a leading brace
            // is not read back as a markup extension.
            if (serializer != null && serializer.CanConvertToString(value, serializerContext))
            {
                K3zz.UVWW(writer, attributeName, EscapeMarkup(serializer.ConvertToString(value, serializerContext)));
                return;
            }
            MarkupExtension markupExtension = Pxam.dxfw(context, property, owner, value);
            if (markupExtension == null)
            {
                // The same exception is used whether neither a serializer nor a markup extension
                // is found, or the extension has no serializer.
                throw new MarkupWriteException("Trying to write an attribute value for non attribute property");
            }
            serializer = ValueSerializer.GetSerializerFor(markupExtension.GetType(), serializerContext);
            if (serializer == null)
            {
                throw new MarkupWriteException("Trying to write an attribute value for non attribute property");
            }
            // Markup extension output is not escaped, because it must be parsed back as an
            // extension.
            K3zz.UVWW(writer, attributeName, serializer.ConvertToString(markupExtension, serializerContext));
        }
        
        internal static string EscapeMarkup(string text)
        {
            // Applies the XAML escape sequence: "{abc}" becomes "{}{abc}". Text that does not
            // start with a brace is returned unchanged.
            if (text.StartsWith("{"))
            {
                text = "{}" + text;
            }
            return text;
        }

        static void WriteNullAttribute([Fxfb] exai context, [Fxfb] string attributeName)
        {
            Xxa2 writer = context.o0Lm;
            xxav resolver = writer.Q0yb;
            string prefix = resolver.t0Lh("http://www.zaldania.com/xml/jalsatro-common/markup/3.0");
            // When the resolver has no prefix for the common markup namespace, one is obtained
            // from O0Lt and registered with E0Lu before use.
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = resolver.O0Lt("http://www.zaldania.com/xml/jalsatro-common/markup/3.0");
                resolver.E0Lu("http://www.zaldania.com/xml/jalsatro-common/markup/3.0", prefix);
            }
            // With a prefix "p" the attribute value becomes "{p:Null}".
            K3zz.UVWW(writer, attributeName, "{" + prefix + ":Null}");
        }
        
        static void WriteNull([Fxfb] exai context)
        {
            // Null element content is handed to r3Dk as an object-typed null.
            r3Dk.R3DA<object>(context, null);
        }

        void WritePropertyValue([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, object owner, object value)
        {
            if (value == null)
            {
                WriteNull(context);
            }
            else
            {
                WriteValue(context, property, owner, value);
            }
        }
        
        static zaldaNia.GraphML.GraphMLSharingPolicy GetSharingPolicy(zaldaNia.GraphML.GraphMLAttribute attribute)
        {
            if (attribute == null)
            {
                // Auto is the policy for properties without a GraphML attribute.
                return zaldaNia.GraphML.GraphMLSharingPolicy.Auto;
            }
            return attribute.Shareable;
        }
        
        void WriteValue([Fxfb] exai context, [Fxfb] zaldaNia.GraphML.Property property, object owner, object value)
        {
            if (value != null)
            {
                // A markup extension takes precedence over every other form of the value.
                MarkupExtension markupExtension = Pxam.dxfw(context, property, owner, value);
                if (markupExtension != null)
                {
                    r3Dk.a3Dp(context, value, markupExtension);
                    return;
                }
            }
            // Content-visible collections have their items written inline, with no element for the
            // collection object itself.
            if (property.wx8Y() == DesignerSerializationVisibility.Content && IsCollectionProperty(context, property))
            {
                WriteItems(context, value);
                return;
            }
            // Text output is tried only when the runtime type exactly equals the declared type. A
            // subclass instance skips it and is written by A3DT with the declared type.
            if (value != null && property.Type == value.GetType())
            {
                M3ui textContext = new M3ui(context);
                // The Yxfh flag is set only in the context used for this text conversion attempt.
                textContext.v0iU(kxfZ.Yxfh, true);
                IValueSerializerContext serializerContext = new wVcy(textContext) {Instance = value, Owner = owner};
                ValueSerializer serializer = Pxam.kxfE(textContext, property, serializerContext, owner, value);
                if (serializer != null && serializer.CanConvertToString(value, serializerContext))
                {
                    string text = EscapeMarkup(serializer.ConvertToString(value, serializerContext));
                    // The Y3DF.W3nS pattern decides whether the text is passed to x0y0 or to C0yG.
                    if (Y3DF.W3nS.IsMatch(text))
                    {
                        context.o0Lm.x0y0(text);
                    }
                    else
                    {
                        context.o0Lm.C0yG(text);
                    }
                    return;
                }
            }
            // Fallback for all other values, including null that is not in a content collection.
            r3Dk.A3DT(context, value, property.Type);
        }
        
        /// <summary>
        /// Bridges from runtime Type objects to statically typed TKey and TValue. c0Hv receives the
        /// dictionary's type arguments, casts the stored object to IDictionary&lt;TKey, TValue&gt;,
        /// and writes each pair with those types.
        /// </summary>
        sealed class GenericDictionaryWriter : eV6E<object, MarkupObjectWriter>
        { 
            readonly object dictionary;
            readonly M3ui itemContext;
            
            public GenericDictionaryWriter(object dictionary, M3ui itemContext)
            {
                this.dictionary = dictionary;
                this.itemContext = itemContext;
            }
                
            public override object c0Hv<TKey, TValue>(MarkupObjectWriter writer)
            {
                foreach (KeyValuePair<TKey, TValue> entry in (IDictionary<TKey, TValue>)dictionary)
                {
                    r3Dk.R3DA(
                        itemContext, new ReferenceEntryData(entry.Key, typeof(TKey), entry.Value, typeof(TValue)));
                }
                // The return value carries no data here; the writing happens as a side effect.
                return null;
            }
        }
        
        /// <summary>
        /// Pairs a property with the value read for it during filtering.
        /// </summary>
        struct MemberValue
        { 
            public readonly zaldaNia.GraphML.Property Member;
            public readonly object Value;
            
            public MemberValue(zaldaNia.GraphML.Property member, object value)
            {
                Member = member;
                Value = value;
            }
        }
    }
}
