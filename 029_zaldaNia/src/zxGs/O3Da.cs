/*
 * Provides the common machinery for GraphML data keys bound to one item type. The key's
 * declaration attributes (name, URI, type, scope) are kept in a dictionary where null means
 * "omit", and J0Nj returns only the set ones. Writing a value goes through F0Nf, which fetches the
 * value via GetValue and hands it to WriteValueCore. Default handling is driven by
 * writeDefaultValue, which assigning X3Dr switches on: D0NG compares the current value with the
 * default, and t0Nd writes the default inside a "default" element when L3Dq also allows it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
namespace zxGs
{
    /// <summary>
    /// This class can be used to facilitate writing custom serializers for jalsaTro for WPF data types.
    /// Derived classes must implement <see cref="WriteValueCore"/> which is used to write the data to
    /// the output.
    /// </summary>
    /// <typeparam name="TItem">The type of the data to write.</typeparam>
    /// <typeparam name="TValue">The type under which the data will be stored.</typeparam>
    public abstract class O3Da<TItem, TValue> : w3DD
    {
        private TValue defaultValue;
        private f3Dm typeName;
        /// <summary>
        /// The item and value types are mapped through Y3DF into the usage scope and data kind
        /// passed to the main constructor.
        /// </summary>
        protected O3Da([CanBeNull] string name)
          : this(Y3DF.l3mi(typeof(TItem)), name, Y3DF.t3mI(typeof(TValue)))
        {
        }

        private bool writeDefaultValue;
        bool enableDefault = true;

        /// <summary>
        /// Keys are attribute names; a null value marks an attribute that J0Nj leaves out.
        /// </summary>
        readonly IDictionary<XName, string> attributeValues = new Dictionary<XName, string>();
        protected O3Da(S3Di usageContext, [CanBeNull] string name, z3D6 typeOfData)
        {
            l3DL(typeOfData);
            N3Df(name);
            f3Dy(usageContext);
        }

        public void N3Df([CanBeNull] string name)
        {
            // An empty name is stored as null, so no name attribute is emitted.
            attributeValues["attr.name"] = string.IsNullOrEmpty(name) ? null : name;
        }

        public void k3Dd([CanBeNull] string uri)
        {
            // Unlike the other attributes, this one is namespaced.
            attributeValues[XName.Get("attr.uri", "http://www.zaldania.com/xml/jalsatro-common/3.0")] = string.IsNullOrEmpty(uri) ? null : uri;
        }

        public void l3DL(z3D6 typeOfData)
        {
            // Complex data writes no type attribute; any other kind writes its enum name in lower
            // case.
            attributeValues["attr.type"] = typeOfData == z3D6.Complex ? null : typeOfData.ToString().ToLowerInvariant();
        }

        public void f3Dy(S3Di usageContext)
        {
            // The Graphml scope is left implicit; any other scope is written as its lowercased
            // enum name.
            attributeValues["for"] = usageContext == S3Di.Graphml ? null : usageContext.ToString().ToLowerInvariant();
        }

        [CanBeNull]
        public TValue X3Dr
        {
            get { return defaultValue; }
            // Any assignment, null included, turns on default writing.
            set
            {
                Q3D5(true);
                defaultValue = value;
            }
        }

        protected void Q3D5(Boolean value)
        {
            writeDefaultValue = value;
        }
        public Boolean I3Do()
        {
            return writeDefaultValue;
        }
        public f3Dm y0NS()
        {
            return typeName;
        }
        public void V3D9(f3Dm value)
        {
            typeName = value;
        }


        /// <summary>
        /// Builds a new list on each call, in the dictionary's enumeration order, skipping omitted
        /// attributes.
        /// </summary>
        public virtual IEnumerable<G3na> J0Nj()
        {
            var result = new List<G3na>();
            foreach (var p in attributeValues)
            {
                if (p.Value != null)
                {
                    result.Add(new G3na(p.Key, p.Value));
                }
            }
            return result;
        }

        public virtual IEnumerable<G3na> W0Na()
        {
            return xxDX<G3na>.YxDD;
        }

        /// <summary>
        /// With defaults off this returns false. A non-null item of another type returns true.
        /// Otherwise it returns whether GetValue's result equals X3Dr under object.Equals.
        /// </summary>
        public virtual bool D0NG([Fxfb] exai context)
        {
            if (writeDefaultValue)
            {
                object currentItem = context.GetCurrent<object>();
                if (!(currentItem is TItem) && currentItem != null)
                {
                    return true;
                }
                bool isDefault = Equals(GetValue(context, (TItem)currentItem), X3Dr);
                return isDefault;
            }
            return false;
        }

        /// <summary>
        /// Items of other types are silently skipped; a null item is still passed to GetValue.
        /// </summary>
        public void F0Nf([Fxfb] exai context)
        {
            object currentItem = context.GetCurrent<object>();
            if (currentItem is TItem || currentItem == null)
            {
                TValue valueToWrite = GetValue(context, (TItem) currentItem);
                WriteValueCore(context, valueToWrite);
            }
        }

        /// <summary>
        /// Both the default flag and L3Dq must be set; the element is opened and closed around the
        /// write so the writer stays balanced.
        /// </summary>
        public virtual void t0Nd([Fxfb] exai context)
        {
            if (writeDefaultValue && L3Dq)
            {
                context.o0Lm.N0y3("default", "http://graphml.graphdrawing.org/xmlns");
                WriteValueCore(context, X3Dr);
                context.o0Lm.Y0ye();
            }
        }

        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
        protected abstract void WriteValueCore([Fxfb] exai context, [CanBeNull] TValue data);

        [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
        [CanBeNull]
        protected abstract TValue GetValue([Fxfb] exai context, [Fxfb] TItem key);

        /// <summary>
        /// Starts out true from the field initializer.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool L3Dq
        {
            get { return enableDefault; }
            set { enableDefault = value; }
        }
    }
}
