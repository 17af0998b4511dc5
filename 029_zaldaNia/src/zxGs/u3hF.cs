/*
 * Loads an XML document into an ox6I graph and gives the load extension points. The P0i4 overloads
 * for a URI, a stream or a reader parse an XDocument and turn XmlException into IOException. They
 * then pass it to the XDocument overload, which may fill the kxfZ.Wxfk property from the document,
 * builds a ParseContext bound to this parser and the graph, and runs w3Xi over it. During the
 * load, G0ya and M0i5 ask registered handlers for values. Settings sit in a property bag keyed by
 * SxfK, and services sit in a lookup keyed by type, and ParseContext forwards reads to both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace zxGs
{
	public class u3hF
	{
		private EventHandler<k3nn> queryInputHandlers;
		private EventHandler<E3tC> deserializing;
		private EventHandler<G3nO> parsing;
		private EventHandler<G3nO> parsed;
		/// <summary>
		/// Values are stored as object. C0y8 falls back to the key's own jxfa() when a value is
		/// missing or of the wrong type.
		/// </summary>
		private readonly Dictionary<object, object> properties = new Dictionary<object, object>();
		private readonly pVEc lookup = new pVEc();

		[SpecialName]
		public void v3ht(EventHandler<k3nn> handler)
		{
			queryInputHandlers += handler;
		}

		[SpecialName]
		public void O3hu(EventHandler<k3nn> handler)
		{
			queryInputHandlers -= handler;
		}

		[SpecialName]
		public void T3YW(EventHandler<E3tC> handler)
		{
			// The new handler goes before the existing ones, so the handler added last runs first
			// in m0II and can stop the earlier ones.
			deserializing = (EventHandler<E3tC>)Delegate.Combine(handler, deserializing);
		}

		[SpecialName]
		public void T3YP(EventHandler<E3tC> handler)
		{
			deserializing = (EventHandler<E3tC>)Delegate.Remove(deserializing, handler);
		}

		protected virtual void i0IN(k3nn args)
		{
			if (queryInputHandlers != null)
			{
				queryInputHandlers(this, args);
			}
		}

		protected virtual void m0II(E3tC args)
		{
			if (deserializing == null)
			{
				return;
			}
			// Handlers are called one at a time so that the loop stops after the first one that
			// marks args through M3tI.
			Delegate[] invocationList = deserializing.GetInvocationList();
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
		/// A value is returned only when a handler marked the args; otherwise default(T). If the
		/// stored value is not a T, the cast throws.
		/// </summary>
		public virtual T G0ya<T>(YxaD context, XObject element)
		{
			E3tC e3tC = new E3tC(context, element, typeof(T));
			m0II(e3tC);
			if (e3tC.M3tI())
			{
				return (T)e3tC.L3tN;
			}
			return default(T);
		}

		/// <summary>
		/// Every query-input handler can add to the same list. With no handlers the list comes back
		/// empty.
		/// </summary>
		public virtual IList<H3XI> M0i5(YxaD context, XElement keyDefinition)
		{
			List<H3XI> list = new List<H3XI>();
			k3nn args = new k3nn(context, keyDefinition, list);
			i0IN(args);
			return list;
		}

		public virtual void P0i4(ox6I graph, XDocument document, z3F7 elementFactory)
		{
			// Records the document's base URI only when no base URI setting is present yet, so a
			// value set by the caller wins; a base URI taken from the document is removed again
			// after the load.
			bool baseUriFromDocument = false;
			if (string.IsNullOrEmpty(C0y8(kxfZ.Wxfk)))
			{
				B0iQ(kxfZ.Wxfk, document.BaseUri);
				baseUriFromDocument = true;
			}
			YxaD context = d0i9(graph);
			try
			{
				new w3Xi(this, elementFactory).r3X6(context, graph, document);
			}
			finally
			{
				// Because this runs in finally, the property taken from the document is removed
				// even when w3Xi throws.
				if (baseUriFromDocument)
				{
					Y0iC(kxfZ.Wxfk);
				}
			}
		}

		/// <summary>
		/// The XmlException catch also covers exceptions raised by the nested load, not only by
		/// parsing. Any other exception passes through unchanged.
		/// </summary>
		public virtual void P0i4(ox6I graph, Stream stream, z3F7 elementFactory)
		{
			StreamReader reader = new StreamReader(stream);
			try
			{
				XDocument document = XDocument.Load(reader);
				P0i4(graph, document, elementFactory);
			}
			catch (XmlException exception)
			{
				throw new IOException("Error reading Xml", exception);
			}
		}

		public virtual void P0i4(ox6I graph, TextReader reader, z3F7 elementFactory)
		{
			try
			{
				XDocument document = XDocument.Load(reader);
				P0i4(graph, document, elementFactory);
			}
			catch (XmlException exception)
			{
				throw new IOException("Error reading Xml", exception);
			}
		}

		public virtual void P0i4(ox6I graph, string uri, z3F7 elementFactory)
		{
			try
			{
				// SetBaseUri gives the document the URI as BaseUri. The stream and reader loads do
				// not set it, so their BaseUri is empty.
				XDocument document = XDocument.Load(uri, LoadOptions.SetBaseUri);
				P0i4(graph, document, elementFactory);
			}
			catch (XmlException exception)
			{
				throw new IOException("Error reading Xml", exception);
			}
		}

		/// <summary>
		/// Subclasses can override this to supply another YxaD, which is then used by P0i4.
		/// </summary>
		protected virtual YxaD d0i9(ox6I graph)
		{
			ParseContext context = new ParseContext(this);
			context.SetGraph(graph);
			return context;
		}

		public virtual void B0iQ<T>(SxfK<T> key, T value)
		{
			properties[key] = value;
		}

		public virtual void Y0iC<T>(SxfK<T> key)
		{
			properties.Remove(key);
		}

		/// <summary>
		/// Example: if a string is stored under a key typed SxfK&lt;int&gt;, the type test fails
		/// and key.jxfa() is returned instead of throwing.
		/// </summary>
		public virtual T C0y8<T>(SxfK<T> key)
		{
			if (!properties.TryGetValue(key, out var value) || !(value is T result))
			{
				return key.jxfa();
			}
			return result;
		}

		/// <summary>
		/// Registration uses the type argument, not the runtime type: h0CR&lt;object&gt;(x)
		/// registers x under object.
		/// </summary>
		public virtual void h0CR<T>(T instance)
		{
			lookup.kVEw(typeof(T), instance);
		}

		public virtual void C0yO<T>()
		{
			lookup.Remove(typeof(T));
		}

		public virtual object x0iq(Type type)
		{
			// Only the exact type u3hF returns this parser. Any other type, subclasses included,
			// goes to lookup.
			if (type == typeof(u3hF))
			{
				return this;
			}
			return lookup.Lookup(type);
		}

		internal void j3hh(G3nO a)
		{
			J0Ia(a);
		}

		protected virtual void J0Ia(G3nO args)
		{
			if (parsing != null)
			{
				parsing(this, args);
			}
		}

		[SpecialName]
		public void G3Yc(EventHandler<G3nO> handler)
		{
			// The compare-exchange loop retries if another thread changed parsing between the read
			// and the write, so concurrent adds and removes are not lost. The v3ht and T3YW
			// handlers do not use this.
			EventHandler<G3nO> eventHandler = parsing;
			EventHandler<G3nO> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<G3nO> value = (EventHandler<G3nO>)Delegate.Combine(eventHandler2, handler);
				eventHandler = Interlocked.CompareExchange(ref parsing, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		[SpecialName]
		public void H3Yw(EventHandler<G3nO> handler)
		{
			EventHandler<G3nO> eventHandler = parsing;
			EventHandler<G3nO> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<G3nO> value = (EventHandler<G3nO>)Delegate.Remove(eventHandler2, handler);
				eventHandler = Interlocked.CompareExchange(ref parsing, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		internal void C3hY(G3nO a)
		{
			u0If(a);
		}

		protected virtual void u0If(G3nO args)
		{
			if (parsed != null)
			{
				parsed(this, args);
			}
		}

		[SpecialName]
		public void p3Y3(EventHandler<G3nO> handler)
		{
			EventHandler<G3nO> eventHandler = parsed;
			EventHandler<G3nO> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<G3nO> value = (EventHandler<G3nO>)Delegate.Combine(eventHandler2, handler);
				eventHandler = Interlocked.CompareExchange(ref parsed, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		[SpecialName]
		public void H3YV(EventHandler<G3nO> handler)
		{
			EventHandler<G3nO> eventHandler = parsed;
			EventHandler<G3nO> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<G3nO> value = (EventHandler<G3nO>)Delegate.Remove(eventHandler2, handler);
				eventHandler = Interlocked.CompareExchange(ref parsed, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		private sealed class ParseContext : YxaD, VxaX
		{
			private static readonly zaldaNia.Utils.IListEnumerable<object> EmptyObjects = new pxhZ<object>(null);

			private readonly u3hF parser;
			private ox6I graph;
			private readonly A3Y4 contextData = new A3Y4();

			public ParseContext(u3hF parser)
			{
				this.parser = parser;
			}

			/// <summary>
			/// The context's own data and the context itself come first. Every other type is
			/// resolved by the parser's x0iq.
			/// </summary>
			public object Lookup(Type type)
			{
				if (type == typeof(A3Y4))
				{
					return contextData;
				}
				if (type == typeof(YxaD))
				{
					return this;
				}
				return parser.x0iq(type);
			}

			[SpecialName]
			public zaldaNia.Utils.IListEnumerable<object> L0Lp()
			{
				return EmptyObjects;
			}

			/// <summary>
			/// Always returns default(T), whatever T is.
			/// </summary>
			public T GetCurrent<T>()
			{
				return default(T);
			}

			[SpecialName]
			public J3Fe J0yj()
			{
				// This is the same object that Lookup returns for A3Y4.
				return contextData;
			}

			internal void SetGraph(ox6I graph)
			{
				this.graph = graph;
			}

			[SpecialName]
			public ox6I BS2U()
			{
				return graph;
			}

			public T C0y8<T>(SxfK<T> key)
			{
				// Values are read from the parser at call time, so changes made during a load are
				// seen here.
				return parser.C0y8<T>(key);
			}

			public T G0ya<T>(YxaD context, XObject targetNode)
			{
				return parser.G0ya<T>(context, targetNode);
			}
		}
	}
}
