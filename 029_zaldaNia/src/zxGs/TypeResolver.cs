/*
 * Decides, for each object met while writing a GraphML graph, whether it is written with no id,
 * with an instance id, or as a reference to an id, and then numbers those ids. The writer calls
 * x06e when it meets a value and l06M when it actually writes one. Both consult IsShared and the
 * RequestGraphMLIdForObject event, and fill the shared, written, pending, registered and instance
 * collections. AVWl then gives each unnamed instance and pending object a numeric id, and Q0oI and
 * j06B only return what AVWl has stored. QVPd supplies the per-type table of constant values that
 * IsShareableByDefault treats as unshared, and EVWA carries an id request to event handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.GraphML;

namespace zxGs
{
    /// <summary>
    /// Decides whether objects are written inline, as shared instances or as references,
    /// and assigns the ids of the shared objects.
    /// </summary>
    internal sealed class DVWL : zVWI
    {
        /// <summary>
        /// Picks how a value met during writing is handled. It returns YVPg when IsShared says no,
        /// BVPo when the value gets a new instance reference, and QVPP otherwise, including every
        /// repeat visit of a value already in sharedObjects. Once a shared value is marked written,
        /// later visits return QVPP without queueing it again.
        /// </summary>
        public bVPx x06e(exai context, object value)
        {
            if (sharedObjects.Contains(value))
            {
                if (writtenObjects.Contains(value))
                {
                    return bVPx.QVPP;
                }
                // A shared value not yet written, such as one that got BVPo on an earlier visit,
                // is marked written and queued in pendingReferences so that AVWl numbers it.
                writtenObjects.Add(value);
                pendingReferences.Add(value);
                return bVPx.QVPP;
            }

            // We want the object to be an mixed instance because we haven't seen it before
            if (IsShared(context, value))
            {
                // A null result means no handler set an id or a usage.
                var eventArgs = RequestId(context, value);
                if (eventArgs == null)
                {
                    // we don't have a registered id yet -> write a instance id
                    sharedObjects.Add(value);
                    // Under any policy other than Always, the value gets an instance reference
                    // whose null id AVWl fills in later. Under Always it is instead counted as
                    // written, queued for numbering and reported as QVPP.
                    if (context.i0Ln(kVPS.VVPj) != GraphMLSharingPolicy.Always)
                    {
                        instanceReferences.Add(CreateReference(value, null, BVWJ.Bk));
                        return bVPx.BVPo;
                    }
                    writtenObjects.Add(value);
                    pendingReferences.Add(value);
                    return bVPx.QVPP;
                }
                else
                {
                    // RequestId only keeps At when the id is non-empty. The value is not added to
                    // sharedObjects, so each later visit asks the handler again.
                    if (eventArgs.UVWs == BVWJ.At)
                    {
                        // write instance id
                        registeredReferences.Add(CreateReference(value, eventArgs.XVWX, BVWJ.At));

                        // The value is marked written only when KxfF is set; Q0oI checks the same
                        // flag to decide whether to ask the handler again.
                        if (context.i0Ln(kxfZ.KxfF))
                        {
                            writtenObjects.Add(value);
                        }
                        return bVPx.QVPP;
                    }
                    else
                    {
                        // A Bk usage, possibly with a null id forced by RequestId, becomes a new
                        // shared instance that counts as written at once.
                        sharedObjects.Add(value);
                        instanceReferences.Add(CreateReference(value, eventArgs.XVWX, BVWJ.Bk));
                        writtenObjects.Add(value);
                        return bVPx.BVPo;
                    }
                }
            }

            return bVPx.YVPg;
        }


        /// <summary>
        /// Records that the value is being written now. A value already in sharedObjects is removed
        /// from pendingReferences, so AVWl does not number it from that list. Otherwise the handler
        /// is asked, and its answer files the value as a registered reference or as a new shared
        /// instance; with no answer, nothing more is recorded.
        /// </summary>
        public void l06M(exai context, object value)
        {
            // our current object will be written now
            writtenObjects.Add(value);
            // is this object also an mixed instance?
            if (sharedObjects.Contains(value))
            {
                // this is an object reference that will be resolved after the object
                // was actually written
                pendingReferences.Remove(value);
                return;
            }

            var eventArgs = RequestId(context, value);
            if (eventArgs != null)
            {
                if (eventArgs.UVWs == BVWJ.At && !string.IsNullOrEmpty(eventArgs.XVWX))
                {
                    registeredReferences.Add(CreateReference(value, eventArgs.XVWX, BVWJ.At));
                }
                else
                {
                    sharedObjects.Add(value);
                    instanceReferences.Add(CreateReference(value, eventArgs.XVWX, BVWJ.Bk));
                }
            }
        }

        /// <summary>
        /// Holds only the numbered instance and pending references; registered At references are
        /// found through Q0oI but never appear here. The list is empty until AVWl runs.
        /// </summary>
        public IEnumerable<bVWH> j06B()
        {
            return allReferences;
        }

        /// <summary>
        /// Raises the event with fresh arguments and returns them only if a handler marked them
        /// handled. A null or empty id forces Bk, so a returned At usage always carries a non-empty
        /// id.
        /// </summary>
        private EVWA RequestId([Fxfb] exai context, [Fxfb] object value)
        {
            if (RequestGraphMLIdForObject != null)
            {
                var eventArgs = new EVWA(context, value);
                RequestGraphMLIdForObject(this, eventArgs);
                if (eventArgs.jVWh())
                {
                    if (string.IsNullOrEmpty(eventArgs.XVWX))
                    {
                        eventArgs.UVWs = BVWJ.Bk;
                    }
                    return eventArgs;
                }
            }
            return null;
        }

        internal event EventHandler<EVWA> RequestGraphMLIdForObject;

        private bVWH CreateReference(object value, string id, BVWJ usage)
        {
            return new ObjectReference(value, id, usage);
        }

        /// <summary>
        /// Returns the reference that AVWl stored for a shared value, or null for null, unshared or
        /// unnumbered values. For At references the handler is asked again unless KxfF is set, and
        /// its fresh answer wins if it gives one. When the value equals the context's KVPK entry
        /// and FVWr recorded an original for it, a reference to that original with the same id and
        /// usage is returned.
        /// </summary>
        public bVWH Q0oI(exai context, object value)
        {
            if (value != null)
            {
                if (!IsShared(context, value))
                {
                    return null;
                }

                referencesByObject.TryGetValue(value, out var reference);
                if (reference != null)
                {
                    if (reference.b06G() == BVWJ.At)
                    {
                        if (!context.i0Ln(kxfZ.KxfF))
                        {
                            EVWA eventArgs = RequestId(context, value);
                            if (eventArgs != null)
                            {
                                return CreateReference(value, eventArgs.XVWX, eventArgs.UVWs);
                            }
                        }
                        return reference;
                    }

                    if (context.i0Ln(kVPS.KVPK) == value)
                    {
                        if (replacements.TryGetValue(value, out var original))
                        {
                            return CreateReference(original, reference.pSYW, reference.b06G());
                        }
                    }
                    return reference;
                }
            }
            return null;
        }

        /// <summary>
        /// Ids from registered references and named instance references are reserved first. Unnamed
        /// instances, then pending objects, get the smallest decimal numbers from 1 upward that are
        /// not reserved. Example: reserved "1" and "3", two unnamed instances and one pending
        /// object yield "2", "4" and "5". Generated numbers are not added to usedIds, but num only
        /// grows, so they never repeat. A later entry for the same object overwrites an earlier one
        /// in referencesByObject.
        /// </summary>
        public void AVWl(exai context)
        {
            var usedIds = new J3Mk<string>();

            int num = 1;
            List<bVWH> unnamedReferences = new List<bVWH>();

            foreach (var reference in registeredReferences)
            {
                usedIds.Add(reference.pSYW);
                referencesByObject[reference.k06j] = reference;
            }

            foreach (var current in instanceReferences)
            {
                if (!string.IsNullOrEmpty(current.pSYW))
                {
                    usedIds.Add(current.pSYW);
                    referencesByObject[current.k06j] = current;
                    allReferences.Add(current);
                }
                else
                {
                    unnamedReferences.Add(current);
                }
            }

            foreach (var current in unnamedReferences)
            {
                while (usedIds.Contains(num.ToString()))
                {
                    num++;
                }
                bVWH reference = CreateReference(current.k06j, num.ToString(), BVWJ.Bk);
                num++;
                allReferences.Add(reference);
                referencesByObject[current.k06j] = reference;
            }

            foreach (object current in pendingReferences)
            {
                while (usedIds.Contains(num.ToString()))
                {
                    num++;
                }
                bVWH reference = CreateReference(current, num.ToString(), BVWJ.Bk);
                num++;
                allReferences.Add(reference);
                referencesByObject[current] = reference;
            }
        }

        /// <summary>
        /// Maps a value to an original object for Q0oI. A null value is ignored, and a later call
        /// for the same value overwrites the earlier original.
        /// </summary>
        public void FVWr(exai context, object value, object original)
        {
            if (value != null)
            {
                replacements[value] = original;
            }
        }

        /// <summary>
        /// The context policy decides first: Never and Always settle it for every non-null value.
        /// Otherwise, a JVPf predicate that accepts the value makes it unshared, and only after
        /// that do the type rules in IsShareableByDefault apply. Null is never shared.
        /// </summary>
        private bool IsShared(exai context, object value)
        {
            if (value != null)
            {
                GraphMLSharingPolicy policy = context.i0Ln(kVPS.VVPj);
                if (policy == GraphMLSharingPolicy.Never)
                {
                    return false;
                }
                if (policy == GraphMLSharingPolicy.Always)
                {
                    return true;
                }
                Predicate<object> shouldConvertUnshared = context.i0Ln(kVPS.JVPf);
                if (shouldConvertUnshared != null && shouldConvertUnshared(value))
                {
                    return false;
                }
                return IsShareableByDefault(context, value);
            }
            return false;
        }

        /// <summary>
        /// Primitives and strings are never shareable. A GraphMLAttribute whose Shareable is Always
        /// or Never decides for the type. Otherwise a value listed as a constant by QVPd is not
        /// shareable, and any other value is shareable only if its type is a reference type, so
        /// struct and enum values are not.
        /// </summary>
        private static bool IsShareableByDefault([Fxfb] exai context, [Fxfb] object value)
        {
            Type type = value.GetType();
            if (!type.IsPrimitive && !(value is string))
            {
                fVP9 descriptor = PxaH.ixa1<fVP9>(context);
                GraphMLAttribute attribute = descriptor.sVPQ(type).f();
                if (attribute != null)
                {
                    if (attribute.Shareable == GraphMLSharingPolicy.Always)
                    {
                        return true;
                    }
                    if (attribute.Shareable == GraphMLSharingPolicy.Never)
                    {
                        return false;
                    }
                }

                QVPd constants = PxaH.TxaJ<QVPd>(context);
                if (constants == null || !constants.bVPZ(value))
                {
                    return !type.IsValueType;
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Values that take part in id sharing; x06e checks this set first on every visit.
        /// </summary>
        private readonly J3Mk<object> sharedObjects = new J3Mk<object>();
        /// <summary>
        /// Replacement value to original object, filled by FVWr and read by Q0oI.
        /// </summary>
        private readonly IDictionary<object, object> replacements = new Dictionary<object, object>();
        /// <summary>
        /// Values already written or counted as written.
        /// </summary>
        private readonly J3Mk<object> writtenObjects = new J3Mk<object>();
        /// <summary>
        /// Shared values that need a numeric id from AVWl; l06M removes the shared values it writes
        /// itself.
        /// </summary>
        private readonly List<object> pendingReferences = new List<object>();
        /// <summary>
        /// References with handler-given At ids; AVWl reserves their ids.
        /// </summary>
        private readonly List<bVWH> registeredReferences = new List<bVWH>();
        /// <summary>
        /// Instance references, either named or with a null id that AVWl numbers.
        /// </summary>
        private readonly List<bVWH> instanceReferences = new List<bVWH>();
        /// <summary>
        /// Final lookup filled by AVWl. Keys compare with the objects' Equals and GetHashCode, so
        /// equal values share one entry.
        /// </summary>
        private readonly IDictionary<object, bVWH> referencesByObject = new Dictionary<object, bVWH>();
        private readonly List<bVWH> allReferences = new List<bVWH>();

        /// <summary>
        /// Holds the object, id and usage, all set once in the constructor.
        /// </summary>
        private sealed class ObjectReference : bVWH
        {
            private object referencedObject;
            private string id;
            private BVWJ usage;

            public object u06R()
            {
                return referencedObject;
            }

            private void SetReferencedObject(object value)
            {
                referencedObject = value;
            }

            public string wSYP()
            {
                return id;
            }

            private void SetId(string value)
            {
                id = value;
            }

            public ObjectReference([Fxfb] object value, [Fxfb] string id, BVWJ usage)
            {
                SetReferencedObject(value);
                SetUsage(usage);
                SetId(id);
            }

            public BVWJ b06G()
            {
                return usage;
            }

            private void SetUsage(BVWJ value)
            {
                usage = value;
            }
        }
    }

    /// <summary>
    /// EventArgs that are passed to the event of <see cref="DVWL" /> that requests GraphML ids for objects.
    /// </summary>
    public class EVWA : EventArgs
    {
        private string id;
        private object value;
        private bool handled;
        private exai context;
        /// <summary>
        /// A handler that sets nothing leaves handled false, so RequestId ignores this default.
        /// </summary>
        private BVWJ usage = BVWJ.At;

        public EVWA([Fxfb] exai context, [Fxfb] object value)
        {
            Context = context;
            Value = value;
        }

        /// <summary>
        /// Gets/Sets the GraphML id for the current object.
        /// </summary>
        [CanBeNull]
        public string XVWX
        {
            get => id;
            set
            {
                id = value;
                // A non-empty id marks the arguments handled; a null or empty id keeps the current
                // handled state rather than clearing it.
                SetHandled(jVWh() | !string.IsNullOrEmpty(value));
            }
        }

        /// <summary>
        /// Gets/Sets the way in which the id is used when serializing the object graph.
        /// </summary>
        [DefaultValue(BVWJ.At)]
        public BVWJ UVWs
        {
            get => usage;
            set
            {
                usage = value;
                // Any assignment marks the arguments handled, even to the default At, so a handler
                // can choose Bk without giving an id.
                SetHandled(true);
            }
        }


        /// <summary>
        /// Gets the value that is serialized with this arguments.
        /// </summary>
        [Fxfb]
        public object Value
        {
            get => value;
            private set => this.value = value;
        }


        public bool jVWh()
        {
            return handled;
        }

        private void SetHandled(bool value)
        {
            handled = value;
        }

        /// <summary>
        /// Gets the context in which the Value was serialized.
        /// </summary>
        [Fxfb]
        public exai Context
        {
            get => context;
            private set => context = value;
        }
    }

    /// <summary>
    /// Context keys with their default values, read through i0Ln.
    /// </summary>
    internal static class kVPS
    {
        /// <summary>
        /// Q0oI compares this with the value to decide whether to return a reference to a recorded
        /// original.
        /// </summary>
        internal static readonly SxfK<object> KVPK = new SxfK<object>("zaldaNia.jalsaTro.GraphML.Writer.WritingReference", null);

        /// <summary>
        /// The default Auto lets the predicate, type attribute and constant rules in IsShared
        /// decide.
        /// </summary>
        internal static readonly SxfK<GraphMLSharingPolicy> VVPj = new SxfK<GraphMLSharingPolicy>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.SharedCurrentObject", GraphMLSharingPolicy.Auto);

        internal static readonly SxfK<bool> oVP8 = new SxfK<bool>("zaldaNia.jalsaTro.GraphML.Writer.SerializationProperties.WriteSharedReferences", true);

        internal static readonly SxfK<object> pVPa = new SxfK<object>("zaldaNia.jalsaTro.GraphML.Writer.NoObjectRegistration", null);

        /// <summary>
        /// Consulted only when the policy is neither Never nor Always; returning true forces the
        /// value to be unshared.
        /// </summary>
        internal static readonly SxfK<Predicate<object>> JVPf = new SxfK<Predicate<object>>("zaldaNia.jalsaTro.GraphML.Parser.ShouldConvertUnshared", null);
    }

    /// <summary>
    /// Keeps track of the properties of types that hold well known constant values.
    /// </summary>
    internal class QVPd
    {
        /// <summary>
        /// Extra types per value type whose properties are scanned for constants; VVPL keeps the
        /// first registration.
        /// </summary>
        private readonly Dictionary<Type, Type[]> derivedTypesByType = new Dictionary<Type, Type[]>();
        /// <summary>
        /// Per value type, a map from constant value to the property that holds it, built lazily by
        /// bVPZ.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<object, Property>> propertiesByType = new Dictionary<Type, Dictionary<object, Property>>();
        private readonly fVP9 descriptorProvider;

        /// <summary>
        /// Associates the specified derived types with this type.
        /// </summary>
        public void VVPL(Type type, params Type[] derivedTypes)
        {
            // A later call for a type that is already registered is ignored, even if it lists
            // other types.
            lock (derivedTypesByType)
            {
                if (!derivedTypesByType.ContainsKey(type))
                {
                    derivedTypesByType[type] = derivedTypes;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QVPd"/> class.
        /// </summary>
        public QVPd(fVP9 provider)
        {
            descriptorProvider = provider;
        }

        /// <summary>
        /// Returns the property whose value equals the given value, but only for types that bVPZ
        /// has already collected; otherwise null.
        /// </summary>
        internal Property WVPy(object value)
        {
            Type type = value.GetType();
            Dictionary<object, Property> properties;
            lock (propertiesByType)
            {
                propertiesByType.TryGetValue(type, out properties);
            }
            if (properties != null)
            {
                properties.TryGetValue(value, out var property);
                return property;
            }
            return null;
        }

        /// <summary>
        /// The first call for a type builds its table under the lock, so each type is collected at
        /// most once. The lookup itself then locks the per-type dictionary.
        /// </summary>
        internal bool bVPZ([Fxfb] object value)
        {
            Type type = value.GetType();
            Dictionary<object, Property> properties;
            lock (propertiesByType)
            {
                if (!propertiesByType.TryGetValue(type, out properties))
                {
                    properties = CollectProperties(type);
                    propertiesByType.Add(type, properties);
                }
            }
            bool result;
            lock (properties)
            {
                result = properties.ContainsKey(value);
            }
            return result;
        }

        /// <summary>
        /// Collects from types registered through VVPL, then from the descriptor's g() types; a
        /// value found in both keeps the property added last.
        /// </summary>
        private Dictionary<object, Property> CollectProperties(Type type)
        {
            Dictionary<object, Property> properties = new Dictionary<object, Property>();
            Type[] types;
            if (derivedTypesByType.TryGetValue(type, out types))
            {
                foreach (Type derivedType in types)
                {
                    AddProperties(derivedType, type, properties);
                }
            }
            types = descriptorProvider.sVPQ(type).g();
            if (types != null)
            {
                foreach (Type derivedType in types)
                {
                    AddProperties(derivedType, type, properties);
                }
            }
            return properties;
        }

        /// <summary>
        /// Keeps properties for which Wx8D holds and wx8s does not, and whose type can hold
        /// valueType. Each is keyed by the value ax8A returns for a null argument.
        /// </summary>
        private void AddProperties(Type declaringType, Type valueType, Dictionary<object, Property> properties)
        {
            foreach (Property property in descriptorProvider.DVPN(declaringType))
            {
                if (property.Wx8D() && !property.wx8s() && property.Type.IsAssignableFrom(valueType))
                {
                    properties[property.ax8A(null)] = property;
                }
            }
        }
    }
}
