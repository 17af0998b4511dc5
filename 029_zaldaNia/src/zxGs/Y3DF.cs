using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Converters;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using ygUQ;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Markup.Platform;

namespace zxGs
{
    public partial class Y3DF
    {
        /// <summary>
        /// Signature shared by the y0IR overloads. Each overload supplies a closure that calls the
        /// matching parser.P0i4 overload, and ReadCore invokes it with the possibly unwrapped
        /// graph, the configured parser and the graph builder from v0IK.
        /// </summary>
        private delegate void ReadAction(ox6I graph, u3hF parser, z3F7 graphBuilder);

        /// <summary>
        /// Matches any whitespace character. m0Nu and l0Nz use it to choose x0y0 instead of C0yG
        /// when the text contains a space, tab or line break: "a b" goes through x0y0, while "ab"
        /// goes through C0yG.
        /// </summary>
        internal static readonly Regex W3nS = new Regex("\\s");

        /// <summary>
        /// The constructor sets all three flags to true. writeSchemaLocation is passed to the
        /// writer under kxfZ.exfs in v0NJ. writeSharedReferences drives kVPS.oVP8 and the sharing
        /// policy in k0NI. clearGraphBeforeRead makes ReadCore call Xx6i.Lx66 on the graph before
        /// parsing.
        /// </summary>
        private bool writeSchemaLocation;
        private bool writeSharedReferences;
        private bool clearGraphBeforeRead;
        /// <summary>
        /// Maps namespace URIs to prefixes, as set through G0N4. L0N1 copies these entries for each
        /// write and adds the "y" prefix for the 3.0 common namespace only when the caller set no
        /// entry for it.
        /// </summary>
        private readonly IDictionary<string, string> namespacePrefixes;
        /// <summary>
        /// Maps schema namespaces to locations, as set through W0N9. v0NJ copies these entries for
        /// each write and adds a default location for the GraphML namespace only when the caller
        /// gave none.
        /// </summary>
        private readonly IDictionary<string, string> schemaLocations;
        /// <summary>
        /// Multicast delegate fields behind the public add and remove methods. The reference, type,
        /// xml-name, serialization and deserialization chains are called one handler at a time so
        /// they can stop early. The written, writing, parsed, parsing and output handler query
        /// chains are invoked as a whole.
        /// </summary>
        private EventHandler<lg77> referenceLookupHandlers;
        private EventHandler<lg77> referenceResolveHandlers;
        private EventHandler<EVWA> queryReferenceHandlers;
        private EventHandler<s3zs> writtenHandlers;
        private EventHandler<s3zs> writingHandlers;
        private bg7P writeProperties;
        private bg7P parseProperties;
        private EventHandler<wVwp> typeResolveHandlers;
        private EventHandler<DVxw> xmlNameResolveHandlers;
        private EventHandler<zVWE> serializationHandlers;
        private EventHandler<p3n2> outputHandlerQueries;
        private EventHandler<G3nO> parsedHandlers;
        private EventHandler<G3nO> parsingHandlers;
        private EventHandler<k3nn> inputHandlerQueries;
        private EventHandler<E3tC> deserializationHandlers;
        /// <summary>
        /// Holds handlers created by AddOutputHandlerQuery and TaggedMapperOutputHandlerFactory,
        /// keyed by an object supplied by the caller of each. It is null until the first write.
        /// WriteCore replaces it with an empty dictionary at the start of every write, so a cached
        /// handler is reused only within one write.
        /// </summary>
        private IDictionary<object, w3DD> outputHandlerCache;
        /// <summary>
        /// Type information source shared by the static member registry, the namespace mapper and
        /// the writer and parser services. v0I6 also uses it to find type converters.
        /// </summary>
        private readonly fVP9 typeInfoProvider;
        /// <summary>
        /// Static member registry. X0Nt registers Pens and Brushes with it, and WriteStaticMember
        /// asks it whether an item is a known static member.
        /// </summary>
        private readonly QVPd staticMemberRegistry;
        /// <summary>
        /// One namespace mapper reused for every read and write. Each call to i0Nv adds assemblies,
        /// fixed mappings and the caller's mappings to it, then returns it as the AxaI service.
        /// </summary>
        private readonly BVwd xmlNamespaceMapper;

        public bool U3mz()
        {
            return this.writeSchemaLocation;
        }

        /// <summary>
        /// Takes effect at the next write, when v0NJ reads the flag.
        /// </summary>
        public void M3sW(bool a)
        {
            this.writeSchemaLocation = a;
        }

        public bool v3sE()
        {
            return this.writeSharedReferences;
        }

        /// <summary>
        /// k0NI reads this at the start of each write: true stores GraphMLSharingPolicy.Always and
        /// false stores GraphMLSharingPolicy.Never.
        /// </summary>
        public void d3sc(bool a)
        {
            this.writeSharedReferences = a;
        }

        public bool n3sx()
        {
            return this.clearGraphBeforeRead;
        }

        /// <summary>
        /// ReadCore reads this: when true, the target graph (or the folding view's master graph) is
        /// cleared before parsing.
        /// </summary>
        public void R3s3(bool a)
        {
            this.clearGraphBeforeRead = a;
        }

        /// <summary>
        /// Enum name and value tables shared by every ValueSerializerContext from c0NU and by the
        /// enum writer l0Nz, so reading and writing convert enums with the same maps.
        /// </summary>
        private readonly EnumMaps enumMaps = new EnumMaps();
        /// <summary>
        /// Caller mappings from x3mR. A list keeps duplicates, and i0Nv replays all of them in
        /// order after the built-in mappings.
        /// </summary>
        private readonly List<KeyValuePair<string, Tuple<string, Assembly>>> namespaceMappings = new List<KeyValuePair<string, Tuple<string, Assembly>>>();
        /// <summary>
        /// Caller mappings from j3mb, keyed by (xml namespace, tag name). Registering the same pair
        /// again replaces the earlier type.
        /// </summary>
        private readonly IDictionary<Tuple<string, string>, Type> typeMappings = new Dictionary<Tuple<string, string>, Type>();
        /// <summary>
        /// WriteCore replaces this with a new instance for each write. A0Np offers that one
        /// instance to every query whose scope is not Graphml.
        /// </summary>
        private UserTagsOutputHandler userTagsHandler = new UserTagsOutputHandler();

        /// <summary>
        /// The two property bags are created before the flag setters run. All three flags start as
        /// true, so by default a write includes schema locations and shared references, and a read
        /// clears the graph first.
        /// </summary>
        public Y3DF()
        {
            this.typeInfoProvider = new fVP9();
            this.staticMemberRegistry = new QVPd(this.typeInfoProvider);
            this.xmlNamespaceMapper = new BVwd(this.typeInfoProvider);
            this.y3sB = new bg7P();
            this.C3s0 = new bg7P();
            this.M3sW(true);
            this.d3sc(true);
            this.R3s3(true);
            this.namespacePrefixes = new Dictionary<string, string>();
            this.schemaLocations = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adds a reference lookup handler without a lock. Delegate.Combine builds a new chain from
        /// a snapshot of the field, and CompareExchange installs it only if the field still holds
        /// that snapshot; otherwise the loop retries with the current value. Every add and remove
        /// pair built on Interlocked in this class follows this pattern, using Delegate.Remove for
        /// removal.
        /// </summary>
        public void h3sb(EventHandler<lg77> a)
        {
            EventHandler<lg77> current = this.referenceLookupHandlers;
            EventHandler<lg77> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.referenceLookupHandlers, (EventHandler<lg77>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Removes a lookup handler with the same retry loop. Removing a handler that is not in the
        /// chain leaves the chain unchanged.
        /// </summary>
        public void T3sR(EventHandler<lg77> a)
        {
            EventHandler<lg77> current = this.referenceLookupHandlers;
            EventHandler<lg77> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.referenceLookupHandlers, (EventHandler<lg77>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Adds a handler to the chain that v0Nr runs for t3Dh.
        /// </summary>
        public void Q3sK(EventHandler<lg77> a)
        {
            EventHandler<lg77> current = this.referenceResolveHandlers;
            EventHandler<lg77> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.referenceResolveHandlers, (EventHandler<lg77>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void L3sj(EventHandler<lg77> a)
        {
            EventHandler<lg77> current = this.referenceResolveHandlers;
            EventHandler<lg77> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.referenceResolveHandlers, (EventHandler<lg77>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Adds a query-reference handler. C0Nq wires j3Dt to the writer, so these handlers run
        /// through z0N5 during writes.
        /// </summary>
        public void m3sa(EventHandler<EVWA> a)
        {
            EventHandler<EVWA> current = this.queryReferenceHandlers;
            EventHandler<EVWA> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.queryReferenceHandlers, (EventHandler<EVWA>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void L3sf(EventHandler<EVWA> a)
        {
            EventHandler<EVWA> current = this.queryReferenceHandlers;
            EventHandler<EVWA> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.queryReferenceHandlers, (EventHandler<EVWA>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Runs the resolve handlers one at a time and returns as soon as args.hg7v() is true. The
        /// check comes before each call, so handlers after the one that makes it true never see the
        /// args. With no handlers it returns at once and the args keep their initial state.
        /// </summary>
        protected virtual void v0Nr([Fxfb] lg77 args)
        {
            if (this.referenceResolveHandlers == null)
            {
                return;
            }
            foreach (Delegate handler in this.referenceResolveHandlers.GetInvocationList())
            {
                if (args.hg7v())
                {
                    return;
                }
                ((EventHandler<lg77>)handler)(this, args);
            }
        }

        /// <summary>
        /// Same early-stop loop as v0Nr, run over the lookup chain.
        /// </summary>
        protected virtual void x0No([Fxfb] lg77 args)
        {
            if (this.referenceLookupHandlers == null)
            {
                return;
            }
            foreach (Delegate handler in this.referenceLookupHandlers.GetInvocationList())
            {
                if (args.hg7v())
                {
                    return;
                }
                ((EventHandler<lg77>)handler)(this, args);
            }
        }

        /// <summary>
        /// Unlike v0Nr and x0No, this rejects null args up front. It then uses the same early-stop
        /// loop, keyed on args.jVWh().
        /// </summary>
        protected virtual void z0N5([Fxfb] EVWA args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            if (this.queryReferenceHandlers == null)
            {
                return;
            }
            foreach (Delegate handler in this.queryReferenceHandlers.GetInvocationList())
            {
                if (args.jVWh())
                {
                    return;
                }
                ((EventHandler<EVWA>)handler)(this, args);
            }
        }

        /// <summary>
        /// Wraps the reference id in new lg77 args and runs the resolve chain. It returns true with
        /// args.Value when hg7v() ends up true. Otherwise value is null and the result is false,
        /// which is also the result when no handlers exist.
        /// </summary>
        internal bool t3Dh([Fxfb] YxaD context, [Fxfb] string referenceId, out object value)
        {
            lg77 args = new lg77(context, referenceId);
            v0Nr(args);
            if (args.hg7v())
            {
                value = args.Value;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Lookup counterpart of t3Dh, using the x0No chain.
        /// </summary>
        internal bool j3DY([Fxfb] YxaD context, [Fxfb] string referenceId, out object value)
        {
            lg77 args = new lg77(context, referenceId);
            x0No(args);
            if (args.hg7v())
            {
                value = args.Value;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Adapter matching the writer's event signature. The incoming sender is dropped, and z0N5
        /// passes this instance as the sender to the handlers.
        /// </summary>
        internal void j3Dt(object sender, EVWA args)
        {
            z0N5(args);
        }

        /// <summary>
        /// Sets or replaces the prefix for a namespace, storing a null shortName as is. It takes
        /// effect at the next write, when L0N1 copies the table.
        /// </summary>
        public virtual void G0N4([Fxfb] string namespaceURI, [CanBeNull] string shortName)
        {
            if (namespaceURI == null)
            {
                throw new ArgumentNullException("namespaceURI");
            }
            this.namespacePrefixes[namespaceURI] = shortName;
        }

        /// <summary>
        /// Sets or replaces a schema location, applied at the next write by v0NJ. A caller entry
        /// for the GraphML namespace replaces the built-in default there.
        /// </summary>
        public virtual void W0N9([Fxfb] string schemaNamespace, [CanBeNull] string schemaLocation)
        {
            if (schemaNamespace == null)
            {
                throw new ArgumentNullException("schemaNamespace");
            }
            this.schemaLocations[schemaNamespace] = schemaLocation;
        }

        /// <summary>
        /// Writes to a caller-supplied stream, using UTF-8 without a byte order mark when no
        /// encoding is given. This method does not close the stream. No file name is passed, so
        /// kxfZ.Wxfk is not set on the writer.
        /// </summary>
        public virtual void q0NQ([Fxfb] ox6I graph, [Fxfb] Stream os, [CanBeNull] Encoding encoding = null)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (os == null)
            {
                throw new ArgumentNullException("os");
            }
            if (encoding == null)
            {
                encoding = new UTF8Encoding(false);
            }
            Xxa2 xmlWriter = this.e0N2(os, encoding);
            this.WriteCore(graph, null, xmlWriter);
        }

        /// <summary>
        /// TextWriter variant, where the TextWriter's own encoding applies. As with the stream
        /// overload, no file name is recorded.
        /// </summary>
        public virtual void q0NQ([Fxfb] ox6I graph, [Fxfb] TextWriter os)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (os == null)
            {
                throw new ArgumentNullException("os");
            }
            Xxa2 xmlWriter = this.e0N2(os);
            this.WriteCore(graph, null, xmlWriter);
        }

        /// <summary>
        /// Creates or truncates the file (FileMode.Create) and writes UTF-8 without a byte order
        /// mark. The stream is closed in finally even if writing throws. The file name is passed on
        /// so WriteCore records its full path.
        /// </summary>
        public virtual void q0NQ([Fxfb] ox6I graph, [Fxfb] string filename)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException("Need a non-empty filename", "filename");
            }
            FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
            try
            {
                Xxa2 xmlWriter = this.e0N2(stream, new UTF8Encoding(false));
                this.WriteCore(graph, filename, xmlWriter);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Shared write path. If the graph exposes an o3Ps folding view, the view's b0C9.Q3g8 graph
        /// is written instead, and both the view and b0C9 are stored under c3pq keys. Otherwise the
        /// graph's W3xJ lookup result, which may be null, is stored under c3pq.E3pp.
        /// </summary>
        private void WriteCore(ox6I graph, string filename, Xxa2 xmlWriter)
        {
            o3Ps foldingView = PxaH.TxaJ<o3Ps>(graph);
            if (foldingView != null)
            {
                graph = foldingView.b0C9.Q3g8;
            }
            // Both are recreated before k0NC builds the writer, because the output handler queries
            // it wires up read them during this write, and handlers cached in an earlier write
            // must not be reused.
            this.userTagsHandler = new UserTagsOutputHandler();
            this.outputHandlerCache = new Dictionary<object, w3DD>();
            k3zK writer = this.k0NC(graph);
            writer.V3zO(this.OnWriterWriting);
            writer.V3zQ(this.OnWriterWritten);
            if (filename != null)
            {
                // Stores the absolute path, so a relative file name is resolved against the
                // current directory at this point.
                writer.v0iU(kxfZ.Wxfk, Path.GetFullPath(filename));
            }
            if (foldingView != null)
            {
                writer.v0iU(c3pq.c3p6, foldingView);
                writer.v0iU(c3pq.E3pp, foldingView.b0C9);
            }
            else
            {
                writer.v0iU(c3pq.E3pp, PxaH.TxaJ<W3xJ>(graph));
            }
            writer.q0NQ(graph, xmlWriter);
            xmlWriter.e0yB();
        }

        /// <summary>
        /// Registers an output handler for key type feyZ. MatchesScope limits it to queries for
        /// feyZ's scope, and t3m0 picks a value writer for weyl: string, int, double, float, bool
        /// and long get built-in writers, while other types get no callback.
        /// </summary>
        public void C3Dz<feyZ, weyl>([CanBeNull] string name, [Fxfb] V3BR<feyZ, weyl> mapper) where feyZ : class
        {
            this.AddOutputHandlerQuery<feyZ, weyl>(MatchesScope<feyZ>, delegate(p3n2 query)
            {
                return Y3DF.t3m0<feyZ, weyl>(name, mapper, null);
            }, new object());
        }

        /// <summary>
        /// True when TKey has no specific scope (l3mi returns All) or when the query's scope equals
        /// TKey's. For example, INode matches only node queries, while object matches every query.
        /// </summary>
        private static bool MatchesScope<TKey>(p3n2 query) where TKey : class
        {
            S3Di scope = Y3DF.l3mi(typeof(TKey));
            return scope == S3Di.All || query.Scope == scope;
        }

        /// <summary>
        /// Like C3Dz, but with an explicit URI, key type a and caller callback. The handler is
        /// built directly rather than through t3m0, so no built-in primitive writer is chosen and
        /// the callback alone controls serialization.
        /// </summary>
        public void m3mP<beyo, eey5>([CanBeNull] string name, [CanBeNull] string uri, [Fxfb] V3BR<beyo, eey5> mapper, [CanBeNull] EventHandler<zVWE> serializationCallback, z3D6 a) where beyo : class
        {
            this.AddOutputHandlerQuery<beyo, eey5>(MatchesScope<beyo>, delegate(p3n2 query)
            {
                M3uL<beyo, eey5> handler = new M3uL<beyo, eey5>(name)
                {
                    i3uQ = serializationCallback,
                    L3Dq = false,
                    q3u5 = mapper
                };
                handler.k3Dd(uri);
                handler.l3DL(a);
                return handler;
            }, new object());
        }

        /// <summary>
        /// Graph-level constant data: wraps the value in a function that ignores its graph argument
        /// and delegates to M3mc.
        /// </summary>
        public void P3mE<hey4>([CanBeNull] string name, [Fxfb] hey4 graphData, [CanBeNull] EventHandler<zVWE> serializationCallback = null, Nullable<z3D6> a = default(Nullable<z3D6>), [CanBeNull] string uri = null)
        {
            this.M3mc<hey4>(name, (ox6I graph) => graphData, serializationCallback, a, uri);
        }

        /// <summary>
        /// Graph-scoped output through zgOK. kVWa.HVWf adapts the function into a mapper, so
        /// graphData is called with whichever graph the writer passes as the key.
        /// </summary>
        public void M3mc<wey9>([CanBeNull] string name, [Fxfb] Func<ox6I, wey9> graphData, [CanBeNull] EventHandler<zVWE> serializationCallback = null, Nullable<z3D6> a = default(Nullable<z3D6>), [CanBeNull] string uri = null)
        {
            this.AddOutputHandlerQuery<ox6I, wey9>(MatchesScope<ox6I>, delegate(p3n2 query)
            {
                zgOK<wey9> handler = new zgOK<wey9>(name, a)
                {
                    i3uQ = serializationCallback,
                    L3Dq = false
                };
                handler.q3u5 = kVWa.HVWf<ox6I, wey9>(graph => graphData(graph));
                handler.k3Dd(uri);
                return handler;
            }, new object());
        }

        /// <summary>
        /// Read counterpart of M3mc. It matches key definitions whose attr.name equals name, whose
        /// attr.type corresponds to TeyQ through t3mI, and whose attr.uri equals uri; a null name
        /// or uri matches only a missing or empty attribute. For example, TeyQ = int with name
        /// "weight" matches a key with attr.name="weight", attr.type="int" and no attr.uri.
        /// </summary>
        public void Y3mw<TeyQ>([CanBeNull] string name, [Fxfb] Action<ox6I, TeyQ> graphData, [CanBeNull] EventHandler<E3tC> deserializationCallback = null, [CanBeNull] string uri = null)
        {
            Predicate<XElement> keyDefinitionPredicate = delegate(XElement definition)
            {
                return Y3DF.a3m6(definition, name) && Y3DF.K3m2(definition, Y3DF.t3mI(typeof(TeyQ))) && Y3DF.t3mv(definition, uri);
            };
            this.f3mx<TeyQ>(keyDefinitionPredicate, graphData, deserializationCallback);
        }

        /// <summary>
        /// Registers an input handler that passes parsed values to graphData through ActionMapper,
        /// skipping queries already marked by b3nu(). J3m5 gives a non-null callback precedence, so
        /// supplying deserializationCallback replaces the built-in primitive readers.
        /// </summary>
        public void f3mx<GeyC>([Fxfb] Predicate<XElement> keyDefinitionPredicate, [Fxfb] Action<ox6I, GeyC> graphData, [CanBeNull] EventHandler<E3tC> deserializationCallback = null)
        {
            this.AddInputHandlerQuery<ox6I, GeyC>(delegate(k3nn query)
            {
                return keyDefinitionPredicate(query.h3nt);
            }, delegate(k3nn query)
            {
                return Y3DF.J3m5<ox6I, GeyC>(new ActionMapper<GeyC>(graphData), deserializationCallback);
            }, true);
        }

        /// <summary>
        /// Shorthand for G3mV with no URI and no callback.
        /// </summary>
        public void v3m3([CanBeNull] string name, [Fxfb] object tag)
        {
            this.G3mV(name, null, tag, null);
        }

        /// <summary>
        /// Looks up the registry's mapper info for tag on every query rather than once, so a mapper
        /// added to the registry after this call is still found. A query is skipped when the tag is
        /// unknown or when the mapper's key type belongs to a different scope. Otherwise the
        /// factory, typed by the mapper's key and value types through fV6x, builds and offers the
        /// handler.
        /// </summary>
        public void G3mV([CanBeNull] string name, [CanBeNull] string uri, [Fxfb] object tag, [CanBeNull] EventHandler<zVWE> serializationCallback)
        {
            this.R3sN(delegate(object sender, p3n2 query)
            {
                b3S5 registry = query.Context.bS27.D0lm;
                y3Bj mapperInfo = registry.M0qg(tag);
                if (mapperInfo == null)
                {
                    return;
                }
                S3Di scope = Y3DF.l3mi(mapperInfo.KeyType);
                if (scope != S3Di.All && query.Scope != scope)
                {
                    return;
                }
                new TaggedMapperOutputHandlerFactory(registry, name, uri, tag, serializationCallback, new object(), this.outputHandlerCache).fV6x(mapperInfo.KeyType, mapperInfo.ValueType, query);
            });
        }

        /// <summary>
        /// The mapper comes from the query's registry under tag when the handler is first built, so
        /// the registry must hold it with exactly these types by then. If e0qc returns null, t3m0
        /// leaves the mapper unset.
        /// </summary>
        public void l3mg<reyq, VeyO>([CanBeNull] string name, [Fxfb] object tag) where reyq : class
        {
            this.AddOutputHandlerQuery<reyq, VeyO>(MatchesScope<reyq>, delegate(p3n2 query)
            {
                return Y3DF.t3m0<reyq, VeyO>(name, query.Context.bS27.D0lm.e0qc<reyq, VeyO>(tag), null);
            }, new object());
        }

        /// <summary>
        /// Same as m3mP, except the mapper is taken from the query's registry by tag when the
        /// handler is created.
        /// </summary>
        public void L3mS<Yey7, eeyU>([CanBeNull] string name, [CanBeNull] string uri, [Fxfb] object tag, [CanBeNull] EventHandler<zVWE> serializationCallback, z3D6 a) where Yey7 : class
        {
            this.AddOutputHandlerQuery<Yey7, eeyU>(MatchesScope<Yey7>, delegate(p3n2 query)
            {
                M3uL<Yey7, eeyU> handler = new M3uL<Yey7, eeyU>(name)
                {
                    i3uQ = serializationCallback,
                    L3Dq = false,
                    q3u5 = query.Context.bS27.D0lm.e0qc<Yey7, eeyU>(tag)
                };
                handler.k3Dd(uri);
                handler.l3DL(a);
                return handler;
            }, new object());
        }

        /// <summary>
        /// Picks a handler whose value type fixes its writer. For string, int, double, float, bool
        /// or long, NeyI is tested at run time, a handler of that concrete type is created and cast
        /// through object (valid because NeyI is that type), and serializationCallback is ignored.
        /// For example, NeyI = double gives M3uL&lt;QeyN, double&gt; with WriteDoubleValue. Any
        /// other type gets serializationCallback, which may be null.
        /// </summary>
        [Fxfb]
        public static M3uL<QeyN, NeyI> t3m0<QeyN, NeyI>([CanBeNull] string name, [CanBeNull] V3BR<QeyN, NeyI> mapper, [CanBeNull] EventHandler<zVWE> serializationCallback)
        {
            M3uL<QeyN, NeyI> handler;
            if (typeof(string) == typeof(NeyI))
            {
                handler = (M3uL<QeyN, NeyI>)(object)new M3uL<QeyN, string>(name)
                {
                    L3Dq = false,
                    i3uQ = WriteStringValue
                };
            }
            else if (typeof(int) == typeof(NeyI))
            {
                handler = (M3uL<QeyN, NeyI>)(object)new M3uL<QeyN, int>(name)
                {
                    i3uQ = WriteInt32Value
                };
            }
            else if (typeof(double) == typeof(NeyI))
            {
                handler = (M3uL<QeyN, NeyI>)(object)new M3uL<QeyN, double>(name)
                {
                    i3uQ = WriteDoubleValue
                };
            }
            else if (typeof(float) == typeof(NeyI))
            {
                handler = (M3uL<QeyN, NeyI>)(object)new M3uL<QeyN, float>(name)
                {
                    i3uQ = WriteSingleValue
                };
            }
            else if (typeof(bool) == typeof(NeyI))
            {
                handler = (M3uL<QeyN, NeyI>)(object)new M3uL<QeyN, bool>(name)
                {
                    i3uQ = WriteBooleanValue
                };
            }
            else if (typeof(long) == typeof(NeyI))
            {
                handler = (M3uL<QeyN, NeyI>)(object)new M3uL<QeyN, long>(name)
                {
                    i3uQ = WriteInt64Value
                };
            }
            else
            {
                handler = new M3uL<QeyN, NeyI>(name)
                {
                    i3uQ = serializationCallback
                };
            }
            // A null mapper leaves q3u5 unset, so the caller or TaggedMapperOutputHandlerFactory
            // can assign it afterwards.
            if (mapper != null)
            {
                handler.q3u5 = mapper;
            }
            return handler;
        }

        /// <summary>
        /// Non-null strings go through x0y0, and null is passed to r3Dk.R3DA&lt;string&gt;. In both
        /// cases the args are then flagged with vVW0(true).
        /// </summary>
        private static void WriteStringValue(object sender, zVWE args)
        {
            if (args.Item != null)
            {
                args.Context.o0Lm.x0y0((string)args.Item);
            }
            else
            {
                r3Dk.R3DA<string>(args.Context, null);
            }
            args.vVW0(true);
        }

        /// <summary>
        /// XmlConvert produces culture-invariant text, so -42 becomes "-42" whatever the current
        /// culture. An Item that is not a boxed int throws InvalidCastException.
        /// </summary>
        private static void WriteInt32Value(object sender, zVWE args)
        {
            args.Context.o0Lm.C0yG(XmlConvert.ToString((int)args.Item));
            args.vVW0(true);
        }

        /// <summary>
        /// XmlConvert writes 0.5 as "0.5" and infinities as "INF" or "-INF", forms that
        /// ReadDoubleValue accepts.
        /// </summary>
        private static void WriteDoubleValue(object sender, zVWE args)
        {
            args.Context.o0Lm.C0yG(XmlConvert.ToString((double)args.Item));
            args.vVW0(true);
        }

        /// <summary>
        /// Float counterpart, read back by ReadSingleValue.
        /// </summary>
        private static void WriteSingleValue(object sender, zVWE args)
        {
            args.Context.o0Lm.C0yG(XmlConvert.ToString((float)args.Item));
            args.vVW0(true);
        }

        /// <summary>
        /// XmlConvert writes lower-case "true" or "false".
        /// </summary>
        private static void WriteBooleanValue(object sender, zVWE args)
        {
            args.Context.o0Lm.C0yG(XmlConvert.ToString((bool)args.Item));
            args.vVW0(true);
        }

        private static void WriteInt64Value(object sender, zVWE args)
        {
            args.Context.o0Lm.C0yG(XmlConvert.ToString((long)args.Item));
            args.vVW0(true);
        }

        /// <summary>
        /// Wraps a factory in an output handler query. On each query it tests predicate, then
        /// reuses the handler cached under cacheKey during this write or calls factory. A non-null
        /// result is cached and offered; a null result is not cached, so factory runs again on the
        /// next matching query. Because the cache is outputHandlerCache, the query can only run
        /// during a write, after WriteCore has created it.
        /// </summary>
        private void AddOutputHandlerQuery<TKey, TValue>(Predicate<p3n2> predicate, Func<p3n2, M3uL<TKey, TValue>> factory, object cacheKey) where TKey : class
        {
            this.R3sN(delegate(object sender, p3n2 query)
            {
                if (!predicate(query))
                {
                    return;
                }
                w3DD handler;
                if (!this.outputHandlerCache.TryGetValue(cacheKey, out handler))
                {
                    handler = factory(query);
                }
                if (handler == null)
                {
                    return;
                }
                this.outputHandlerCache[cacheKey] = handler;
                query.a3nH(handler);
            });
        }

        /// <summary>
        /// Override point for creating the writer. The default creates a k3zK and configures it in
        /// C0Nq.
        /// </summary>
        [Fxfb]
        protected virtual k3zK k0NC([Fxfb] ox6I graph)
        {
            k3zK writer = new k3zK();
            this.C0Nq(writer, graph);
            return writer;
        }

        /// <summary>
        /// Registration order: properties, services, prefixes and schema locations first; then the
        /// reference query hook, the built-in output handler queries, and the caller's queries
        /// through v0IM; then the built-in serialization handlers, with T0Ie for the caller's
        /// serialization handlers last.
        /// </summary>
        protected virtual void C0Nq([Fxfb] k3zK writer, [Fxfb] ox6I graph)
        {
            this.k0NI(graph, writer);
            this.e0NN(graph, writer);
            this.L0N1(writer);
            this.v0NJ(writer);
            writer.w3z5(this.j3Dt);
            this.w0Nk(graph, writer);
            writer.j3zl(this.v0IM);
            this.X0Nt(graph, writer);
            writer.F3zL(this.T0Ie);
        }

        /// <summary>
        /// Re-raises the writer's written event with this instance as sender.
        /// </summary>
        private void OnWriterWritten(object sender, s3zs args)
        {
            this.w0NO(args);
        }

        protected virtual void w0NO([Fxfb] s3zs args)
        {
            if (this.writtenHandlers != null)
            {
                this.writtenHandlers(this, args);
            }
        }

        /// <summary>
        /// Uses the compare-and-swap add and remove loop described at h3sb; E3sy removes.
        /// </summary>
        public void W3sL(EventHandler<s3zs> a)
        {
            EventHandler<s3zs> current = this.writtenHandlers;
            EventHandler<s3zs> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.writtenHandlers, (EventHandler<s3zs>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void E3sy(EventHandler<s3zs> a)
        {
            EventHandler<s3zs> current = this.writtenHandlers;
            EventHandler<s3zs> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.writtenHandlers, (EventHandler<s3zs>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Re-raises the writer's writing event with this instance as sender.
        /// </summary>
        private void OnWriterWriting(object sender, s3zs args)
        {
            this.i0N7(args);
        }

        protected virtual void i0N7([Fxfb] s3zs args)
        {
            if (this.writingHandlers != null)
            {
                this.writingHandlers(this, args);
            }
        }

        public void u3sl(EventHandler<s3zs> a)
        {
            EventHandler<s3zs> current = this.writingHandlers;
            EventHandler<s3zs> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.writingHandlers, (EventHandler<s3zs>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void P3sr(EventHandler<s3zs> a)
        {
            EventHandler<s3zs> current = this.writingHandlers;
            EventHandler<s3zs> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.writingHandlers, (EventHandler<s3zs>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Writer properties. F0Ni copies every entry into the writer after k0NI's fixed settings,
        /// and e0N2 reads kxfZ.qxfO from here to choose indentation.
        /// </summary>
        [Fxfb]
        public bg7P C3s0
        {
            get
            {
                return this.writeProperties;
            }
            private set
            {
                this.writeProperties = value;
            }
        }

        /// <summary>
        /// Parser properties. x0N6 copies every entry into the parser as the first step of Y0I8.
        /// </summary>
        [Fxfb]
        public bg7P y3sB
        {
            get
            {
                return this.parseProperties;
            }
            private set
            {
                this.parseProperties = value;
            }
        }

        /// <summary>
        /// Creates the serializer context that writer and parser obtain through the E3h9 delegate
        /// stored under kxfZ.WxfY. Each context receives this instance's enumMaps, so enum
        /// conversion uses the same tables. GetService on the context always returns null.
        /// </summary>
        [Fxfb]
        protected internal virtual IValueSerializerContext c0NU([CanBeNull] object instance, [CanBeNull] IContainer container, [CanBeNull] PropertyDescriptor property)
        {
            ValueSerializerContext context = new ValueSerializerContext(instance, container, property);
            context.EnumMaps = this.enumMaps;
            return context;
        }

        /// <summary>
        /// Services offered by the writer: the type mapper from i0Nv, the xmlns prefix provider
        /// from B0Id, an H3z1, this instance and the type information provider. i0Nv and B0Id scan
        /// all loaded assemblies on every write.
        /// </summary>
        protected virtual void e0NN([Fxfb] ox6I graph, [Fxfb] k3zK writer)
        {
            writer.h0CR<AxaI>(this.i0Nv());
            writer.h0CR<Nxa6>(this.B0Id());
            writer.h0CR<f3DX>(new H3z1());
            writer.h0CR<Y3DF>(this);
            writer.h0CR<fVP9>(this.typeInfoProvider);
        }

        /// <summary>
        /// Fixed writer settings; F0Ni runs last, so entries from C3s0 are applied after these.
        /// kxfZ.fxfC is set to true here, and S0NT adds its graph settings handler only when that
        /// key is false. kxfZ.Kxf2 is also set to true; z0Nh checks it before applying the default
        /// port style.
        /// </summary>
        protected virtual void k0NI([Fxfb] ox6I graph, [Fxfb] k3zK writer)
        {
            writer.v0iU(kVPS.oVP8, this.v3sE());
            writer.v0iU(kxfZ.IxfA, true);
            writer.v0iU(kVPS.VVPj, this.v3sE() ? GraphMLSharingPolicy.Always : GraphMLSharingPolicy.Never);
            writer.v0iU(kxfZ.Kxf2, true);
            writer.v0iU(kxfZ.KxfF, true);
            writer.v0iU(kxfZ.WxfY, new E3h9(this.c0NU));
            writer.v0iU(kxfZ.vxfX, "Created by jalsaTro WPF 3.6.0.0");
            writer.v0iU(kxfZ.fxfC, true);
            this.F0Ni(writer);
        }

        /// <summary>
        /// Pushes each C3s0 entry into the writer through WriterPropertyVisitor, with an empty
        /// extra-argument array.
        /// </summary>
        protected virtual void F0Ni([Fxfb] k3zK writer)
        {
            this.C3s0.Tg73(new WriterPropertyVisitor(writer), new object[0]);
        }

        /// <summary>
        /// Pushes each y3sB entry into the parser through ParserPropertyVisitor.
        /// </summary>
        protected virtual void x0N6([Fxfb] u3hF parser)
        {
            this.y3sB.Tg73(new ParserPropertyVisitor(parser), new object[0]);
        }

        /// <summary>
        /// Builds the namespace mapper for one read or write. It adds every loaded assembly, then
        /// the WPF media, core library and this class's assemblies; maps the core collection
        /// namespaces to the primitives markup namespace; maps the Void* styles in the 3.0 common
        /// namespace; and applies the caller's x3mR and j3mb mappings last. Resolve hooks are
        /// attached only if the caller has type or xml-name handlers at this moment.
        /// </summary>
        [CanBeNull]
        protected virtual AxaI i0Nv()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                this.xmlNamespaceMapper.rVwN(assembly);
            }
            this.xmlNamespaceMapper.rVwN(typeof(Brush).Assembly);
            this.xmlNamespaceMapper.rVwN(typeof(char).Assembly);
            this.xmlNamespaceMapper.rVwN(this.GetType().Assembly);
            // System, System.Collections and System.Collections.Generic all map to one XML
            // namespace, so int, ArrayList and List<T> resolve under the same prefix.
            this.xmlNamespaceMapper.VVw7("http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(int).Namespace, typeof(int).Assembly);
            this.xmlNamespaceMapper.VVw7("http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(ArrayList).Namespace, typeof(ArrayList).Assembly);
            this.xmlNamespaceMapper.VVw7("http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(Hashtable).Namespace, typeof(Hashtable).Assembly);
            this.xmlNamespaceMapper.VVw7("http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(List<>).Namespace, typeof(List<>).Assembly);
            this.xmlNamespaceMapper.VVw7("http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(Dictionary<,>).Namespace, typeof(Dictionary<,>).Assembly);
            this.xmlNamespaceMapper.QVwq("http://www.zaldania.com/xml/jalsatro-common/3.0", "VoidNodeStyle", typeof(zaldaNia.Graph.Styles.VoidNodeStyle));
            this.xmlNamespaceMapper.QVwq("http://www.zaldania.com/xml/jalsatro-common/3.0", "VoidLabelStyle", typeof(zaldaNia.Graph.Styles.VoidLabelStyle));
            this.xmlNamespaceMapper.QVwq("http://www.zaldania.com/xml/jalsatro-common/3.0", "VoidEdgeStyle", typeof(zaldaNia.Graph.Styles.VoidEdgeStyle));
            this.xmlNamespaceMapper.QVwq("http://www.zaldania.com/xml/jalsatro-common/3.0", "VoidPortStyle", typeof(zaldaNia.Graph.Styles.VoidPortStyle));
            this.xmlNamespaceMapper.QVwq("http://www.zaldania.com/xml/jalsatro-common/3.0", "VoidStripeStyle", typeof(zaldaNia.Graph.Styles.VoidStripeStyle));
            foreach (KeyValuePair<string, Tuple<string, Assembly>> mapping in this.namespaceMappings)
            {
                this.xmlNamespaceMapper.VVw7(mapping.Key, mapping.Value.Item1, mapping.Value.Item2);
            }
            foreach (KeyValuePair<Tuple<string, string>, Type> mapping in this.typeMappings)
            {
                this.xmlNamespaceMapper.QVwq(mapping.Key.Item1, mapping.Key.Item2, mapping.Value);
            }
            if (this.typeResolveHandlers != null)
            {
                this.xmlNamespaceMapper.a(new EventHandler<wVwp>(this.OnResolveType));
            }
            if (this.xmlNameResolveHandlers != null)
            {
                this.xmlNamespaceMapper.a(new EventHandler<DVxw>(this.OnResolveXmlName));
            }
            return this.xmlNamespaceMapper;
        }

        /// <summary>
        /// A null namespace or tag name is accepted as part of the key. The mapping is used from
        /// the next i0Nv call.
        /// </summary>
        public void j3mb([CanBeNull] string xmlNamespace, [CanBeNull] string tagName, [Fxfb] Type type)
        {
            this.typeMappings[new Tuple<string, string>(xmlNamespace, tagName)] = type;
        }

        /// <summary>
        /// Entries accumulate: two calls with the same values add two entries, and i0Nv replays
        /// both.
        /// </summary>
        public void x3mR([CanBeNull] string xmlNamespace, [Fxfb] string clrNamespaceName, [Fxfb] Assembly assembly)
        {
            this.namespaceMappings.Add(new KeyValuePair<string, Tuple<string, Assembly>>(xmlNamespace, new Tuple<string, Assembly>(clrNamespaceName, assembly)));
        }

        /// <summary>
        /// Passes only the type's namespace and assembly to x3mR, so the result is the same as for
        /// any other type from that namespace and assembly.
        /// </summary>
        public void P3mG([CanBeNull] string xmlNamespace, [Fxfb] Type type)
        {
            this.x3mR(xmlNamespace, type.Namespace, type.Assembly);
        }

        /// <summary>
        /// Adds a type resolve handler. i0Nv connects OnResolveType to the mapper only if this
        /// chain is non-empty when a read or write starts.
        /// </summary>
        public void H3s5(EventHandler<wVwp> a)
        {
            EventHandler<wVwp> current = this.typeResolveHandlers;
            EventHandler<wVwp> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.typeResolveHandlers, (EventHandler<wVwp>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void R3s4(EventHandler<wVwp> a)
        {
            EventHandler<wVwp> current = this.typeResolveHandlers;
            EventHandler<wVwp> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.typeResolveHandlers, (EventHandler<wVwp>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Adds an xml-name resolve handler, subject to the same timing rule as H3s5.
        /// </summary>
        public void v3sQ(EventHandler<DVxw> a)
        {
            EventHandler<DVxw> current = this.xmlNameResolveHandlers;
            EventHandler<DVxw> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.xmlNameResolveHandlers, (EventHandler<DVxw>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void m3sC(EventHandler<DVxw> a)
        {
            EventHandler<DVxw> current = this.xmlNameResolveHandlers;
            EventHandler<DVxw> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.xmlNameResolveHandlers, (EventHandler<DVxw>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Forwards namespace mapper requests to the caller's handlers, stopping once args.TVxg()
        /// is true. It returns silently if the chain has been emptied since i0Nv attached this
        /// method.
        /// </summary>
        private void OnResolveXmlName(object sender, DVxw args)
        {
            if (this.xmlNameResolveHandlers == null)
            {
                return;
            }
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            foreach (Delegate handler in this.xmlNameResolveHandlers.GetInvocationList())
            {
                if (args.TVxg())
                {
                    return;
                }
                ((EventHandler<DVxw>)handler)(this, args);
            }
        }

        /// <summary>
        /// Type resolution counterpart of OnResolveXmlName, stopping once args.XVws() is true.
        /// </summary>
        private void OnResolveType(object sender, wVwp args)
        {
            if (this.typeResolveHandlers == null)
            {
                return;
            }
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            foreach (Delegate handler in this.typeResolveHandlers.GetInvocationList())
            {
                if (args.XVws())
                {
                    return;
                }
                ((EventHandler<wVwp>)handler)(this, args);
            }
        }

        /// <summary>
        /// Indentation defaults to on and is turned off only when C3s0 holds kxfZ.qxfO set to
        /// false. a0NH is called last so subclasses can adjust each created writer.
        /// </summary>
        [Fxfb]
        protected virtual Xxa2 e0N2([Fxfb] TextWriter os)
        {
            bool indent = true;
            if (this.C3s0.Mg7w(kxfZ.qxfO))
            {
                indent = this.C3s0.Mg7E(kxfZ.qxfO);
            }
            Xxa2 xmlWriter = new xVEy(os, indent);
            this.a0NH(xmlWriter);
            return xmlWriter;
        }

        /// <summary>
        /// Stream variant with the same indentation rule, using the caller's encoding.
        /// </summary>
        [Fxfb]
        protected virtual Xxa2 e0N2([Fxfb] Stream os, [Fxfb] Encoding encoding)
        {
            bool indent = true;
            if (this.C3s0.Mg7w(kxfZ.qxfO))
            {
                indent = this.C3s0.Mg7E(kxfZ.qxfO);
            }
            Xxa2 xmlWriter = new xVEy(os, encoding, indent);
            this.a0NH(xmlWriter);
            return xmlWriter;
        }

        /// <summary>
        /// Does nothing here; both e0N2 overloads call it with each newly created writer.
        /// </summary>
        protected virtual void a0NH([Fxfb] Xxa2 writer)
        {
        }

        /// <summary>
        /// Works on a copy, so the default added for the GraphML namespace never enters
        /// schemaLocations itself. It then passes the writeSchemaLocation flag under kxfZ.exfs.
        /// </summary>
        protected virtual void v0NJ([Fxfb] k3zK writer)
        {
            Dictionary<string, string> locations = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> entry in this.schemaLocations)
            {
                locations.Add(entry.Key, entry.Value);
            }
            if (!locations.ContainsKey("http://graphml.graphdrawing.org/xmlns"))
            {
                locations["http://graphml.graphdrawing.org/xmlns"] = "http://www.zaldania.com/xml/schema/graphml.wpf/3.0/ygraphml.xsd";
            }
            writer.v0iU<IDictionary<string, string>>(kxfZ.vxfm, locations);
            writer.v0iU(kxfZ.exfs, this.U3mz());
        }

        /// <summary>
        /// Works on a copy in the same way as v0NJ: the 3.0 common namespace gets the prefix "y"
        /// only when the caller set no prefix for it.
        /// </summary>
        protected virtual void L0N1([Fxfb] k3zK writer)
        {
            Dictionary<string, string> prefixes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> entry in this.namespacePrefixes)
            {
                prefixes.Add(entry.Key, entry.Value);
            }
            if (!prefixes.ContainsKey("http://www.zaldania.com/xml/jalsatro-common/3.0"))
            {
                prefixes["http://www.zaldania.com/xml/jalsatro-common/3.0"] = "y";
            }
            writer.v0iU<IDictionary<string, string>>(kxfZ.axfD, prefixes);
        }

        /// <summary>
        /// Built-in output handler queries, registered in this order after c3pq.m3pO. Each one
        /// checks the query scope and the ignore flags itself.
        /// </summary>
        protected virtual void w0Nk([Fxfb] ox6I graph, [Fxfb] k3zK writer)
        {
            writer.j3zl(c3pq.m3pO);
            writer.j3zl(this.S0NT);
            writer.j3zl(this.M0NA);
            writer.j3zl(this.A0Np);
            writer.j3zl(this.v0NX);
            writer.j3zl(this.y0Nn);
            writer.j3zl(this.u0NF);
            writer.j3zl(this.z0Nh);
            writer.j3zl(this.a0NY);
            writer.j3zl(this.t0ND);
            writer.j3zl(this.t0Nm);
            writer.j3zl(this.z0Ns);
        }

        /// <summary>
        /// Node style output, used when nodes are not in the gxfr flags. The default style is
        /// assigned inside the V0LX callback rather than here, and only when kxfZ.bxf6 is set; L3Dq
        /// becomes true at that point and is false until then. Each node's own style is read
        /// through the mapper.
        /// </summary>
        protected virtual void M0NA([Fxfb] object sender, [Fxfb] p3n2 e)
        {
            if ((e.Context.i0Ln(kxfZ.gxfr) & GraphItemTypes.Node) != GraphItemTypes.Node && e.Scope == S3Di.Node)
            {
                M3uL<INode, Fxkm> handler = new M3uL<INode, Fxkm>("NodeStyle");
                e.Context.V0LX.u0it(delegate(object source, s3zs args)
                {
                    n3E7 nodeDefaults = e.Context.bS27.w0lk;
                    if (!e.Context.i0Ln(kxfZ.bxf6))
                    {
                        return;
                    }
                    handler.X3Dr = nodeDefaults.Style;
                    handler.L3Dq = true;
                });
                handler.q3u5 = kVWa.HVWf<INode, Fxkm>(node => node.Style);
                handler.L3Dq = false;
                handler.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/NodeStyle");
                e.a3nH(handler);
            }
        }

        /// <summary>
        /// Adds the graph settings handler to graph-scope queries only when kxfZ.fxfC is false;
        /// k0NI stores true under that key.
        /// </summary>
        protected virtual void S0NT([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            if (!e.Context.i0Ln(kxfZ.fxfC))
            {
                if (e.Scope == S3Di.Graph)
                {
                    e.a3nH(new GraphSettingsOutputHandler());
                }
            }
        }

        /// <summary>
        /// Offers the per-write user tags handler to every scope except Graphml. The handler's D0NG
        /// then decides per item.
        /// </summary>
        protected virtual void A0Np([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            if (e.Scope != S3Di.Graphml)
            {
                e.a3nH(this.userTagsHandler);
            }
        }

        /// <summary>
        /// Writes node layouts as RectD values built by mxor.cxoI, unless nodes are in the Gxf5
        /// flags. WriteGeometryPrimitive turns those values into RectD elements.
        /// </summary>
        protected virtual void v0NX([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            if ((e.Context.i0Ln(kxfZ.Gxf5) & GraphItemTypes.Node) != GraphItemTypes.Node && e.Scope == S3Di.Node)
            {
                M3uL<INode, RectD> handler = new M3uL<INode, RectD>("NodeGeometry")
                {
                    q3u5 = kVWa.HVWf<INode, RectD>(node => mxor.cxoI(node.Layout)),
                    L3Dq = false
                };
                handler.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/NodeGeometry");
                e.a3nH(handler);
            }
        }

        /// <summary>
        /// Node, edge and port label output all use AddLabelOutputHandler, each with its own label
        /// type flag, scope and key name.
        /// </summary>
        protected virtual void t0ND([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            Y3DF.AddLabelOutputHandler<INode>(e, GraphItemTypes.NodeLabel, S3Di.Node, "NodeLabels");
        }

        protected virtual void t0Nm([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            Y3DF.AddLabelOutputHandler<txO9>(e, GraphItemTypes.EdgeLabel, S3Di.Edge, "EdgeLabels");
        }

        protected virtual void z0Ns([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            Y3DF.AddLabelOutputHandler<YxZ2>(e, GraphItemTypes.PortLabel, S3Di.Port, "PortLabels");
        }

        /// <summary>
        /// Adds a labels handler when labelType is not in the Mxfo flags and the query scope
        /// matches. The URI is the 2.0 common namespace followed by "/" and the name, so it ends in
        /// "/NodeLabels" for nodes.
        /// </summary>
        private static void AddLabelOutputHandler<TOwner>(p3n2 query, GraphItemTypes labelType, S3Di scope, string name) where TOwner : zxZu
        {
            if ((query.Context.i0Ln(kxfZ.Mxfo) & labelType) != labelType && query.Scope == scope)
            {
                LabelsOutputHandler<TOwner> handler = new LabelsOutputHandler<TOwner>(name);
                handler.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/" + name);
                query.a3nH(handler);
            }
        }

        /// <summary>
        /// Edge counterpart of M0NA: the default edge style is set in the V0LX callback only when
        /// kxfZ.Lxfv is set.
        /// </summary>
        protected virtual void y0Nn([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            if ((e.Context.i0Ln(kxfZ.gxfr) & GraphItemTypes.Edge) != GraphItemTypes.Edge && e.Scope == S3Di.Edge)
            {
                M3uL<txO9, ExDs> handler = new M3uL<txO9, ExDs>("EdgeStyle");
                e.Context.V0LX.u0it(delegate(object source, s3zs args)
                {
                    r3EJ edgeDefaults = e.Context.bS27.M0lp;
                    if (!e.Context.i0Ln(kxfZ.Lxfv))
                    {
                        return;
                    }
                    handler.X3Dr = edgeDefaults.Style;
                    handler.L3Dq = true;
                });
                handler.q3u5 = kVWa.HVWf<txO9, ExDs>(edge => edge.Style);
                handler.L3Dq = false;
                handler.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/EdgeStyle");
                e.a3nH(handler);
            }
        }

        /// <summary>
        /// Bends are skipped when edges or bends are in the Gxf5 flags, or bends are in the Mxfo
        /// flags. Otherwise edge queries get a BendsOutputHandler.
        /// </summary>
        protected virtual void u0NF([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            bool ignored = (e.Context.i0Ln(kxfZ.Gxf5) & GraphItemTypes.Edge) == GraphItemTypes.Edge
                || (e.Context.i0Ln(kxfZ.Gxf5) & GraphItemTypes.Bend) == GraphItemTypes.Bend
                || (e.Context.i0Ln(kxfZ.Mxfo) & GraphItemTypes.Bend) == GraphItemTypes.Bend;
            if (!ignored && e.Scope == S3Di.Edge)
            {
                BendsOutputHandler handler = new BendsOutputHandler("EdgeGeometry");
                handler.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/EdgeGeometry");
                e.a3nH(handler);
            }
        }

        /// <summary>
        /// Port style, handled as in M0NA but taking defaults from the node defaults' Ports and
        /// gated by kxfZ.Kxf2.
        /// </summary>
        protected virtual void z0Nh([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            if ((e.Context.i0Ln(kxfZ.gxfr) & GraphItemTypes.Port) != GraphItemTypes.Port && e.Scope == S3Di.Port)
            {
                M3uL<YxZ2, uxZs> handler = new M3uL<YxZ2, uxZs>("PortStyle");
                e.Context.V0LX.u0it(delegate(object source, s3zs args)
                {
                    e3EU portDefaults = e.Context.bS27.w0lk.Ports;
                    if (!e.Context.i0Ln(kxfZ.Kxf2))
                    {
                        return;
                    }
                    handler.X3Dr = portDefaults.Style;
                    handler.L3Dq = true;
                });
                handler.q3u5 = kVWa.HVWf<YxZ2, uxZs>(port => port.Style);
                handler.L3Dq = false;
                handler.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/PortStyle");
                e.a3nH(handler);
            }
        }

        /// <summary>
        /// Unlike the style handlers, this reads the default location parameter from the node
        /// defaults' Ports immediately and sets L3Dq to true from the start.
        /// </summary>
        protected virtual void a0NY([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            if ((e.Context.i0Ln(kxfZ.Gxf5) & GraphItemTypes.Port) != GraphItemTypes.Port && e.Scope == S3Di.Port)
            {
                M3uL<YxZ2, fxZm> handler = new M3uL<YxZ2, fxZm>("PortLocationParameter");
                handler.q3u5 = kVWa.HVWf<YxZ2, fxZm>(port => port.m0yL);
                handler.X3Dr = e.Context.bS27.w0lk.Ports.LocationParameter;
                handler.L3Dq = true;
                handler.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/PortLocationParameter");
                e.a3nH(handler);
            }
        }

        /// <summary>
        /// Built-in serialization handlers in registration order. The static member registry is
        /// told which classes hold static Pen and SolidColorBrush instances before it is offered as
        /// a service. WriteStaticMember, WriteGeometryPrimitive and v0I0 are registered last.
        /// </summary>
        protected virtual void X0Nt([Fxfb] ox6I graph, [Fxfb] k3zK writer)
        {
            writer.F3zL(this.X0I3);
            writer.F3zL(this.G0Ix);
            writer.F3zL(this.S0IV);
            writer.F3zL(WriteMapperEntry);
            writer.F3zL(this.r0IW);
            writer.F3zL(this.T0IP);
            writer.F3zL(this.j0IE);
            writer.F3zL(this.m0Nu);
            writer.F3zL(this.l0Nz);
            writer.F3zL(this.l0Ig);
            writer.F3zL(this.l0IS);
            writer.F3zL(this.B0Ic);
            writer.F3zL(this.O0Iw);
            this.staticMemberRegistry.VVPL(typeof(Pen), new Type[]
            {
                typeof(zaldaNia.Controls.Pens)
            });
            this.staticMemberRegistry.VVPL(typeof(SolidColorBrush), new Type[]
            {
                typeof(System.Windows.Media.Brushes)
            });
            writer.h0CR<QVPd>(this.staticMemberRegistry);
            writer.F3zL(this.WriteStaticMember);
            writer.F3zL(this.WriteGeometryPrimitive);
            writer.F3zL(this.v0I0);
        }

        /// <summary>
        /// Null items become a NullExtension through KVWc. For an item the registry recognises, any
        /// zVWI reference handler is notified through l06M, and a StaticExtension naming the
        /// registry's Property is written instead of the object. Other items are left for later
        /// handlers.
        /// </summary>
        private void WriteStaticMember(object sender, zVWE args)
        {
            object item = args.Item;
            exai context = args.Context;
            QVPd registry = PxaH.ixa1<QVPd>(context);
            if (item == null)
            {
                args.KVWc(new zaldaNia.Markup.Primitives.NullExtension(), typeof(MarkupExtension));
                return;
            }
            if (registry.bVPZ(item))
            {
                Property property = registry.WVPy(item);
                zVWI referenceHandler = PxaH.TxaJ<zVWI>(context);
                if (referenceHandler != null)
                {
                    referenceHandler.l06M(context, item);
                }
                zaldaNia.Markup.Primitives.StaticExtension staticExtension = new zaldaNia.Markup.Primitives.StaticExtension(property.gxab, property.Name);
                args.KVWc(staticExtension, typeof(MarkupExtension));
            }
        }

        /// <summary>
        /// Writes the four geometry value types as elements with invariant number attributes. The
        /// type test is exact, and nothing happens once the args already report cVWS().
        /// </summary>
        private void WriteGeometryPrimitive([CanBeNull] object sender, [Fxfb] zVWE args)
        {
            if (!args.cVWS())
            {
                object item = args.Item;
                Type type = item.GetType();
                if (type == typeof(RectD))
                {
                    this.WriteRect(args.Context, (RectD)item);
                    args.vVW0(true);
                }
                else if (type == typeof(PointD))
                {
                    this.WritePoint(args.Context, (PointD)item);
                    args.vVW0(true);
                }
                else if (type == typeof(InsetsD))
                {
                    this.WriteInsets(args.Context, (InsetsD)item);
                    args.vVW0(true);
                }
                else if (type == typeof(SizeD))
                {
                    this.WriteSize(args.Context, (SizeD)item);
                    args.vVW0(true);
                }
            }
        }

        /// <summary>
        /// Writes a SizeD element in the 3.0 common namespace with Width and Height attributes, for
        /// example Width="10" Height="2.5". The prefix comes from the Nxa6 service and is null when
        /// no loaded assembly declares one for that namespace.
        /// </summary>
        private void WriteSize(exai context, SizeD size)
        {
            string prefix = PxaH.ixa1<Nxa6>(context).t0Lh("http://www.zaldania.com/xml/jalsatro-common/3.0");
            K3zz.UVWW(K3zz.UVWW(context.o0Lm.N0y3(prefix, "SizeD", "http://www.zaldania.com/xml/jalsatro-common/3.0"), "Width", XmlConvert.ToString(size.Width)), "Height", XmlConvert.ToString(size.Height)).Y0ye();
        }

        /// <summary>
        /// Same pattern with Left, Top, Right and Bottom, which ReadGeometryPrimitive reads back in
        /// that order.
        /// </summary>
        private void WriteInsets(exai context, InsetsD insets)
        {
            string prefix = PxaH.ixa1<Nxa6>(context).t0Lh("http://www.zaldania.com/xml/jalsatro-common/3.0");
            K3zz.UVWW(K3zz.UVWW(K3zz.UVWW(K3zz.UVWW(context.o0Lm.N0y3(prefix, "InsetsD", "http://www.zaldania.com/xml/jalsatro-common/3.0"), "Left", XmlConvert.ToString(insets.Left)), "Top", XmlConvert.ToString(insets.Top)), "Right", XmlConvert.ToString(insets.Right)), "Bottom", XmlConvert.ToString(insets.Bottom)).Y0ye();
        }

        /// <summary>
        /// PointD(3, 4.5) becomes a PointD element with X="3" and Y="4.5".
        /// </summary>
        private void WritePoint(exai context, PointD point)
        {
            string prefix = PxaH.ixa1<Nxa6>(context).t0Lh("http://www.zaldania.com/xml/jalsatro-common/3.0");
            K3zz.UVWW(K3zz.UVWW(context.o0Lm.N0y3(prefix, "PointD", "http://www.zaldania.com/xml/jalsatro-common/3.0"), "X", XmlConvert.ToString(point.X)), "Y", XmlConvert.ToString(point.Y)).Y0ye();
        }

        /// <summary>
        /// Writes X, Y, Width and Height. ReadGeometryPrimitive reads any missing attribute back as
        /// 0.
        /// </summary>
        private void WriteRect(exai context, RectD rect)
        {
            string prefix = PxaH.ixa1<Nxa6>(context).t0Lh("http://www.zaldania.com/xml/jalsatro-common/3.0");
            K3zz.UVWW(K3zz.UVWW(K3zz.UVWW(K3zz.UVWW(context.o0Lm.N0y3(prefix, "RectD", "http://www.zaldania.com/xml/jalsatro-common/3.0"), "X", XmlConvert.ToString(rect.X)), "Y", XmlConvert.ToString(rect.Y)), "Width", XmlConvert.ToString(rect.Width)), "Height", XmlConvert.ToString(rect.Height)).Y0ye();
        }

        /// <summary>
        /// Writes any IConvertible, strings included, in invariant culture. A wrapping element
        /// named by the type mapper is written when kxfZ.bxfi is set or the declared type jVWg
        /// differs from the runtime type. For example, an int 5 stored where object is declared
        /// becomes a type element containing "5", while an int where int is declared is written as
        /// bare text.
        /// </summary>
        protected virtual void m0Nu([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            IConvertible convertible = e.Item as IConvertible;
            if (convertible != null)
            {
                bool writeElement = e.Context.i0Ln(kxfZ.bxfi) || e.jVWg != e.Item.GetType();
                if (writeElement)
                {
                    XName name = PxaH.ixa1<AxaI>(e.Context).GetName(e.Context, convertible.GetType());
                    string namespaceName = name.NamespaceName;
                    string prefix = cg7X.rg7t(e.Context, namespaceName);
                    e.hVWR.N0y3(prefix, name.LocalName, namespaceName);
                    cg7X.fg7m(e.Context, convertible.GetType());
                }
                // OgU3 is applied before the whitespace test, so the test sees the transformed
                // text.
                string text = cg7X.OgU3(convertible.ToString(CultureInfo.InvariantCulture));
                if (Y3DF.W3nS.IsMatch(text))
                {
                    e.hVWR.x0y0(text);
                }
                else
                {
                    e.hVWR.C0yG(text);
                }
                // Closes the element only if it was opened above.
                if (writeElement)
                {
                    e.hVWR.Y0ye();
                }
                e.vVW0(true);
            }
        }

        /// <summary>
        /// Writes enums through xVwM with the shared enumMaps, wrapping them in a type element by
        /// the same rule as m0Nu. When conversion yields null or empty text, the handler returns
        /// without flagging the args, leaving the value to later handlers.
        /// </summary>
        protected virtual void l0Nz([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            if (!e.cVWS() && e.Item != null && e.Item.GetType().IsEnum)
            {
                Type type = e.Item.GetType();
                bool writeElement = e.Context.i0Ln(kxfZ.bxfi) || e.jVWg != type;
                string text = new xVwM(type, this.enumMaps.NameValues, this.enumMaps.ValueNames, this.enumMaps.AlternateNameValues).ConvertToString(e.Item, new wVcy(e.Context));
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                if (writeElement)
                {
                    XName name = PxaH.ixa1<AxaI>(e.Context).GetName(e.Context, type);
                    string namespaceName = name.NamespaceName;
                    string prefix = cg7X.rg7t(e.Context, namespaceName);
                    e.hVWR.N0y3(prefix, name.LocalName, namespaceName);
                }
                if (W3nS.IsMatch(text))
                {
                    e.hVWR.x0y0(text);
                }
                else
                {
                    e.hVWR.C0yG(text);
                }
                if (writeElement)
                {
                    e.hVWR.Y0ye();
                }
                e.vVW0(true);
            }
        }

        /// <summary>
        /// Writes a reference entry as a key and a value. String keys are written as they are, and
        /// primitive, enum or IConvertible keys as invariant strings (3 becomes "3"). Other keys go
        /// through aVEg with their type and the context. The value is written with its declared
        /// value type.
        /// </summary>
        private static void WriteMapperEntry([CanBeNull] object sender, [Fxfb] zVWE args)
        {
            ReferenceEntryData entry = args.Item as ReferenceEntryData;
            if (entry != null)
            {
                object value = entry.GetValue();
                M3ui entryWriter = new M3ui(args.Context);
                if (entry.GetKeyType() == typeof(string))
                {
                    entryWriter.o3u2(new aVEg(args.hVWR, (string)entry.GetKey()));
                }
                else if (entry.GetKeyType().IsPrimitive || entry.GetKeyType().IsEnum || typeof(IConvertible).IsAssignableFrom(entry.GetKeyType()))
                {
                    string text = ((IConvertible)entry.GetKey()).ToString(CultureInfo.InvariantCulture);
                    entryWriter.o3u2(new aVEg(args.hVWR, text));
                }
                else
                {
                    entryWriter.o3u2(new aVEg(args.hVWR, entry.GetKeyType(), entry.GetKey(), args.Context));
                }
                r3Dk.A3DT(entryWriter, value, entry.GetValueType());
                args.vVW0(true);
            }
        }

        /// <summary>
        /// Writes bVWH items as a GraphMLReferenceExtension whose resource key is pSYW, instead of
        /// the referenced content.
        /// </summary>
        protected virtual void r0IW([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            bVWH reference = e.Item as bVWH;
            if (reference != null)
            {
                cg7X.CgUM.Eg7D(e.Context, new GraphMLReferenceExtension
                {
                    ResourceKey = reference.pSYW
                });
                e.vVW0(true);
            }
        }

        /// <summary>
        /// Writes a non-string sequence as a ListExtension only when its type lacks a public
        /// parameterless constructor or is not publicly visible. A public List&lt;int&gt; is left
        /// for other handlers, while a collection type nested inside an internal class is wrapped.
        /// </summary>
        protected virtual void T0IP([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            if (e.Item is IEnumerable && !(e.Item is string))
            {
                ConstructorInfo constructorInfo = e.Item.GetType().GetConstructor(new Type[0]);
                if (constructorInfo != null && constructorInfo.IsPublic && Y3DF.IsPubliclyVisible(constructorInfo.DeclaringType))
                {
                    return;
                }
                zaldaNia.Markup.Primitives.ListExtension listExtension = new zaldaNia.Markup.Primitives.ListExtension((IEnumerable)e.Item);
                r3Dk.a3Dp(e.Context, e.Item, listExtension);
                e.vVW0(true);
            }
        }

        /// <summary>
        /// True for public top-level types, and for public nested types whose declaring types all
        /// pass the same test. A public Inner nested in an internal Outer gives false.
        /// </summary>
        private static bool IsPubliclyVisible([Fxfb] Type type)
        {
            if (type.IsPublic)
            {
                return true;
            }
            if (type.IsNestedPublic)
            {
                if (type.DeclaringType != null)
                {
                    return Y3DF.IsPubliclyVisible(type.DeclaringType);
                }
            }
            return false;
        }

        /// <summary>
        /// Arrays of any element type become an ArrayExtension holding the array.
        /// </summary>
        protected virtual void j0IE([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            if (e.Item != null)
            {
                if (e.Item.GetType().IsArray)
                {
                    zaldaNia.Markup.Primitives.ArrayExtension arrayExtension = new zaldaNia.Markup.Primitives.ArrayExtension((Array)e.Item);
                    r3Dk.a3Dp(e.Context, e.Item, arrayExtension);
                    e.vVW0(true);
                }
            }
        }

        /// <summary>
        /// System.Type values are written as a TypeExtension wrapping the type.
        /// </summary>
        protected virtual void B0Ic([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            Type item = e.Item as Type;
            if (item != (Type)null)
            {
                zaldaNia.Markup.Primitives.TypeExtension typeExtension = new zaldaNia.Markup.Primitives.TypeExtension();
                typeExtension.Type = item;
                r3Dk.a3Dp(e.Context, item, typeExtension);
                e.vVW0(true);
            }
        }

        /// <summary>
        /// Writes an existing TypeExtension as a Type element, in the namespace the type mapper
        /// assigns to TypeExtension, with a TypeName attribute. An explicit TypeName is used as it
        /// is; otherwise the Type is converted with TxfM.
        /// </summary>
        protected virtual void O0Iw([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            zaldaNia.Markup.Primitives.TypeExtension typeExtension = e.Item as zaldaNia.Markup.Primitives.TypeExtension;
            if (typeExtension != null)
            {
                exai context = e.Context;
                Xxa2 xmlWriter = e.hVWR;
                string namespaceName = PxaH.ixa1<AxaI>(context).GetName(context, typeof(zaldaNia.Markup.Primitives.TypeExtension)).NamespaceName;
                xmlWriter.N0y3("Type", namespaceName);
                ValueSerializer valueSerializer = new TxfM();
                string text = typeExtension.TypeName ?? valueSerializer.ConvertToString(typeExtension.Type, new wVcy(context)
                {
                    Instance = e.Item
                });
                K3zz.UVWW(xmlWriter, "TypeName", text);
                xmlWriter.Y0ye();
                e.vVW0(true);
            }
        }

        /// <summary>
        /// Items for which Pxam.Jxfc yields a markup extension are written as that extension.
        /// </summary>
        protected virtual void G0Ix([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            object item = e.Item;
            if (item != null)
            {
                MarkupExtension markupExtension = Pxam.Jxfc(e.Context, item);
                if (markupExtension != null)
                {
                    r3Dk.a3Dp(e.Context, item, markupExtension);
                    e.vVW0(true);
                }
            }
        }

        /// <summary>
        /// Passes items whose runtime type is public at top level to cg7X.CgUM.Eg7D. Nested public
        /// types fail Type.IsPublic, so this handler does not take them.
        /// </summary>
        protected virtual void X0I3([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            if (e.Item != null)
            {
                if (e.Item.GetType().IsPublic)
                {
                    cg7X.CgUM.Eg7D(e.Context, e.Item);
                    e.vVW0(true);
                }
            }
        }

        /// <summary>
        /// Writes WPF content through XamlWriter: templates, framework elements, and types in
        /// namespaces starting with "System.Windows.". System.Windows.Media.Brush qualifies, but
        /// System.Windows.Point does not, because its namespace has no trailing part. Any failure
        /// is wrapped in rgUB.
        /// </summary>
        protected virtual void S0IV([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            if (e.Item != null)
            {
                string namespaceName = e.Item.GetType().Namespace;
                if (e.Item is FrameworkTemplate || e.Item is FrameworkElement || (namespaceName != null && namespaceName.StartsWith("System.Windows.")))
                {
                    exai context = e.Context;
                    object item = e.Item;
                    try
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        // XamlWriter output is wrapped in a Container element here, and only its
                        // first child is kept below.
                        XmlWriter xmlWriter = XmlWriter.Create(stringBuilder);
                        xmlWriter.WriteStartElement("Container");
                        // Replaces the item with the markup extension from Jxfc when there is one.
                        item = (object)Pxam.Jxfc(context, item) ?? item;
                        XamlDesignerSerializationManager serializationManager = new XamlDesignerSerializationManager(xmlWriter)
                        {
                            XamlWriterMode = XamlWriterMode.Expression
                        };
                        if (item != null)
                        {
                            XamlWriter.Save(item, serializationManager);
                            xmlWriter.WriteEndDocument();
                            xmlWriter.Close();
                            XDocument xDocument = XDocument.Load(new StringReader(stringBuilder.ToString()));
                            bool frozen = false;
                            Freezable freezable = item as Freezable;
                            // Frozen Freezables get the presentation-options Freeze attribute set
                            // to true, so the frozen state is part of the written element.
                            if (freezable != null && freezable.IsFrozen)
                            {
                                frozen = true;
                            }
                            XElement xElement = xDocument.Root.FirstNode as XElement;
                            if (frozen)
                            {
                                XNamespace optionsNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
                                xElement.SetAttributeValue(optionsNamespace + "Freeze", XmlConvert.ToString(true));
                            }
                            xDocument = new XDocument(new object[]
                            {
                                xElement
                            });
                            // The isolated element is written as a whole document into the output
                            // through H0yg.
                            context.o0Lm.H0yg(xDocument);
                        }
                    }
                    catch (Exception innerException)
                    {
                        throw new rgUB("Error writing XAML Content", innerException);
                    }
                    e.vVW0(true);
                }
            }
        }

        /// <summary>
        /// Image sources that ImageSourceExtension.gV1w can turn into a string are written as an
        /// ImageSourceExtension with that Source. Other image sources are left for later handlers.
        /// </summary>
        protected virtual void l0Ig([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            ImageSource imageSource = e.Item as ImageSource;
            if (imageSource != null)
            {
                wVcy serializerContext = new wVcy(e.Context);
                if (ImageSourceExtension.gV1w.CanConvertToString(imageSource, serializerContext))
                {
                    string source = ImageSourceExtension.gV1w.ConvertToString(imageSource, serializerContext);
                    ImageSourceExtension imageSourceExtension = new ImageSourceExtension();
                    imageSourceExtension.Source = source;
                    r3Dk.a3Dp(e.Context, e.Item, imageSourceExtension);
                    e.vVW0(true);
                }
            }
        }

        /// <summary>
        /// Typefaces are written as a TypefaceExtension built from the typeface.
        /// </summary>
        protected virtual void l0IS([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            Typeface typeface = e.Item as Typeface;
            if (typeface != null)
            {
                r3Dk.a3Dp(e.Context, e.Item, new TypefaceExtension(typeface));
                e.vVW0(true);
            }
        }

        /// <summary>
        /// Fallback for null items, registered last among the built-in handlers.
        /// </summary>
        protected virtual void v0I0([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            if (e.Item == null)
            {
                e.KVWc(new zaldaNia.Markup.Primitives.NullExtension(), typeof(MarkupExtension));
            }
        }

        /// <summary>
        /// Runs the caller's serialization handlers. C0Nq registers this after all built-in ones.
        /// </summary>
        protected virtual void T0Ie([CanBeNull] object sender, [Fxfb] zVWE e)
        {
            this.p0IB(e);
        }

        /// <summary>
        /// Runs the caller's output handler queries. C0Nq registers this after the built-in queries
        /// from w0Nk.
        /// </summary>
        protected virtual void v0IM([CanBeNull] object sender, [Fxfb] p3n2 e)
        {
            this.U0Ib(e);
        }

        /// <summary>
        /// Places the new handler before the existing ones (Delegate.Combine(a, existing)), so the
        /// most recently added handler runs first in p0IB and can pre-empt earlier ones.
        /// </summary>
        public void y3sO(EventHandler<zVWE> a)
        {
            this.serializationHandlers = (EventHandler<zVWE>)Delegate.Combine(a, this.serializationHandlers);
        }

        /// <summary>
        /// Plain -= removal, which removes the last occurrence of a if present.
        /// </summary>
        public void H3s7(EventHandler<zVWE> a)
        {
            this.serializationHandlers -= a;
        }

        /// <summary>
        /// Also prepends, so later output handler queries, including those added by
        /// AddOutputHandlerQuery and G3mV, run before earlier ones.
        /// </summary>
        public void R3sN(EventHandler<p3n2> a)
        {
            this.outputHandlerQueries = (EventHandler<p3n2>)Delegate.Combine(a, this.outputHandlerQueries);
        }

        public void D3sI(EventHandler<p3n2> a)
        {
            this.outputHandlerQueries -= a;
        }

        /// <summary>
        /// Calls handlers in chain order, newest first, and stops after the first one that leaves
        /// args.cVWS() true.
        /// </summary>
        protected virtual void p0IB([Fxfb] zVWE args)
        {
            if (this.serializationHandlers == null)
            {
                return;
            }
            Delegate[] invocationList = this.serializationHandlers.GetInvocationList();
            for (int i = 0; i < invocationList.Length; i++)
            {
                ((EventHandler<zVWE>)invocationList[i])(this, args);
                if (args.cVWS())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Invokes the whole query chain, so every handler sees every query.
        /// </summary>
        protected virtual void U0Ib([Fxfb] p3n2 args)
        {
            if (this.outputHandlerQueries != null)
            {
                this.outputHandlerQueries.Invoke(this, args);
            }
        }

        /// <summary>
        /// Each y0IR overload checks its source and the graph for null, then passes ReadCore a
        /// closure over the source. Only the P0i4 overload that the closure calls differs.
        /// </summary>
        public virtual void y0IR([Fxfb] ox6I graph, [Fxfb] Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            this.ReadCore(graph, delegate(ox6I targetGraph, u3hF parser, z3F7 graphBuilder)
            {
                parser.P0i4(targetGraph, stream, graphBuilder);
            });
        }

        public virtual void y0IR([Fxfb] ox6I graph, [Fxfb] XDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            this.ReadCore(graph, delegate(ox6I targetGraph, u3hF parser, z3F7 graphBuilder)
            {
                parser.P0i4(targetGraph, document, graphBuilder);
            });
        }

        public virtual void y0IR([Fxfb] ox6I graph, [Fxfb] TextReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            this.ReadCore(graph, delegate(ox6I targetGraph, u3hF parser, z3F7 graphBuilder)
            {
                parser.P0i4(targetGraph, reader, graphBuilder);
            });
        }

        /// <summary>
        /// The file itself is opened by parser.P0i4, not here.
        /// </summary>
        public virtual void y0IR([Fxfb] ox6I graph, [Fxfb] string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            this.ReadCore(graph, delegate(ox6I targetGraph, u3hF parser, z3F7 graphBuilder)
            {
                parser.P0i4(targetGraph, filename, graphBuilder);
            });
        }

        /// <summary>
        /// Shared read path, mirroring WriteCore: a folding view is replaced by its b0C9.Q3g8
        /// graph, which is then cleared when n3sx() is true and filled. Clearing happens after the
        /// parser is built, so an exception from q0Ij leaves the graph unchanged. c3pq.E3pp is set
        /// before v0IK runs as the last argument, which lets v0IK see the W3xJ.
        /// </summary>
        private void ReadCore([Fxfb] ox6I graph, ReadAction readAction)
        {
            o3Ps foldingView = PxaH.TxaJ<o3Ps>(graph);
            if (foldingView != null)
            {
                graph = foldingView.b0C9.Q3g8;
            }
            u3hF parser = this.q0Ij(graph);
            parser.p3Y3(this.OnParserParsing);
            parser.G3Yc(this.OnParserParsed);
            if (this.n3sx())
            {
                Xx6i.Lx66(graph);
            }
            if (foldingView != null)
            {
                parser.B0iQ(c3pq.c3p6, foldingView);
                parser.B0iQ(c3pq.E3pp, foldingView.b0C9);
            }
            else
            {
                parser.B0iQ(c3pq.E3pp, PxaH.TxaJ<W3xJ>(graph));
            }
            // Same serializer context factory as on write, so enums are read with the shared
            // enumMaps.
            parser.B0iQ(kxfZ.WxfY, new E3h9(this.c0NU));
            readAction(graph, parser, this.v0IK(parser, graph));
        }

        /// <summary>
        /// Input counterpart of t3m0. A caller callback wins over everything. Otherwise string gets
        /// a plain handler; int, double, float, bool and long get an XmlConvert reader with
        /// a3ta(true); any other type gets a plain handler. The cast through object is valid
        /// because the run-time type check matched. For example, BeyH = bool with no callback gives
        /// ReadBooleanValue.
        /// </summary>
        [Fxfb]
        public static S3tM<cey2, BeyH> J3m5<cey2, BeyH>([CanBeNull] V3BR<cey2, BeyH> mapper, [CanBeNull] EventHandler<E3tC> deserializationCallback) where cey2 : class
        {
            S3tM<cey2, BeyH> handler;
            if (deserializationCallback != null)
            {
                handler = new S3tM<cey2, BeyH>(deserializationCallback, (Type)null);
            }
            else if (typeof(string) == typeof(BeyH))
            {
                handler = (S3tM<cey2, BeyH>)(object)new S3tM<cey2, string>();
            }
            else if (typeof(int) == typeof(BeyH))
            {
                S3tM<cey2, int> intHandler = new S3tM<cey2, int>(new EventHandler<E3tC>(ReadInt32Value), (Type)null);
                intHandler.a3ta(true);
                handler = (S3tM<cey2, BeyH>)(object)intHandler;
            }
            else if (typeof(double) == typeof(BeyH))
            {
                S3tM<cey2, double> doubleHandler = new S3tM<cey2, double>(new EventHandler<E3tC>(ReadDoubleValue), (Type)null);
                doubleHandler.a3ta(true);
                handler = (S3tM<cey2, BeyH>)(object)doubleHandler;
            }
            else if (typeof(float) == typeof(BeyH))
            {
                S3tM<cey2, float> floatHandler = new S3tM<cey2, float>(new EventHandler<E3tC>(ReadSingleValue), (Type)null);
                floatHandler.a3ta(true);
                handler = (S3tM<cey2, BeyH>)(object)floatHandler;
            }
            else if (typeof(bool) == typeof(BeyH))
            {
                S3tM<cey2, bool> boolHandler = new S3tM<cey2, bool>(new EventHandler<E3tC>(ReadBooleanValue), (Type)null);
                boolHandler.a3ta(true);
                handler = (S3tM<cey2, BeyH>)(object)boolHandler;
            }
            else if (typeof(long) == typeof(BeyH))
            {
                S3tM<cey2, long> longHandler = new S3tM<cey2, long>(new EventHandler<E3tC>(ReadInt64Value), (Type)null);
                longHandler.a3ta(true);
                handler = (S3tM<cey2, BeyH>)(object)longHandler;
            }
            else
            {
                handler = new S3tM<cey2, BeyH>();
            }
            if (mapper != null)
            {
                handler.Y3tR = mapper;
            }
            return handler;
        }

        /// <summary>
        /// Reads the element text through a3pt.l3X0 and parses it invariantly. Malformed text such
        /// as "1.0" for an int makes XmlConvert throw FormatException.
        /// </summary>
        private static void ReadInt32Value(object sender, E3tC args)
        {
            args.L3tN = XmlConvert.ToInt32(a3pt.l3X0((XElement)args.E3t1));
        }

        /// <summary>
        /// Accepts the forms WriteDoubleValue produces, including "INF" and "NaN".
        /// </summary>
        private static void ReadDoubleValue(object sender, E3tC args)
        {
            args.L3tN = XmlConvert.ToDouble(a3pt.l3X0((XElement)args.E3t1));
        }

        private static void ReadSingleValue(object sender, E3tC args)
        {
            args.L3tN = XmlConvert.ToSingle(a3pt.l3X0((XElement)args.E3t1));
        }

        /// <summary>
        /// XmlConvert.ToBoolean accepts "true", "false", "1" and "0".
        /// </summary>
        private static void ReadBooleanValue(object sender, E3tC args)
        {
            args.L3tN = XmlConvert.ToBoolean(a3pt.l3X0((XElement)args.E3t1));
        }

        private static void ReadInt64Value(object sender, E3tC args)
        {
            args.L3tN = XmlConvert.ToInt64(a3pt.l3X0((XElement)args.E3t1));
        }

        /// <summary>
        /// Matches keys by attr.name alone, with any attr.type. Unlike f3mx, it does not skip
        /// queries already handled.
        /// </summary>
        public void L3m4<LeyJ, iey1>([Fxfb] string name, [Fxfb] V3BR<LeyJ, iey1> mapper) where LeyJ : class
        {
            this.AddInputHandlerQuery<LeyJ, iey1>(delegate(k3nn query)
            {
                return Y3DF.a3m6(query.h3nt, name);
            }, delegate(k3nn query)
            {
                return Y3DF.J3m5<LeyJ, iey1>(mapper, null);
            }, false);
        }

        /// <summary>
        /// Caller predicate and mapper; queries already handled are not skipped.
        /// </summary>
        public void k3m9<Xeyk, veyA>([Fxfb] Predicate<XElement> keyDefinitionPredicate, [Fxfb] V3BR<Xeyk, veyA> mapper, [CanBeNull] EventHandler<E3tC> deserializationCallback) where Xeyk : class
        {
            this.AddInputHandlerQuery<Xeyk, veyA>(delegate(k3nn query)
            {
                return keyDefinitionPredicate(query.h3nt);
            }, delegate(k3nn query)
            {
                return Y3DF.J3m5<Xeyk, veyA>(mapper, deserializationCallback);
            }, false);
        }

        /// <summary>
        /// Collects values for keys named name into a WeakDictionaryMapper, which is returned
        /// through the Bg7o result.
        /// </summary>
        [Fxfb]
        public Bg7o<V3BR<feyT, seyp>> I3mQ<feyT, seyp>([Fxfb] string name) where feyT : class
        {
            Predicate<XElement> keyDefinitionPredicate = delegate(XElement definition)
            {
                return Y3DF.a3m6(definition, name);
            };
            return this.D3mC<feyT, seyp>(keyDefinitionPredicate, null);
        }

        /// <summary>
        /// Each matching key gets a new WeakDictionaryMapper, which reaches the result through the
        /// event that AddInputHandlerQuery subscribes to on l0yK.
        /// </summary>
        [Fxfb]
        public Bg7o<V3BR<geyX, veyD>> D3mC<geyX, veyD>([Fxfb] Predicate<XElement> keyDefinitionPredicate, [CanBeNull] EventHandler<E3tC> deserializationCallback) where geyX : class
        {
            return this.AddInputHandlerQuery<geyX, veyD>(delegate(k3nn query)
            {
                return keyDefinitionPredicate(query.h3nt);
            }, delegate(k3nn query)
            {
                return Y3DF.J3m5<geyX, veyD>(new WeakDictionaryMapper<geyX, veyD>(), deserializationCallback);
            }, false);
        }

        /// <summary>
        /// Adds an input handler query. It optionally skips queries already handled (b3nu()), tests
        /// predicate, builds the handler, and arranges for p3mu to pass it the key definition. It
        /// then offers the handler through k3nF and subscribes on l0yK so the handler's mapper is
        /// stored in result later. Unlike the built-in handlers, it does not call z3nz(true). Each
        /// matching query subscribes its own callback, so several matching keys call Rg75 several
        /// times.
        /// </summary>
        [Fxfb]
        private Bg7o<V3BR<TKey, TValue>> AddInputHandlerQuery<TKey, TValue>([Fxfb] Predicate<k3nn> predicate, [Fxfb] Func<k3nn, S3tM<TKey, TValue>> factory, bool skipHandledQueries) where TKey : class
        {
            Bg7o<V3BR<TKey, TValue>> result = new Bg7o<V3BR<TKey, TValue>>();
            this.t3sk(delegate(object sender, k3nn query)
            {
                if (skipHandledQueries && query.b3nu())
                {
                    return;
                }
                if (!predicate(query))
                {
                    return;
                }
                S3tM<TKey, TValue> inputHandler = factory(query);
                Y3DF.p3mu<TKey, TValue>(query, inputHandler);
                query.k3nF(inputHandler);
                query.Context.l0yK.Y0Ik(delegate(object source, G3nO args)
                {
                    result.Rg75(inputHandler.Y3tR);
                });
            });
            return result;
        }

        /// <summary>
        /// Public entry point for input handlers created by a caller's factory.
        /// </summary>
        [Fxfb]
        public Bg7o<H3XI> h3mO([Fxfb] Predicate<XElement> keyDefinitionPredicate, [Fxfb] Cg7j factory)
        {
            return this.AddFactoryInputHandler(keyDefinitionPredicate, factory);
        }

        /// <summary>
        /// Skips handled queries and non-matching keys, then derives the item type from the key's
        /// for attribute and the value type from attr.type. For example, for="edge" with
        /// attr.type="double" asks the factory for a &lt;txO9, double&gt; handler, and complex or
        /// missing types give object. A non-null handler is offered and marks the query with
        /// z3nz(true). The result is set even when the factory returns null; unknown scopes return
        /// without setting it.
        /// </summary>
        [Fxfb]
        private Bg7o<H3XI> AddFactoryInputHandler([Fxfb] Predicate<XElement> keyDefinitionPredicate, [Fxfb] Cg7j factory)
        {
            Bg7o<H3XI> result = new Bg7o<H3XI>();
            this.t3sk(delegate(object sender, k3nn query)
            {
                if (query.b3nu())
                {
                    return;
                }
                if (!keyDefinitionPredicate(query.h3nt))
                {
                    return;
                }
                S3Di scope = Y3DF.GetKeyScope(query.h3nt);
                z3D6 keyType = Y3DF.GetKeyType(query.h3nt);
                Type itemType;
                switch (scope)
                {
                    case S3Di.All:
                        itemType = typeof(object);
                        break;
                    case S3Di.Node:
                        itemType = typeof(INode);
                        break;
                    case S3Di.Edge:
                        itemType = typeof(txO9);
                        break;
                    case S3Di.Graph:
                        itemType = typeof(ox6I);
                        break;
                    case S3Di.Port:
                        itemType = typeof(YxZ2);
                        break;
                    case S3Di.Graphml:
                        itemType = typeof(object);
                        break;
                    default:
                        return;
                }
                Type valueType;
                switch (keyType)
                {
                    case z3D6.Int:
                        valueType = typeof(int);
                        break;
                    case z3D6.Long:
                        valueType = typeof(long);
                        break;
                    case z3D6.Float:
                        valueType = typeof(float);
                        break;
                    case z3D6.Double:
                        valueType = typeof(double);
                        break;
                    case z3D6.String:
                        valueType = typeof(string);
                        break;
                    case z3D6.Boolean:
                        valueType = typeof(bool);
                        break;
                    default:
                        valueType = typeof(object);
                        break;
                }
                H3XI inputHandler = new FactoryInputHandlerCreator(factory).fV6x(itemType, valueType, query);
                if (inputHandler != null)
                {
                    query.k3nF(inputHandler);
                    query.z3nz(true);
                }
                result.Rg75(inputHandler);
            });
            return result;
        }

        /// <summary>
        /// Matches name and eeyF's attr.type. n0IG takes the mapper from the registry using name as
        /// the tag, so a registered mapper with other types is replaced.
        /// </summary>
        [Fxfb]
        public Bg7o<V3BR<Qeyn, eeyF>> V3mU<Qeyn, eeyF>([Fxfb] string name) where Qeyn : class
        {
            return this.AddInputHandlerQuery<Qeyn, eeyF>(delegate(k3nn query)
            {
                return Y3DF.a3m6(query.h3nt, name) && Y3DF.K3m2(query.h3nt, Y3DF.t3mI(typeof(eeyF)));
            }, delegate(k3nn query)
            {
                V3BR<Qeyn, eeyF> mapper = this.n0IG<Qeyn, eeyF>(query.Context, name);
                return Y3DF.J3m5<Qeyn, eeyF>(mapper, null);
            }, true);
        }

        /// <summary>
        /// Like V3mU, but with a caller predicate and an explicit registry tag.
        /// </summary>
        [Fxfb]
        public Bg7o<V3BR<ieyh, ieyY>> J3mN<ieyh, ieyY>([Fxfb] object tag, [Fxfb] Predicate<XElement> keyDefinitionPredicate, [CanBeNull] EventHandler<E3tC> deserializationCallback) where ieyh : class
        {
            return this.AddInputHandlerQuery<ieyh, ieyY>(delegate(k3nn query)
            {
                return keyDefinitionPredicate(query.h3nt);
            }, delegate(k3nn query)
            {
                V3BR<ieyh, ieyY> mapper = this.n0IG<ieyh, ieyY>(query.Context, tag);
                return Y3DF.J3m5<ieyh, ieyY>(mapper, deserializationCallback);
            }, true);
        }

        /// <summary>
        /// Returns the registry mapper under registryTag when its key and value types match
        /// exactly. A mapper with other types is first removed with q0qx, and tVFn.gVFF then
        /// supplies the result, as it also does when no mapper is registered. For example, a tag
        /// holding &lt;INode, string&gt; that is requested as &lt;INode, int&gt; is removed and
        /// replaced.
        /// </summary>
        [Fxfb]
        protected virtual V3BR<veyt, Leyu> n0IG<veyt, Leyu>([Fxfb] YxaD context, [Fxfb] object registryTag) where veyt : class
        {
            b3S5 registry = context.bS27.D0lm;
            y3Bj mapperInfo = registry.M0qg(registryTag);
            if (mapperInfo != null)
            {
                if (mapperInfo.KeyType == typeof(veyt) && mapperInfo.ValueType == typeof(Leyu))
                {
                    return registry.e0qc<veyt, Leyu>(registryTag);
                }
                registry.q0qx(registryTag);
            }
            return tVFn.gVFF<veyt, Leyu>(registry, registryTag);
        }

        /// <summary>
        /// Maps a CLR type to its GraphML key type. Anything other than the six listed types,
        /// nullable forms such as int? included, gives Complex.
        /// </summary>
        internal static z3D6 t3mI(Type type)
        {
            if (type == typeof(int))
            {
                return z3D6.Int;
            }
            if (type == typeof(long))
            {
                return z3D6.Long;
            }
            if (type == typeof(double))
            {
                return z3D6.Double;
            }
            if (type == typeof(float))
            {
                return z3D6.Float;
            }
            if (type == typeof(string))
            {
                return z3D6.String;
            }
            if (type == typeof(bool))
            {
                return z3D6.Boolean;
            }
            return z3D6.Complex;
        }

        /// <summary>
        /// Exact type test: only the interface types themselves count, not implementations, and any
        /// other type gives All.
        /// </summary>
        internal static S3Di l3mi(Type type)
        {
            if (type == typeof(INode))
            {
                return S3Di.Node;
            }
            if (type == typeof(YxZ2))
            {
                return S3Di.Port;
            }
            if (type == typeof(txO9))
            {
                return S3Di.Edge;
            }
            if (type == typeof(ox6I))
            {
                return S3Di.Graph;
            }
            return S3Di.All;
        }

        /// <summary>
        /// A null name matches only keys with a missing or empty attr.name. Otherwise the
        /// comparison is exact and case-sensitive.
        /// </summary>
        public static bool a3m6([Fxfb] XElement definition, [CanBeNull] string name)
        {
            string attributeName = Y3DF.GetAttributeName(definition);
            if (name == null)
            {
                return string.IsNullOrEmpty(attributeName);
            }
            return name == attributeName;
        }

        /// <summary>
        /// Same rule for attr.uri, which is looked up in the 3.0 common namespace and then the 2.0
        /// one.
        /// </summary>
        public static bool t3mv([Fxfb] XElement definition, [CanBeNull] string uri)
        {
            string attributeUri = Y3DF.GetAttributeUri(definition);
            if (uri == null)
            {
                return string.IsNullOrEmpty(attributeUri);
            }
            return uri == attributeUri;
        }

        /// <summary>
        /// Compares against GetKeyType, so a key without attr.type matches only Complex.
        /// </summary>
        public static bool K3m2([Fxfb] XElement definition, z3D6 a)
        {
            return a == Y3DF.GetKeyType(definition);
        }

        /// <summary>
        /// All accepts any key. Graphml accepts keys scoped to graphml or with no for attribute.
        /// Other scopes need an exact match, so a key with no for attribute (All) does not match a
        /// Node request.
        /// </summary>
        public static bool R3mH([Fxfb] XElement definition, S3Di a)
        {
            if (a == S3Di.All)
            {
                return true;
            }
            if (a == S3Di.Graphml)
            {
                S3Di scope = Y3DF.GetKeyScope(definition);
                if (scope == S3Di.All)
                {
                    return true;
                }
                return scope == S3Di.Graphml;
            }
            return a == Y3DF.GetKeyScope(definition);
        }

        /// <summary>
        /// Parses the for attribute case-insensitively into S3Di, so "Node" gives S3Di.Node. A
        /// missing attribute gives All, and an unknown value makes Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        private static S3Di GetKeyScope([Fxfb] XElement definition)
        {
            XAttribute xAttribute = a3pt.C3XB(definition, "for");
            if (xAttribute == null)
            {
                return S3Di.All;
            }
            return (S3Di)Enum.Parse(typeof(S3Di), xAttribute.Value.ToLowerInvariant(), true);
        }

        /// <summary>
        /// Same parsing for attr.type, read directly from the element. A missing attribute means
        /// Complex.
        /// </summary>
        private static z3D6 GetKeyType([Fxfb] XElement definition)
        {
            XAttribute xAttribute = definition.Attribute("attr.type");
            if (xAttribute == null)
            {
                return z3D6.Complex;
            }
            return (z3D6)Enum.Parse(typeof(z3D6), xAttribute.Value.ToLowerInvariant(), true);
        }

        /// <summary>
        /// A missing attr.name gives an empty string, which a3m6 treats like a null name.
        /// </summary>
        private static string GetAttributeName([Fxfb] XElement definition)
        {
            XAttribute xAttribute = definition.Attribute("attr.name");
            if (xAttribute == null)
            {
                return string.Empty;
            }
            return xAttribute.Value;
        }

        /// <summary>
        /// The attribute may be in the 3.0 or the 2.0 common namespace; the 3.0 one is preferred
        /// when both exist.
        /// </summary>
        private static string GetAttributeUri([Fxfb] XElement definition)
        {
            XAttribute xAttribute = a3pt.k3XM(definition, "attr.uri", "http://www.zaldania.com/xml/jalsatro-common/3.0");
            if (xAttribute == null)
            {
                xAttribute = a3pt.k3XM(definition, "attr.uri", "http://www.zaldania.com/xml/jalsatro-common/2.0");
            }
            if (xAttribute != null)
            {
                return xAttribute.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Wraps the W3Fs builder in a3FC when the parser has a W3xJ under c3pq.E3pp, which
        /// ReadCore sets before calling this.
        /// </summary>
        [Fxfb]
        protected virtual z3F7 v0IK([Fxfb] u3hF parser, [Fxfb] ox6I graph)
        {
            if (parser.C0y8<W3xJ>(c3pq.E3pp) != null)
            {
                return new a3FC(new W3Fs());
            }
            return new W3Fs();
        }

        /// <summary>
        /// Override point for creating the parser, which Y0I8 configures.
        /// </summary>
        [Fxfb]
        protected virtual u3hF q0Ij([Fxfb] ox6I graph)
        {
            u3hF parser = new u3hF();
            this.Y0I8(parser, graph);
            return parser;
        }

        /// <summary>
        /// Parser setup order: caller parse properties, built-in deserialization handlers, services
        /// (including the reference handler query), and built-in input handler queries. Last come
        /// the hooks R0IU and p0I7, which run the caller's deserialization handlers and input
        /// handler queries.
        /// </summary>
        protected virtual void Y0I8([Fxfb] u3hF parser, [Fxfb] ox6I graph)
        {
            this.x0N6(parser);
            this.p0IO(graph, parser);
            this.e0NN(parser);
            this.n0IL(parser);
            parser.T3YW(this.R0IU);
            parser.v3ht(this.p0I7);
        }

        /// <summary>
        /// Re-raises the parser's parsed event with this instance as sender.
        /// </summary>
        private void OnParserParsed(object sender, G3nO args)
        {
            this.J0Ia(args);
        }

        protected virtual void J0Ia([Fxfb] G3nO args)
        {
            if (this.parsedHandlers != null)
            {
                this.parsedHandlers.Invoke(this, args);
            }
        }

        /// <summary>
        /// Compare-and-swap add loop as at h3sb; r3sv removes.
        /// </summary>
        public void J3s6(EventHandler<G3nO> a)
        {
            EventHandler<G3nO> current = this.parsedHandlers;
            EventHandler<G3nO> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.parsedHandlers, (EventHandler<G3nO>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void r3sv(EventHandler<G3nO> a)
        {
            EventHandler<G3nO> current = this.parsedHandlers;
            EventHandler<G3nO> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.parsedHandlers, (EventHandler<G3nO>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Re-raises the parser's parsing event with this instance as sender.
        /// </summary>
        private void OnParserParsing(object sender, G3nO args)
        {
            this.u0If(args);
        }

        protected virtual void u0If([Fxfb] G3nO args)
        {
            if (this.parsingHandlers != null)
            {
                this.parsingHandlers.Invoke(this, args);
            }
        }

        public void A3sH(EventHandler<G3nO> a)
        {
            EventHandler<G3nO> current = this.parsingHandlers;
            EventHandler<G3nO> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.parsingHandlers, (EventHandler<G3nO>)Delegate.Combine(previous, a), previous);
            }
            while (current != previous);
        }

        public void y3sJ(EventHandler<G3nO> a)
        {
            EventHandler<G3nO> current = this.parsingHandlers;
            EventHandler<G3nO> previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref this.parsingHandlers, (EventHandler<G3nO>)Delegate.Remove(previous, a), previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Parser services. The GVE1 resolver holds this instance, and its reference input handler
        /// query is registered here, before n0IL adds the built-in ones.
        /// </summary>
        protected virtual void e0NN([Fxfb] u3hF parser)
        {
            GVE1 referenceResolver = new GVE1(this);
            parser.h0CR<GVE1>(referenceResolver);
            parser.h0CR<AxaI>(this.i0Nv());
            parser.h0CR<Y3DF>(this);
            parser.h0CR<fVP9>(this.typeInfoProvider);
            Y3DF.AddReferenceInputHandler(parser, referenceResolver);
        }

        /// <summary>
        /// Fills an XmlnsPrefixProvider from the XmlnsPrefixAttribute entries of every loaded
        /// assembly, then adds the WPF media, core library and this class's assemblies again. Later
        /// entries for the same namespace overwrite earlier ones.
        /// </summary>
        [Fxfb]
        protected virtual Nxa6 B0Id()
        {
            XmlnsPrefixProvider prefixProvider = new XmlnsPrefixProvider();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                prefixProvider.AddAssembly(assembly);
            }
            prefixProvider.AddAssembly(typeof(Brush).Assembly);
            prefixProvider.AddAssembly(typeof(char).Assembly);
            prefixProvider.AddAssembly(this.GetType().Assembly);
            return prefixProvider;
        }

        /// <summary>
        /// Reference keys accepted by FVEv.wVE2 get the handler, and the query is marked with
        /// z3nz(true).
        /// </summary>
        private static void AddReferenceInputHandler([Fxfb] u3hF parser, [Fxfb] GVE1 referenceResolver)
        {
            FVEv referenceHandler = new FVEv(referenceResolver);
            parser.v3ht(delegate(object sender, k3nn query)
            {
                if (!referenceHandler.wVE2(query.Context, query.h3nt))
                {
                    return;
                }
                query.k3nF(referenceHandler);
                query.z3nz(true);
            });
        }

        /// <summary>
        /// Built-in input handler queries in registration order, ending with c3pq.P3p7. Most of
        /// them skip queries already marked by b3nu().
        /// </summary>
        protected virtual void n0IL([Fxfb] u3hF parser)
        {
            parser.v3ht(this.i0Iy);
            parser.v3ht(this.J0Io);
            parser.v3ht(this.G0Ir);
            parser.v3ht(this.W0IQ);
            parser.v3ht(this.A0IZ);
            parser.v3ht(this.a0Il);
            parser.v3ht(this.e0I5);
            parser.v3ht(this.u0IC);
            parser.v3ht(this.f0I4);
            parser.v3ht(this.V0I9);
            parser.v3ht(this.w0Iq);
            parser.v3ht(c3pq.P3p7);
        }

        /// <summary>
        /// Reads NodeGeometry keys for nodes into the creation property
        /// "CreationProperties.Layout", unless nodes are in the Gxf5 flags.
        /// </summary>
        protected virtual void i0Iy([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            if ((e.Context.C0y8(kxfZ.Gxf5) & GraphItemTypes.Node) != GraphItemTypes.Node && !e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.Node, "NodeGeometry", "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                Y3DF.AddCreationPropertyHandler<INode, RectD>(e, "CreationProperties.Layout");
            }
        }

        /// <summary>
        /// Creation property handlers are w3t0 instances built with P3pr.IVyX and the given
        /// property key.
        /// </summary>
        private static void AddCreationPropertyHandler<TKey, TValue>([Fxfb] k3nn query, [Fxfb] string propertyKey) where TKey : class
        {
            Y3DF.RegisterInputHandler<TKey, TValue>(query, new w3t0<TKey, TValue>(P3pr.IVyX, propertyKey));
        }

        /// <summary>
        /// Common registration steps: pass the key definition to the handler through p3mu, offer
        /// the handler, and mark the query with z3nz(true).
        /// </summary>
        private static void RegisterInputHandler<TKey, TValue>([Fxfb] k3nn query, M3pP<TKey, TValue> inputHandler)
        {
            Y3DF.p3mu<TKey, TValue>(query, inputHandler);
            query.k3nF(inputHandler);
            query.z3nz(true);
        }

        /// <summary>
        /// Reads GraphSettings keys only when kxfZ.fxfC is false on the parser context. In this
        /// class, only y3sB entries can set that key for reads.
        /// </summary>
        protected virtual void A0IZ([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            if (!e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.Graph, "GraphSettings", "http://www.zaldania.com/xml/jalsatro-common/2.0") && !e.Context.C0y8(kxfZ.fxfC))
            {
                GraphSettingsInputHandler inputHandler = new GraphSettingsInputHandler();
                Y3DF.p3mu<ox6I, GraphSettings>(e, inputHandler);
                e.k3nF(inputHandler);
                e.z3nz(true);
            }
        }

        /// <summary>
        /// Uses the same ignore rules as u0NF, so writing and reading skip bends under the same
        /// flags.
        /// </summary>
        protected virtual void a0Il([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            bool ignored = (e.Context.C0y8(kxfZ.Gxf5) & GraphItemTypes.Edge) == GraphItemTypes.Edge
                || (e.Context.C0y8(kxfZ.Gxf5) & GraphItemTypes.Bend) == GraphItemTypes.Bend
                || (e.Context.C0y8(kxfZ.Mxfo) & GraphItemTypes.Bend) == GraphItemTypes.Bend;
            if (!ignored && !e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.Edge, "EdgeGeometry", "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                Y3DF.AddCreationPropertyHandler<txO9, IEnumerable>(e, "CreationProperties.Bends");
            }
        }

        /// <summary>
        /// Accepts UserTags keys of any scope; the handler itself skips ignored item types.
        /// </summary>
        protected virtual void G0Ir([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            if (!e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.All, "UserTags", "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                UserTagsInputHandler inputHandler = new UserTagsInputHandler();
                Y3DF.p3mu<Mxyi, object>(e, inputHandler);
                e.k3nF(inputHandler);
                e.z3nz(true);
            }
        }

        /// <summary>
        /// Reads style keys into "CreationProperties.Style" for nodes here, and for edges and ports
        /// in the next two methods, unless that item type is in the gxfr flags.
        /// </summary>
        protected virtual void J0Io([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            if ((e.Context.C0y8(kxfZ.gxfr) & GraphItemTypes.Node) != GraphItemTypes.Node && !e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.Node, "NodeStyle", "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                Y3DF.AddCreationPropertyHandler<INode, Fxkm>(e, "CreationProperties.Style");
            }
        }

        protected virtual void e0I5([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            if ((e.Context.C0y8(kxfZ.gxfr) & GraphItemTypes.Edge) != GraphItemTypes.Edge && !e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.Edge, "EdgeStyle", "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                Y3DF.AddCreationPropertyHandler<txO9, ExDs>(e, "CreationProperties.Style");
            }
        }

        protected virtual void f0I4([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            if ((e.Context.C0y8(kxfZ.gxfr) & GraphItemTypes.Port) != GraphItemTypes.Port && !e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.Port, "PortStyle", "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                Y3DF.AddCreationPropertyHandler<YxZ2, uxZs>(e, "CreationProperties.Style");
            }
        }

        /// <summary>
        /// PortLocationParameter keys map to "CreationProperties.PortLocationModelParameter", a
        /// name that differs from the key's.
        /// </summary>
        protected virtual void V0I9([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            if ((e.Context.C0y8(kxfZ.Gxf5) & GraphItemTypes.Port) != GraphItemTypes.Port && !e.b3nu() && Y3DF.k3ms(e.h3nt, S3Di.Port, "PortLocationParameter", "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                Y3DF.AddCreationPropertyHandler<YxZ2, fxZm>(e, "CreationProperties.PortLocationModelParameter");
            }
        }

        /// <summary>
        /// Label keys use AddLabelInputHandler with the same names as on output.
        /// </summary>
        protected virtual void W0IQ([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            Y3DF.AddLabelInputHandler<INode>(e, GraphItemTypes.NodeLabel, S3Di.Node, "NodeLabels");
        }

        protected virtual void u0IC([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            Y3DF.AddLabelInputHandler<txO9>(e, GraphItemTypes.EdgeLabel, S3Di.Edge, "EdgeLabels");
        }

        protected virtual void w0Iq([CanBeNull] object sender, [Fxfb] k3nn e)
        {
            Y3DF.AddLabelInputHandler<YxZ2>(e, GraphItemTypes.PortLabel, S3Di.Port, "PortLabels");
        }

        /// <summary>
        /// Registers a LabelsInputHandler when labelType is not in the Mxfo flags, the query is not
        /// yet handled, and the key matches the scope and name.
        /// </summary>
        private static void AddLabelInputHandler<TOwner>([Fxfb] k3nn query, GraphItemTypes labelType, S3Di scope, [CanBeNull] string name) where TOwner : class, zxZu
        {
            if ((query.Context.C0y8(kxfZ.Mxfo) & labelType) != labelType && !query.b3nu() && Y3DF.k3ms(query.h3nt, scope, name, "http://www.zaldania.com/xml/jalsatro-common/2.0"))
            {
                Y3DF.RegisterInputHandler<TOwner, IEnumerable<object>>(query, new LabelsInputHandler<TOwner>());
            }
        }

        /// <summary>
        /// Matches a key to a built-in name. The scope must pass R3mH. If an attr.uri exists (3.0
        /// namespace preferred over 2.0), it must equal uriPrefix + "/" + name, and attr.name is
        /// compared only when there is no attr.uri. So a node key with attr.name="NodeStyle" and no
        /// attr.uri matches "NodeStyle", but the same key with an unrelated attr.uri does not.
        /// </summary>
        internal static bool k3ms([Fxfb] XElement definition, S3Di scope, string name, string uriPrefix)
        {
            if (Y3DF.R3mH(definition, scope))
            {
                XAttribute uriAttribute = a3pt.k3XM(definition, "attr.uri", "http://www.zaldania.com/xml/jalsatro-common/3.0") ?? a3pt.k3XM(definition, "attr.uri", "http://www.zaldania.com/xml/jalsatro-common/2.0");
                if (uriAttribute != null)
                {
                    return (uriPrefix + "/" + name).Equals(uriAttribute.Value);
                }
                XAttribute nameAttribute = a3pt.C3XB(definition, "attr.name");
                if (nameAttribute != null)
                {
                    return name.Equals(nameAttribute.Value);
                }
            }
            return false;
        }

        /// <summary>
        /// Built-in deserialization handlers in registration order. m0II runs the caller's handlers
        /// separately through R0IU.
        /// </summary>
        protected virtual void p0IO([Fxfb] ox6I graph, [Fxfb] u3hF parser)
        {
            parser.T3YW(this.f0Iv);
            parser.T3YW(this.v0I6);
            parser.T3YW(this.N0Ii);
            parser.T3YW(this.H3mY);
            parser.T3YW(this.ReadGeometryPrimitive);
        }

        /// <summary>
        /// Reads PointD, SizeD, RectD and InsetsD elements in the 3.0 or 2.0 common namespace.
        /// Other names and namespaces are ignored, leaving them to later handlers.
        /// </summary>
        private void ReadGeometryPrimitive(object sender, E3tC args)
        {
            if (args.M3tI())
            {
                return;
            }
            XElement element = (object)args.E3t1 as XElement;
            if (element == null)
            {
                return;
            }
            string namespaceName = a3pt.y3pu(element);
            if (namespaceName != "http://www.zaldania.com/xml/jalsatro-common/3.0" && namespaceName != "http://www.zaldania.com/xml/jalsatro-common/2.0")
            {
                return;
            }
            YxaD context = args.Context;
            switch (a3pt.B3XS(element))
            {
                case "PointD":
                    args.L3tN = new PointD(Y3DF.ReadDoubleAttribute(context, element, "X"), Y3DF.ReadDoubleAttribute(context, element, "Y"));
                    return;
                case "SizeD":
                    args.L3tN = new SizeD(Y3DF.ReadDoubleAttribute(context, element, "Width"), Y3DF.ReadDoubleAttribute(context, element, "Height"));
                    return;
                case "RectD":
                    args.L3tN = new RectD(Y3DF.ReadDoubleAttribute(context, element, "X"), Y3DF.ReadDoubleAttribute(context, element, "Y"), Y3DF.ReadDoubleAttribute(context, element, "Width"), Y3DF.ReadDoubleAttribute(context, element, "Height"));
                    return;
                case "InsetsD":
                    args.L3tN = new InsetsD(Y3DF.ReadDoubleAttribute(context, element, "Left"), Y3DF.ReadDoubleAttribute(context, element, "Top"), Y3DF.ReadDoubleAttribute(context, element, "Right"), Y3DF.ReadDoubleAttribute(context, element, "Bottom"));
                    return;
            }
        }

        /// <summary>
        /// Passes both the wanted name and each attribute's name through Pxam.lxf3 before
        /// comparing. The first match is parsed with XmlConvert, and a missing attribute yields
        /// 0.0, so a RectD without Height reads as height 0.
        /// </summary>
        private static double ReadDoubleAttribute(YxaD context, XElement element, string name)
        {
            name = Pxam.lxf3(context, name);
            foreach (XAttribute xAttribute in element.Attributes())
            {
                if (name == Pxam.lxf3(context, a3pt.T3Xg(xAttribute)))
                {
                    return XmlConvert.ToDouble(xAttribute.Value);
                }
            }
            return 0.0;
        }

        protected virtual void p0I7([Fxfb] object sender, [Fxfb] k3nn e)
        {
            this.i0IN(e);
        }

        protected virtual void R0IU([Fxfb] object sender, [Fxfb] E3tC e)
        {
            this.m0II(e);
        }

        /// <summary>
        /// Appends with +=, so the caller's input handler queries run in registration order, unlike
        /// the chains that y3sO, R3sN and u3sp prepend to.
        /// </summary>
        public void t3sk(EventHandler<k3nn> a)
        {
            this.inputHandlerQueries += a;
        }

        public void A3sA(EventHandler<k3nn> a)
        {
            this.inputHandlerQueries -= a;
        }

        /// <summary>
        /// Prepends like y3sO, so the newest deserialization handler runs first in m0II.
        /// </summary>
        public void u3sp(EventHandler<E3tC> a)
        {
            this.deserializationHandlers = (EventHandler<E3tC>)Delegate.Combine(a, this.deserializationHandlers);
        }

        public void N3sX(EventHandler<E3tC> a)
        {
            this.deserializationHandlers = (EventHandler<E3tC>)Delegate.Remove(this.deserializationHandlers, a);
        }

        /// <summary>
        /// Invokes every caller input handler query.
        /// </summary>
        protected virtual void i0IN([Fxfb] k3nn args)
        {
            if (this.inputHandlerQueries != null)
            {
                this.inputHandlerQueries.Invoke(this, args);
            }
        }

        /// <summary>
        /// Calls handlers newest first and stops after the first one that leaves args.M3tI() true.
        /// </summary>
        protected virtual void m0II([Fxfb] E3tC args)
        {
            if (this.deserializationHandlers == null)
            {
                return;
            }
            Delegate[] invocationList = this.deserializationHandlers.GetInvocationList();
            for (int i = 0; i < invocationList.Length; i++)
            {
                ((EventHandler<E3tC>)invocationList[i])(this, args);
                if (args.M3tI())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads elements with a namespaced name that the type mapper resolves to a primitive, enum
        /// or string. With one child, or with none (FirstNode and LastNode both null),
        /// element.Value is used, so an empty element gives "". Otherwise text, CDATA and
        /// whitespace nodes are joined, and comments and child elements are skipped.
        /// </summary>
        protected virtual void N0Ii([CanBeNull] object sender, [Fxfb] E3tC e)
        {
            if (e.M3tI() || e.E3t1.NodeType != XmlNodeType.Element)
            {
                return;
            }
            XElement element = (XElement)e.E3t1;
            AxaI typeMapper = PxaH.ixa1<AxaI>(e.Context);
            if (string.IsNullOrEmpty(a3pt.y3pu(element)))
            {
                return;
            }
            Type type = typeMapper.VSDj(e.Context, element.Name, null);
            if (type == (Type)null || !(type.IsPrimitive || type.IsEnum || type == typeof(string)))
            {
                return;
            }
            if (element.FirstNode == element.LastNode)
            {
                Y3DF.ConvertFromText(e, type, element.Value);
                return;
            }
            StringBuilder stringBuilder = new StringBuilder();
            for (XNode node = element.FirstNode; node != null; node = node.NextNode)
            {
                XmlNodeType nodeType = node.NodeType;
                if (nodeType == XmlNodeType.Text || nodeType == XmlNodeType.CDATA || nodeType == XmlNodeType.Whitespace || nodeType == XmlNodeType.SignificantWhitespace)
                {
                    stringBuilder.Append(a3pt.Y3Xx(node));
                }
            }
            Y3DF.ConvertFromText(e, type, stringBuilder.ToString());
        }

        /// <summary>
        /// Removes a leading "{}" escape, so "{}{x}" converts as "{x}". When there is no
        /// serializer, or it cannot convert the text, L3tN is left unchanged.
        /// </summary>
        private static void ConvertFromText([Fxfb] E3tC args, [Fxfb] Type type, [Fxfb] string text)
        {
            SVcF serializerContext = new SVcF(args.Context);
            ValueSerializer valueSerializer = ValueSerializer.GetSerializerFor(type, serializerContext);
            string value = text.StartsWith("{}") ? text.Substring(2) : text;
            if (valueSerializer != null)
            {
                if (valueSerializer.CanConvertFromString(value, serializerContext))
                {
                    args.L3tN = valueSerializer.ConvertFromString(value, serializerContext);
                }
            }
        }

        /// <summary>
        /// Resolves the element's type and passes templates and System.Windows.* types to
        /// ReadXamlContent, using the same kind of type test as S0IV.
        /// </summary>
        protected void H3mY([CanBeNull] object sender, [Fxfb] E3tC e)
        {
            if (e.M3tI() || e.E3t1.NodeType != XmlNodeType.Element)
            {
                return;
            }
            XElement element = (XElement)e.E3t1;
            if (string.IsNullOrEmpty(a3pt.y3pu(element)))
            {
                return;
            }
            Type type = PxaH.ixa1<AxaI>(e.Context).VSDj(e.Context, element.Name, null);
            if (type == (Type)null)
            {
                return;
            }
            if (typeof(FrameworkTemplate).IsAssignableFrom(type) || (type.Namespace != null && type.Namespace.StartsWith("System.Windows.")))
            {
                Y3DF.ReadXamlContent(sender, e);
            }
        }

        /// <summary>
        /// For text and CDATA nodes, the raw string is used when there is no target type or a
        /// string can be assigned to it, as with object. Otherwise a ValueSerializer is tried, then
        /// the type converter from the fVP9 service, so "2.5" becomes 2.5 for a double target.
        /// </summary>
        protected virtual void v0I6([CanBeNull] object source, [Fxfb] E3tC args)
        {
            XObject node = args.E3t1;
            if (node.NodeType != XmlNodeType.Text && node.NodeType != XmlNodeType.CDATA)
            {
                return;
            }
            string text = a3pt.Y3Xx(node);
            if (args.TargetType == (Type)null || args.TargetType.IsAssignableFrom(typeof(string)))
            {
                args.L3tN = text;
                return;
            }
            SVcF serializerContext = new SVcF(args.Context);
            ValueSerializer valueSerializer = ValueSerializer.GetSerializerFor(args.TargetType, serializerContext);
            if (valueSerializer != null && valueSerializer.CanConvertFromString(text, serializerContext))
            {
                args.L3tN = valueSerializer.ConvertFromString(text, serializerContext);
                return;
            }
            TypeConverter typeConverter = PxaH.ixa1<fVP9>(args.Context).sVPQ(args.TargetType).d();
            if (typeConverter.CanConvertFrom(serializerContext, typeof(string)))
            {
                args.L3tN = typeConverter.ConvertFrom(serializerContext, CultureInfo.InvariantCulture, text);
            }
        }

        /// <summary>
        /// Converts elements with ogON.ugOu.igOI. On any exception, the value becomes null when
        /// kxfZ.sxfT is set; otherwise the exception is rethrown. LabelsInputHandler removes the
        /// resulting null labels under the same flag.
        /// </summary>
        protected virtual void f0Iv([CanBeNull] object source, [Fxfb] E3tC args)
        {
            YxaD context = args.Context;
            XObject node = args.E3t1;
            if (node.NodeType == XmlNodeType.Element)
            {
                try
                {
                    args.L3tN = ogON.ugOu.igOI(context, (XElement)node);
                }
                catch (Exception)
                {
                    if (context.C0y8(kxfZ.sxfT))
                    {
                        args.L3tN = null;
                        return;
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Parses a XAML element by embedding it in a Wrapper document and loading it with
        /// WrappedXamlHandler.LoadRestricted. The result is the wrapped object, or null when the
        /// loaded object is not a Wrapper.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private static void ReadXamlContent([CanBeNull] object sender, [Fxfb] E3tC args)
        {
            YxaD context = args.Context;
            XElement element = (object)args.E3t1 as XElement;
            XNamespace wrapperNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0";
            XElement wrapperElement = new XElement(wrapperNamespace + "Wrapper", element);
            XDocument xDocument = new XDocument(new object[]
            {
                wrapperElement
            });
            // Redeclares all namespaces in scope at the original element on the wrapper, so
            // prefixes inside the fragment still resolve outside the GraphML document.
            IDictionary<string, string> namespacesInScope = element.CreateNavigator().GetNamespacesInScope(XmlNamespaceScope.ExcludeXml);
            if (namespacesInScope != null)
            {
                string prefixBase = "ns";
                int index = 0;
                // Picks the first free prefix among "ns0", "ns1" and so on for the wrapper
                // namespace; if "ns0" is in scope, "ns1" is used.
                while (namespacesInScope.Keys.Contains(prefixBase + index.ToString()))
                {
                    index++;
                }
                wrapperElement.Add(new XAttribute(XNamespace.Xmlns + (prefixBase + index.ToString()), wrapperNamespace));
                foreach (KeyValuePair<string, string> entry in namespacesInScope)
                {
                    XAttribute declaration = string.IsNullOrEmpty(entry.Key) ? new XAttribute("xmlns", entry.Value) : new XAttribute(XNamespace.Xmlns + entry.Key, entry.Value);
                    wrapperElement.Add(declaration);
                }
            }
            XAttribute spaceAttribute = element.Attribute(XNamespace.Xml + "space");
            // Whitespace in the fragment is preserved unless the element sets its own non-empty
            // xml:space.
            if (spaceAttribute == null || spaceAttribute.Value == "")
            {
                wrapperElement.SetAttributeValue(XNamespace.Xml + "space", "preserve");
            }
            // Removes Key attributes in the markup 3.0 or 2.0 namespaces or the XAML namespace
            // from the wrapped copy before loading; Key attributes in other namespaces stay.
            // ToList allows removal during iteration.
            foreach (XAttribute attribute in (wrapperElement.FirstNode as XElement).Attributes().ToList())
            {
                XName name = attribute.Name;
                if (name.LocalName != "Key")
                {
                    continue;
                }
                if (name.NamespaceName == "http://www.zaldania.com/xml/jalsatro-common/markup/3.0" || name.NamespaceName == "http://www.zaldania.com/xml/jalsatro-common/markup/2.0" || name.NamespaceName == "http://schemas.microsoft.com/winfx/2006/xaml")
                {
                    attribute.Remove();
                }
            }
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(stringBuilder);
            xDocument.WriteTo(xmlWriter);
            xmlWriter.Close();
            // Rewrites the primitives markup namespace to the CLR System mapping in mscorlib, so
            // XAML can resolve the built-in types written under it.
            string xaml = stringBuilder.ToString().Replace("http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", "clr-namespace:System;assembly=mscorlib");
            // An XmlWriter over a StringBuilder declares UTF-16, so the text is encoded with
            // Encoding.Unicode to match that declaration.
            using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(xaml)))
            {
                object previousContext = null;
                try
                {
                    // Saves the current thread-local parse context, installs this context for the
                    // load, and in finally restores the previous one or removes the entry, so
                    // nested calls get the previous context back.
                    previousContext = y3hl.U3ho("zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey");
                    y3hl.G3hr("zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey", context);
                    ParserContext parserContext = new ParserContext();
                    string baseUri = context.C0y8(kxfZ.Wxfk);
                    if (!string.IsNullOrEmpty(baseUri))
                    {
                        parserContext.BaseUri = new Uri(baseUri);
                    }
                    Wrapper wrapper = zaldaNia.jalsaTro.GraphML.Xaml.WrappedXamlHandler.LoadRestricted(memoryStream, parserContext) as Wrapper;
                    args.L3tN = (wrapper != null) ? wrapper.Wrappee : null;
                }
                catch (XamlParseException ex)
                {
                    // Only XamlParseException is wrapped; other exceptions propagate unchanged.
                    throw new c3tD("Error parsing XAML", ex);
                }
                finally
                {
                    if (previousContext != null)
                    {
                        y3hl.G3hr("zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey", previousContext);
                    }
                    else
                    {
                        y3hl.V3h5("zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey");
                    }
                }
            }
        }

        /// <summary>
        /// Passes the key definition to the input handler once. The delegate is subscribed to the
        /// l0yK event through z0i3, calls y0NV with the event's context and the definition, then
        /// unsubscribes itself. eventHandler is declared before it is assigned so the delegate can
        /// refer to itself.
        /// </summary>
        internal static void p3mu<XeZw, feZx>([Fxfb] k3nn query, M3pP<XeZw, feZx> inputHandler)
        {
            YxaD context = query.Context;
            XElement definition = query.h3nt;
            EventHandler<G3nO> eventHandler = null;
            eventHandler = delegate(object sender, G3nO args)
            {
                inputHandler.y0NV(args.Context, definition);
                context.l0yK.E0iV(eventHandler);
            };
            context.l0yK.z0i3(eventHandler);
        }

        private sealed partial class zgOK<Ae4F> : M3uL<ox6I, Ae4F>
        {
            /// <summary>
            /// For graph scope, returns true without consulting the base class when I0LT has more
            /// than two entries; otherwise the base class decides.
            /// </summary>
            public override bool D0NG(exai a)
            {
                if (a.i0Ln(kxfZ.axfN) == S3Di.Graph)
                {
                    if (a.I0LT.Count() <= 2)
                    {
                        return base.D0NG(a);
                    }
                    return true;
                }
                return base.D0NG(a);
            }
        }

        /// <summary>
        /// Write-only mapper: the setter forwards to the caller's action, and the getter returns
        /// default(TValue), which is 0 for int and null for reference types.
        /// </summary>
        private sealed class ActionMapper<TValue> : V3BR<ox6I, TValue>
        {
            private readonly Action<ox6I, TValue> setter;

            public ActionMapper(Action<ox6I, TValue> setter)
            {
                this.setter = setter;
            }

            public TValue this[ox6I key]
            {
                get
                {
                    return default(TValue);
                }
                set
                {
                    this.setter(key, value);
                }
            }
        }

        /// <summary>
        /// Builds the tagged-mapper output handler once c0Hv receives the key and value types as
        /// type arguments. It reuses a handler cached under cacheKey, or else builds one from the
        /// registry mapper; when the registry has no mapper for these types, nothing is offered.
        /// The tag is returned in every case.
        /// </summary>
        private sealed class TaggedMapperOutputHandlerFactory : eV6E<object, p3n2>
        {
            private readonly b3S5 registry;
            private readonly string name;
            private readonly string uri;
            private readonly object tag;
            private readonly EventHandler<zVWE> serializationCallback;
            private readonly object cacheKey;
            private readonly IDictionary<object, w3DD> cache;

            internal TaggedMapperOutputHandlerFactory(b3S5 registry, string name, string uri, object tag, EventHandler<zVWE> serializationCallback, object cacheKey, IDictionary<object, w3DD> cache)
            {
                this.registry = registry;
                this.name = name;
                this.uri = uri;
                this.tag = tag;
                this.serializationCallback = serializationCallback;
                this.cacheKey = cacheKey;
                this.cache = cache;
            }

            public override object c0Hv<me4u, ve4z>(p3n2 c)
            {
                w3DD handler;
                if (!this.cache.TryGetValue(this.cacheKey, out handler))
                {
                    V3BR<me4u, ve4z> mapper = this.registry.e0qc<me4u, ve4z>(this.tag);
                    if (mapper != null)
                    {
                        y3Bj mapperInfo = this.registry.M0qg(this.tag);
                        M3uL<me4u, ve4z> outputHandler = Y3DF.t3m0<me4u, ve4z>(this.name, mapper, this.serializationCallback);
                        outputHandler.q3u5 = mapper;
                        // Sets e3ul only when the mapper info is a subclass of y3Bj, not a plain
                        // y3Bj.
                        if (mapperInfo != null && mapperInfo.GetType() != typeof(y3Bj))
                        {
                            outputHandler.e3ul = mapperInfo;
                        }
                        outputHandler.k3Dd(this.uri);
                        handler = outputHandler;
                    }
                }
                if (handler != null)
                {
                    this.cache[this.cacheKey] = handler;
                    c.a3nH(handler);
                }
                return this.tag;
            }
        }

        /// <summary>
        /// Per-type enum tables keyed by the enum type and passed to xVwM.
        /// </summary>
        private class EnumMaps
        {
            internal readonly IDictionary<Type, IDictionary<string, long>> NameValues = new Dictionary<Type, IDictionary<string, long>>();
            internal readonly IDictionary<Type, IDictionary<string, long>> AlternateNameValues = new Dictionary<Type, IDictionary<string, long>>();
            internal readonly IDictionary<Type, IDictionary<long, string>> ValueNames = new Dictionary<Type, IDictionary<long, string>>();
        }

        /// <summary>
        /// Value serializer context for markup conversion. GetValueSerializerFor answers from a
        /// fixed table and generated serializers, GetService always returns null, and the component
        /// change methods do nothing.
        /// </summary>
        private sealed class ValueSerializerContext : IValueSerializerContext, ITypeDescriptorContext, IServiceProvider
        {
            private static readonly IDictionary<Type, ValueSerializer> serializers;
            private readonly object instance;
            private readonly IContainer container;
            private readonly PropertyDescriptor propertyDescriptor;

            /// <summary>
            /// Fixed serializers keyed by exact type. The table is static, so all contexts share
            /// it.
            /// </summary>
            static ValueSerializerContext()
            {
                serializers = new Dictionary<Type, ValueSerializer>();
                serializers[typeof(Brush)] = new BrushValueSerializer();
                serializers[typeof(PointD)] = new sxlN();
                serializers[typeof(RectD)] = new qxo3();
                serializers[typeof(SizeD)] = new Yx5x();
                serializers[typeof(InsetsD)] = new Nx50();
                serializers[typeof(Pen)] = new LVwS();
                serializers[typeof(Color)] = new sVEY();
                serializers[typeof(TextDecorationCollection)] = new NVcP();
                serializers[typeof(System.Windows.Media.Matrix)] = new MatrixValueSerializer();
                serializers[typeof(Property)] = new Hx8J();
                serializers[typeof(Type)] = new TxfM();
                serializers[typeof(Color[])] = new Fxl9<Color>();
                serializers[typeof(ImageSource)] = new mxfR();
                serializers[typeof(Typeface)] = new NxlZ();
                serializers[typeof(MarkupExtension)] = new JVcx();
            }

            public ValueSerializerContext(object instance, IContainer container, PropertyDescriptor propertyDescriptor)
            {
                this.instance = instance;
                this.container = container;
                this.propertyDescriptor = propertyDescriptor;
            }

            /// <summary>
            /// Must be set before an enum type is looked up; c0NU sets it for every context it
            /// creates.
            /// </summary>
            internal EnumMaps EnumMaps { private get; set; }

            public bool OnComponentChanging()
            {
                return true;
            }

            public void OnComponentChanged()
            {
            }

            public IContainer Container
            {
                get
                {
                    return this.container;
                }
            }

            public object Instance
            {
                get
                {
                    return this.instance;
                }
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get
                {
                    return this.propertyDescriptor;
                }
            }

            /// <summary>
            /// Lookup order: enums get an xVwM over EnumMaps; then an exact table entry is used;
            /// then the first entry whose key type is assignable from c, so SolidColorBrush finds
            /// the Brush serializer. Next, arrays of primitives or enums get Fxl9&lt;T&gt; (int[]
            /// gives Fxl9&lt;int&gt;), and types for which ogON.AgOA yields a closed one-argument
            /// collection type with a primitive or enum item get aVxf&lt;c, T&gt;. String gets
            /// null; anything else falls back to ValueSerializer.GetSerializerFor.
            /// </summary>
            public ValueSerializer GetValueSerializerFor(Type c)
            {
                if (c.IsEnum)
                {
                    return new xVwM(c, this.EnumMaps.NameValues, this.EnumMaps.ValueNames, this.EnumMaps.AlternateNameValues);
                }
                ValueSerializer result;
                if (serializers.TryGetValue(c, out result))
                {
                    return result;
                }
                foreach (KeyValuePair<Type, ValueSerializer> entry in serializers)
                {
                    if (entry.Key.IsAssignableFrom(c))
                    {
                        return entry.Value;
                    }
                }
                if (c.IsArray)
                {
                    Type elementType = c.GetElementType();
                    if (elementType.IsPrimitive || elementType.IsEnum)
                    {
                        return (ValueSerializer)Activator.CreateInstance(typeof(Fxl9<>).MakeGenericType(new Type[]
                        {
                            elementType
                        }));
                    }
                }
                Type collectionType = ogON.AgOA(c, typeof(ICollection<>));
                if (collectionType != null && !collectionType.IsGenericTypeDefinition)
                {
                    Type[] genericArguments = collectionType.GetGenericArguments();
                    if (genericArguments.Length == 1)
                    {
                        Type itemType = genericArguments[0];
                        if (itemType.IsPrimitive || itemType.IsEnum)
                        {
                            return (ValueSerializer)Activator.CreateInstance(typeof(aVxf<,>).MakeGenericType(new Type[]
                            {
                                c,
                                itemType
                            }));
                        }
                    }
                }
                if (c == typeof(string))
                {
                    return null;
                }
                return ValueSerializer.GetSerializerFor(c);
            }

            /// <summary>
            /// Uses only the property's type.
            /// </summary>
            public ValueSerializer GetValueSerializerFor(PropertyDescriptor c)
            {
                return this.GetValueSerializerFor(c.PropertyType);
            }

            public object GetService(Type c)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies each C3s0 entry into the writer with the same key and value type.
        /// </summary>
        private sealed class WriterPropertyVisitor : bg7P.tg7g
        {
            private readonly k3zK writer;

            public WriterPropertyVisitor(k3zK writer)
            {
                this.writer = writer;
            }

            public void R0AG<Re9x>(SxfK<Re9x> a, Re9x je93, object[] c)
            {
                this.writer.v0iU<Re9x>(a, je93);
            }
        }

        /// <summary>
        /// Copies each y3sB entry into the parser with the same key and value type.
        /// </summary>
        private sealed class ParserPropertyVisitor : bg7P.tg7g
        {
            private readonly u3hF parser;

            public ParserPropertyVisitor(u3hF parser)
            {
                this.parser = parser;
            }

            public void R0AG<Fe9b>(SxfK<Fe9b> a, Fe9b le9R, object[] c)
            {
                this.parser.B0iQ<Fe9b>(a, le9R);
            }
        }

        /// <summary>
        /// Graph-scope output of a complex GraphSettings value under the GraphSettings key. The
        /// default value is null and L3Dq is false.
        /// </summary>
        private sealed class GraphSettingsOutputHandler : O3Da<ox6I, GraphSettings>
        {
            public GraphSettingsOutputHandler()
                : base(S3Di.Graph, "GraphSettings", z3D6.Complex)
            {
                this.L3Dq = false;
                this.X3Dr = null;
                this.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/GraphSettings");
            }

            protected override void WriteValueCore(exai a, GraphSettings c)
            {
                r3Dk.R3DA<GraphSettings>(a, c);
            }

            /// <summary>
            /// Returns null when I0LT has more than two entries; otherwise returns a new
            /// GraphSettings filled from the graph by B0Hk.
            /// </summary>
            protected override GraphSettings GetValue(exai a, ox6I c)
            {
                if (a.I0LT.Count > 2)
                {
                    return null;
                }
                GraphSettings graphSettings = new GraphSettings();
                graphSettings.B0Hk(c);
                return graphSettings;
            }
        }

        /// <summary>
        /// Writes each item's Tag.
        /// </summary>
        private class UserTagsOutputHandler : M3uL<Mxyi, object>
        {
            public UserTagsOutputHandler()
                : base("UserTags")
            {
                this.q3u5 = kVWa.HVWf<Mxyi, object>(item => item.Tag);
                this.L3Dq = false;
                this.k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/UserTags");
            }

            /// <summary>
            /// Reports true for graph scope when I0LT has more than two entries, and for node, port
            /// or edge scope when that item type is in the Vxfl flags; otherwise the base class
            /// decides.
            /// </summary>
            public override bool D0NG(exai c)
            {
                S3Di scope = c.i0Ln(kxfZ.axfN);
                GraphItemTypes ignoredTypes = c.i0Ln(kxfZ.Vxfl);
                if (scope == S3Di.Graph && c.I0LT.Count() > 2)
                {
                    return true;
                }
                if (scope == S3Di.Node && (ignoredTypes & GraphItemTypes.Node) == GraphItemTypes.Node)
                {
                    return true;
                }
                if (scope == S3Di.Port && (ignoredTypes & GraphItemTypes.Port) == GraphItemTypes.Port)
                {
                    return true;
                }
                if (scope == S3Di.Edge && (ignoredTypes & GraphItemTypes.Edge) == GraphItemTypes.Edge)
                {
                    return true;
                }
                return base.D0NG(c);
            }
        }

        /// <summary>
        /// Writes an owner's Labels collection. D0NG is true only when there is a current owner
        /// with zero labels, and false when there is no current owner.
        /// </summary>
        private sealed class LabelsOutputHandler<TOwner> : M3uL<TOwner, IEnumerable<sxyv>> where TOwner : zxZu
        {
            public LabelsOutputHandler(string name)
                : base(name)
            {
                this.q3u5 = kVWa.HVWf<TOwner, IEnumerable<sxyv>>(owner => owner.Labels);
                this.L3Dq = false;
            }

            public override bool D0NG(exai c)
            {
                TOwner owner = c.GetCurrent<TOwner>();
                return owner != null && owner.Labels.Count == 0;
            }
        }

        /// <summary>
        /// Writes an edge's Bends. D0NG is true only for a current edge with no bends.
        /// </summary>
        private sealed class BendsOutputHandler : M3uL<txO9, IEnumerable<WxLX>>
        {
            public BendsOutputHandler(string name)
                : base(name)
            {
                this.q3u5 = kVWa.HVWf<txO9, IEnumerable<WxLX>>(edge => edge.Bends);
                this.L3Dq = false;
            }

            public override bool D0NG(exai c)
            {
                txO9 edge = c.GetCurrent<txO9>();
                return edge != null && edge.Bends.Count == 0;
            }
        }

        /// <summary>
        /// Adapter that forwards the typed c0Hv call to the caller's Cg7j factory through D0AK.
        /// </summary>
        private class FactoryInputHandlerCreator : eV6E<H3XI, k3nn>
        {
            private readonly Cg7j factory;

            public FactoryInputHandlerCreator(Cg7j factory)
            {
                this.factory = factory;
            }

            public override H3XI c0Hv<ue9K, Le9j>(k3nn c)
            {
                return this.factory.D0AK<ue9K, Le9j>(c);
            }
        }

        /// <summary>
        /// Two-way prefix table filled from XmlnsPrefixAttribute entries. t0Lh returns null for an
        /// unknown namespace, and V0LY returns null for a null or unknown prefix.
        /// </summary>
        private class XmlnsPrefixProvider : Nxa6
        {
            private readonly IDictionary<string, string> prefixesByNamespace = new Dictionary<string, string>();
            private readonly IDictionary<string, string> namespacesByPrefix = new Dictionary<string, string>();

            public string t0Lh(string a)
            {
                if (!this.prefixesByNamespace.ContainsKey(a))
                {
                    return null;
                }
                return this.prefixesByNamespace[a];
            }

            public string V0LY(string a)
            {
                if (a == null)
                {
                    return null;
                }
                if (!this.namespacesByPrefix.ContainsKey(a))
                {
                    return null;
                }
                return this.namespacesByPrefix[a];
            }

            /// <summary>
            /// Later attributes overwrite earlier entries in both directions. If one prefix is
            /// declared for two namespaces, namespacesByPrefix keeps the last namespace, while
            /// prefixesByNamespace maps both namespaces to that prefix.
            /// </summary>
            public void AddAssembly(Assembly assembly)
            {
                foreach (object customAttribute in assembly.GetCustomAttributes(typeof(XmlnsPrefixAttribute), true))
                {
                    XmlnsPrefixAttribute prefixAttribute = customAttribute as XmlnsPrefixAttribute;
                    if (prefixAttribute == null)
                    {
                        continue;
                    }
                    string prefix = prefixAttribute.Prefix;
                    string xmlNamespace = prefixAttribute.XmlNamespace;
                    this.prefixesByNamespace[xmlNamespace] = prefix;
                    this.namespacesByPrefix[prefix] = xmlNamespace;
                }
            }
        }

        /// <summary>
        /// Reads UserTags into "CreationProperties.Tag", except in graph scope, where the tag is
        /// set on the key item directly.
        /// </summary>
        private class UserTagsInputHandler : w3t0<Mxyi, object>
        {
            public UserTagsInputHandler()
                : base(P3pr.IVyX, "CreationProperties.Tag")
            {
            }

            /// <summary>
            /// An item is ignored when the current scope is node, port or edge and that item type
            /// is in the Vxfl flags, the same test UserTagsOutputHandler uses.
            /// </summary>
            private static bool IsIgnored(YxaD context)
            {
                S3Di scope = context.C0y8(kxfZ.axfN);
                GraphItemTypes ignoredTypes = context.C0y8(kxfZ.Vxfl);
                return (scope == S3Di.Node && (ignoredTypes & GraphItemTypes.Node) == GraphItemTypes.Node)
                    || (scope == S3Di.Port && (ignoredTypes & GraphItemTypes.Port) == GraphItemTypes.Port)
                    || (scope == S3Di.Edge && (ignoredTypes & GraphItemTypes.Edge) == GraphItemTypes.Edge);
            }

            /// <summary>
            /// Both entry points return early for ignored items, so nothing is parsed or stored for
            /// them.
            /// </summary>
            public override void V0N0(YxaD a, XObject c)
            {
                if (IsIgnored(a))
                {
                    return;
                }
                base.V0N0(a, c);
            }

            public override void q0Ne(YxaD a)
            {
                if (IsIgnored(a))
                {
                    return;
                }
                base.q0Ne(a);
            }

            /// <summary>
            /// In graph scope with both key and data present, Tag is set directly. Every other
            /// case, null data included, stores data in the M3Xo service under
            /// "CreationProperties.Tag".
            /// </summary>
            protected override void SetValue([Fxfb] YxaD context, [CanBeNull] Mxyi key, [CanBeNull] object data)
            {
                if (context.C0y8(kxfZ.axfN) == S3Di.Graph && key != null && data != null)
                {
                    key.Tag = data;
                    return;
                }
                PxaH.ixa1<M3Xo>(context)["CreationProperties.Tag"] = data;
            }
        }

        /// <summary>
        /// Registers with P3pr.IV34, and applies parsed settings to the graph through X0H1 only
        /// when both the graph and the settings are non-null.
        /// </summary>
        private sealed class GraphSettingsInputHandler : S3tM<ox6I, GraphSettings>
        {
            public GraphSettingsInputHandler()
            {
                this.e3pe(P3pr.IV34);
            }

            protected override void SetValue(YxaD a, ox6I c, GraphSettings e)
            {
                if (c != null && e != null)
                {
                    e.X0H1(c);
                }
            }
        }

        /// <summary>
        /// Reads labels into "CreationProperties.Labels". When kxfZ.sxfT is set, null entries, such
        /// as labels that f0Iv turned into null, are filtered out lazily with Where.
        /// </summary>
        private class LabelsInputHandler<TOwner> : w3t0<TOwner, IEnumerable<object>> where TOwner : class, zxZu
        {
            public LabelsInputHandler()
                : base(P3pr.IVyX, "CreationProperties.Labels")
            {
            }

            protected override IEnumerable<object> ParseDataCore(YxaD c, XObject e)
            {
                IEnumerable<object> labels = base.ParseDataCore(c, e);
                if (c.C0y8(kxfZ.sxfT) && labels != null)
                {
                    return labels.Where(label => label != null);
                }
                return labels;
            }
        }
    }
}
