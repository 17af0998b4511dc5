/*
 * Serializes a graph to GraphML through an event-driven writer: GraphMLWriter builds a root
 * WriteContext, raises Writing, then runs one or two KeyedWriter passes whose key-definition
 * handlers are gathered per KeyScope from the QueryOutputHandlers event. With shared references
 * enabled, a first pass writes into NullGraphMLWriter only to gather namespace declarations, and a
 * second pass replays those namespaces and emits a SharedData block listing the collected
 * references. Serializing items and looking up reference ids are delegated to handler chains that
 * stop at the first handler marking its args handled. Context values and registered services live
 * on the GraphMLWriter and the root WriteContext reads them from there. The event-args types for
 * these events and a WPF ArrowControl whose measured size falls back to 10 per unset dimension sit
 * alongside.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
	public  class GraphMLWriter
	{
		/// <summary>
		/// Chain behind HandleSerialization; each add prepends, so the newest subscriber is first
		/// in the invocation list.
		/// </summary>
		private System.EventHandler<SerializingEventArgs> serializationHandlers;
		private System.EventHandler<OutputHandlerEventArgs> outputHandlerQueries;
		/// <summary>
		/// One-shot flags: once set they stay set, so OnFirstSerializationHandler and
		/// OnFirstOutputHandler run on the first add only, even if every handler is later removed
		/// and a new one added.
		/// </summary>
		private bool serializationHandlerAdded;
		private bool outputHandlerAdded;
		private System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> queryReferenceIdHandlers;
		private System.EventHandler<GraphMLWritingEventArgs> writingHandlers;

		/// <summary>
		/// Add and remove swap the delegate with a compare-exchange loop: if another thread changed
		/// writingHandlers between the read and the swap, CompareExchange returns the newer value
		/// and the combine or removal is retried on it, so concurrent subscriptions are not lost.
		/// </summary>
		public  event System.EventHandler<GraphMLWritingEventArgs> Writing
		{
			add
			{
				System.EventHandler<GraphMLWritingEventArgs> current = writingHandlers;
				System.EventHandler<GraphMLWritingEventArgs> previous;
				do
				{
					previous = current;
					System.EventHandler<GraphMLWritingEventArgs> combined = (System.EventHandler<GraphMLWritingEventArgs>)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange<System.EventHandler<GraphMLWritingEventArgs>>(ref writingHandlers, combined, previous);
				}
				 while ((object)current != (object)previous);
			}
			remove
			{
				System.EventHandler<GraphMLWritingEventArgs> current = writingHandlers;
				System.EventHandler<GraphMLWritingEventArgs> previous;
				do
				{
					previous = current;
					System.EventHandler<GraphMLWritingEventArgs> combined = (System.EventHandler<GraphMLWritingEventArgs>)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange<System.EventHandler<GraphMLWritingEventArgs>>(ref writingHandlers, combined, previous);
				}
				 while ((object)current != (object)previous);
			}
		}

		/// <summary>
		/// Subscribers are consulted by OnQueryReferenceId, which the ReferenceCollector built in
		/// Write reaches through HandleQueryReferenceId.
		/// </summary>
		public  event System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> QueryReferenceId
		{
			add
			{
				System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> current = queryReferenceIdHandlers;
				System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> previous;
				do
				{
					previous = current;
					System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> combined = (System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs>)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange<System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs>>(ref queryReferenceIdHandlers, combined, previous);
				}
				 while ((object)current != (object)previous);
			}
			remove
			{
				System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> current = queryReferenceIdHandlers;
				System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> previous;
				do
				{
					previous = current;
					System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> combined = (System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs>)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange<System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs>>(ref queryReferenceIdHandlers, combined, previous);
				}
				 while ((object)current != (object)previous);
			}
		}

		/// <summary>
		/// Writes the graph through the given output writer, in one pass or in a discard pass plus
		/// a real pass depending on WriteSharedReferences.
		/// </summary>
		public  virtual void Write([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IGraph graph, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter writer)
		{
			// CreateContext has already attached the context's events to this writer's registry
			// and stored the graph before Writing fires.
			zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context = CreateContext(graph, writer);
			// Raised before the try block, so an exception from a Writing handler reaches the
			// caller as is, not wrapped in IOException.
			OnWriting(new zaldaNia.jalsaTro.GraphML.Writer.GraphMLWritingEventArgs(context, null));
			try
			{
				// The flag comes from this writer's own values via WriteContext.GetContextValue;
				// if it was never set, the key's default chooses the branch.
				if (context.GetContextValue<bool>(SerializationProperties.WriteSharedReferences))
				{
					zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter.NamespaceDeclarations namespaceDeclarations = new zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter.NamespaceDeclarations();
					ReferenceCollector collector = new ReferenceCollector();
					// The collector's reference-id queries are forwarded to this writer's
					// QueryReferenceId subscribers.
					collector.AddQueryReferenceIdHandler(new System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs>(HandleQueryReferenceId));
					ReferenceWriter referenceWriter = new ReferenceWriter(context, collector);

					// First pass: everything written goes to NullGraphMLWriter and is dropped;
					// what this method keeps from it is the set of global namespaces left on that
					// writer's namespace manager.
					zaldaNia.jalsaTro.GraphML.Writer.NullGraphMLWriter nullWriter = new zaldaNia.jalsaTro.GraphML.Writer.NullGraphMLWriter();
					referenceWriter.Writer = nullWriter;
					referenceWriter.SetKeyed<zaldaNia.jalsaTro.GraphML.KeyScope>(SerializationProperties.CurrentKeyScope, zaldaNia.jalsaTro.GraphML.KeyScope.Graphml);
					System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.GraphML.KeyScope, System.Collections.Generic.IList<IKeyDefinitionWriter>> referenceHandlerMap = CreateHandlerMap(referenceWriter);
					GraphMLWriter.SharedDataDefinition referenceSharedData = new zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter.SharedDataDefinition();
					// Registered under KeyScope.All with its still-empty reference list, so the
					// discard pass also goes through a SharedData element.
					referenceHandlerMap[KeyScope.All].Add(referenceSharedData);

					KeyedWriter referencePass = new KeyedWriter(this, referenceHandlerMap);
					this.eventRegistry.Attach(referenceWriter.WriteEvents);
					referencePass.Write(referenceWriter);
					// Must come after referencePass.Write and before sharedPass.Write, because
					// ApplyNamespaces, subscribed below, iterates this dictionary when the second
					// pass raises GraphMLWriting.
					namespaceDeclarations.namespaces = nullWriter.NamespaceManager.GlobalNamespaces;

					SharedDataWriter sharedDataWriter = new SharedDataWriter(context, collector);
					sharedDataWriter.SetKeyed<zaldaNia.jalsaTro.GraphML.KeyScope>(SerializationProperties.CurrentKeyScope, zaldaNia.jalsaTro.GraphML.KeyScope.Graphml);
					// On the real output, GraphMLWriting registers the namespaces gathered by the
					// discard pass, the configured top-level namespaces, and writes the
					// schema-location attribute.
					sharedDataWriter.WriteEvents.GraphMLWriting += namespaceDeclarations.ApplyNamespaces;
					sharedDataWriter.WriteEvents.GraphMLWriting += RegisterToplevelNamespaces;
					sharedDataWriter.WriteEvents.GraphMLWriting += WriteSchemaLocationAttribute;
					System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.GraphML.KeyScope, System.Collections.Generic.IList<IKeyDefinitionWriter>> sharedHandlerMap = CreateHandlerMap(sharedDataWriter);
					GraphMLWriter.SharedDataDefinition sharedData = new zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter.SharedDataDefinition();
					sharedHandlerMap[KeyScope.All].Add(sharedData);

					// References are collected before the second pass and handed to sharedData,
					// whose WriteDataTag writes them; InternalReferences is assigned nowhere else,
					// so without this line the SharedData element would stay empty.
					collector.Collect(sharedDataWriter);
					sharedData.InternalReferences = collector.References;
					KeyedWriter sharedPass = new KeyedWriter(this, sharedHandlerMap);
					this.eventRegistry.Attach(sharedDataWriter.WriteEvents);
					sharedPass.Write(sharedDataWriter);
				}
				else
				{
					// Without shared references a single pass runs on a child of the root context,
					// with no SharedData definition and no discard-pass namespaces.
					zaldaNia.jalsaTro.GraphML.Writer.ChildWriteContext childContext = new zaldaNia.jalsaTro.GraphML.Writer.ChildWriteContext(context);
					childContext.SetKeyed<zaldaNia.jalsaTro.GraphML.KeyScope>(SerializationProperties.CurrentKeyScope, zaldaNia.jalsaTro.GraphML.KeyScope.Graphml);

					childContext.WriteEvents.GraphMLWriting += RegisterToplevelNamespaces;
					childContext.WriteEvents.GraphMLWriting += WriteSchemaLocationAttribute;
					new KeyedWriter(this, CreateHandlerMap(childContext)).Write(childContext);
				}

			}
			catch (System.IO.IOException)
			{
				// IOExceptions keep their type; any other exception from inside the try is wrapped
				// in an IOException that carries it as InnerException.
				throw;
			}
			catch (System.Exception exception)
			{
				throw new System.IO.IOException("An exception occured during writing.", exception);
			}
		}

		/// <summary>
		/// Calls every Writing subscriber; unlike the serialization and reference-id chains, there
		/// is no Handled short-circuit.
		/// </summary>
		protected  virtual void OnWriting([zaldaNia.Support.Annotations.NotNull] GraphMLWritingEventArgs args)
		{
			if (writingHandlers != null)
			{
				writingHandlers(this, args);
			}
		}

		/// <summary>
		/// Each add puts the new handler in front of the chain (value is Combine's first argument):
		/// after adding A then B, OnQueryOutputHandlers calls B then A, and CreateHandlerMap lists
		/// B's definitions ahead of A's within a scope.
		/// </summary>
		public  event System.EventHandler<OutputHandlerEventArgs> QueryOutputHandlers
		{
			add
			{
				if (!this.outputHandlerAdded)
				{
					this.outputHandlerAdded = true;
					OnFirstOutputHandler();
				}
				outputHandlerQueries = (System.EventHandler<OutputHandlerEventArgs>)System.Delegate.Combine(value, outputHandlerQueries);
			}
			remove
			{
				outputHandlerQueries -= value;
			}
		}

		/// <summary>
		/// Same prepend order as QueryOutputHandlers, which gives later subscribers priority:
		/// OnSerializing stops at the first handler that marks the args handled, so the handler
		/// added last can take an item before earlier ones see it.
		/// </summary>
		public  event System.EventHandler<SerializingEventArgs> HandleSerialization
		{
			add
			{
				if (!serializationHandlerAdded )
				{
                    serializationHandlerAdded = true;
					OnFirstSerializationHandler();
				}
				serializationHandlers = (System.EventHandler<SerializingEventArgs>)System.Delegate.Combine(value, serializationHandlers);
			}
			remove
			{
				serializationHandlers -= value;
			}
		}

		/// <summary>
		/// Hooks for subclasses, called on the first subscription to each event, before that
		/// handler is combined into the chain.
		/// </summary>
		protected  virtual void OnFirstSerializationHandler()
		{
		}

		protected  virtual void OnFirstOutputHandler()
		{
		}

		/// <summary>
		/// Walks the invocation list by hand instead of invoking the multicast delegate, so it can
		/// stop right after the first handler that sets Handled; the remaining handlers are not
		/// called.
		/// </summary>
		protected  virtual void OnSerializing([zaldaNia.Support.Annotations.NotNull] SerializingEventArgs args)
		{
			if (serializationHandlers != null)
			{
				foreach (System.EventHandler<SerializingEventArgs> handler in serializationHandlers.GetInvocationList())
				{
					handler(this, args);
					if (args.Handled)
					{
						break;
					}
				}
			}
		}

		protected  virtual void OnQueryOutputHandlers([zaldaNia.Support.Annotations.NotNull] OutputHandlerEventArgs args)
		{
			if (outputHandlerQueries != null)
			{
				outputHandlerQueries(this, args);
			}
		}

		/// <summary>
		/// Stops at the first handler that leaves the args handled, which ReferenceEventArgs
		/// derives from a non-empty ReferenceId or any assignment to ReferenceType.
		/// </summary>
		protected  virtual void OnQueryReferenceId([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs args)
		{
			if (queryReferenceIdHandlers != null)
			{
				foreach (System.EventHandler<zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs> handler in queryReferenceIdHandlers.GetInvocationList())
				{
					handler(this, args);
					if (args.Handled)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Asks QueryOutputHandlers subscribers to add key-definition writers for this context,
		/// then buckets them by KeyScope. Each scope from GetEnumValues starts with its own empty
		/// list, so Write can Add to map[KeyScope.All] even when no subscriber added anything, and
		/// handlers keep their insertion order within a scope.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected  virtual System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.GraphML.KeyScope, System.Collections.Generic.IList<IKeyDefinitionWriter>> CreateHandlerMap(
			[zaldaNia.Support.Annotations.NotNull]IWriteContext context)
		{
			System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<IKeyDefinitionWriter, zaldaNia.jalsaTro.GraphML.KeyScope>> handlers = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<IKeyDefinitionWriter, zaldaNia.jalsaTro.GraphML.KeyScope>>();
			OutputHandlerEventArgs args = new zaldaNia.jalsaTro.GraphML.Writer.OutputHandlerEventArgs(context, handlers);
			OnQueryOutputHandlers(args);
			System.Collections.Generic.Dictionary<zaldaNia.jalsaTro.GraphML.KeyScope, System.Collections.Generic.IList<IKeyDefinitionWriter>> map = new System.Collections.Generic.Dictionary<zaldaNia.jalsaTro.GraphML.KeyScope, 
                System.Collections.Generic.IList<IKeyDefinitionWriter>>();
			foreach (zaldaNia.jalsaTro.GraphML.KeyScope scope in XmlNodeHelper.GetEnumValues<zaldaNia.jalsaTro.GraphML.KeyScope>())
			{
				map[scope] = new System.Collections.Generic.List<zaldaNia.jalsaTro.GraphML.Writer.IKeyDefinitionWriter>();
			}
			foreach (System.Collections.Generic.KeyValuePair<zaldaNia.jalsaTro.GraphML.Writer.IKeyDefinitionWriter, zaldaNia.jalsaTro.GraphML.KeyScope> entry in handlers)
			{
				map[entry.Value].Add(entry.Key);
			}
			return map;
		}

		/// <summary>
		/// Offers the item with its compile-time type T to the HandleSerialization chain, so
		/// Serialize&lt;object&gt;(ctx, "a") passes typeof(object); if no handler marks it handled,
		/// including when nobody subscribed, GraphMLWriteException is thrown with the item's text
		/// in the message.
		/// </summary>
		protected  virtual void Serialize<T>([zaldaNia.Support.Annotations.NotNull]IWriteContext context, T item)
		{
			zaldaNia.jalsaTro.GraphML.Writer.SerializingEventArgs args = new zaldaNia.jalsaTro.GraphML.Writer.SerializingEventArgs(context, item, typeof(T));
			OnSerializing(args);
			if (args.Handled)
			{
				return;
			}
			throw new GraphMLWriteException("Unable to serialize " + item);
		}
		/// <summary>
		/// Stored under the key object itself; every WriteContext this writer creates reads these
		/// values through GetContextValue.
		/// </summary>
		public  virtual void SetValue<T>([zaldaNia.Support.Annotations.NotNull]zaldaNia.Support.PropertyKey<T> key, [zaldaNia.Support.Annotations.CanBeNull]T value)
		{
			values[key] = value;
		}

		public  virtual void RemoveValue<T>([zaldaNia.Support.Annotations.NotNull]zaldaNia.Support.PropertyKey<T> key)
		{
			values.Remove(key);
		}

		/// <summary>
		/// Falls back to key.DefaultValue when the key is missing and also when the stored value is
		/// not a T; since null never passes 'is T', SetValue(key, null) followed by GetValue(key)
		/// returns the default, not null.
		/// </summary>
		public  virtual T GetValue<T>([zaldaNia.Support.Annotations.NotNull]zaldaNia.Support.PropertyKey<T> key)
		{
			object value;
			if (values.TryGetValue(key, out value) && value is T)
			{
				return (T)value;
			}
			return key.DefaultValue;
		}

		/// <summary>
		/// Stores the instance under typeof(T), the type argument rather than the instance's
		/// runtime type; Unregister&lt;T&gt; removes the entry under that same type.
		/// </summary>
		public  virtual void Register<T>(T instance)
		{
			registeredInstances.Put(typeof(T), instance);
		}

		public  virtual void Unregister<T>()
		{
			registeredInstances.Remove(typeof(T));
		}

		/// <summary>
		/// Reached from WriteContext.Lookup for every type that the context does not answer itself.
		/// </summary>
		[zaldaNia.Support.Annotations.CanBeNull]
		protected  virtual object Lookup([zaldaNia.Support.Annotations.NotNull]System.Type type)
		{
			return registeredInstances.Lookup(type);
		}

		/// <summary>
		/// Builds the root context bound to this writer and the output writer, attaches its event
		/// registry to this writer's WriteEvents, then stores the graph; the context constructor
		/// does not take the graph, so SetGraph is what sets it.
		/// </summary>
		[zaldaNia.Support.Annotations.NotNull]
		protected  virtual zaldaNia.jalsaTro.GraphML.Writer.IWriteContext CreateContext(
			[zaldaNia.Support.Annotations.NotNull]zaldaNia.jalsaTro.UI.Model.IGraph graph, [zaldaNia.Support.Annotations.NotNull]zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter writer)
		{
			zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter.WriteContext context = new zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter.WriteContext(this, writer);
			this.eventRegistry.Attach(context.WriteEvents);
			context.SetGraph(graph);
			return context;
		}
		public  zaldaNia.jalsaTro.GraphML.Writer.WriteEventRegistry WriteEvents
		{
			get
			{
				return this.eventRegistry;
			}
		}

		/// <summary>
		/// Values set through SetValue stay on this instance, so they also apply to later Write
		/// calls on the same writer.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<object, object> values = new System.Collections.Generic.Dictionary<object, object>();
		private readonly zaldaNia.Support.TypeObjectMap registeredInstances = new zaldaNia.Support.TypeObjectMap();
		private readonly WriteEventRegistry eventRegistry = new WriteEventRegistry();

		/// <summary>
		/// Each ToplevelNamespaces entry is passed to RegisterNamespace as key then value; when the
		/// dictionary is null, nothing is registered, not even the markup namespace below.
		/// </summary>
		private  static  void RegisterToplevelNamespaces(object sender, GraphMLWritingEventArgs args)
		{
			System.Collections.Generic.IDictionary<string, string> namespaces = args.Context.GetContextValue<System.Collections.Generic.IDictionary<string, string>>(SerializationProperties.ToplevelNamespaces);
			zaldaNia.jalsaTro.GraphML.Writer.INamespaceManager manager = args.Context.Writer.NamespaceManager;
			if (namespaces != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, string> entry in namespaces)
				{
					manager.RegisterNamespace(entry.Key, entry.Value);
				}

				// The markup namespace is added with prefix "x" only when the configuration does
				// not already list it and the context's reference handler has at least one
				// internal handle.
				if (!namespaces.ContainsKey("http://www.zaldania.com/xml/jalsatro-common/markup/2.0"))
				{
					zaldaNia.jalsaTro.GraphML.References.IReferenceHandler handler = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.GraphML.References.IReferenceHandler>(args.Context);
					if (handler != null && zaldaNia.Support.ReferenceHandleFilter.GetFirst(handler.InternalHandles) != null)
					{
						manager.RegisterNamespace("http://www.zaldania.com/xml/jalsatro-common/markup/2.0", "x");
					}
				}
			}
		}

		/// <summary>
		/// Writes xsi:schemaLocation only when WriteSchemaLocations is true and the dictionary is
		/// non-null; an empty dictionary still writes an empty attribute value.
		/// </summary>
		private  static  void WriteSchemaLocationAttribute(object sender, GraphMLWritingEventArgs args)
		{
			System.Collections.Generic.IDictionary<string, string> schemaLocations = args.Context.GetContextValue<System.Collections.Generic.IDictionary<string, string>>(SerializationProperties.SchemaLocations);
			bool writeSchemaLocations = args.Context.GetContextValue<bool>(SerializationProperties.WriteSchemaLocations);
			if (writeSchemaLocations)
			{
				if (schemaLocations != null)
				{
					System.Text.StringBuilder builder = new System.Text.StringBuilder();
					foreach (System.Collections.Generic.KeyValuePair<string, string> entry in schemaLocations)
					{
						// Pairs are joined as "key value " each, leaving a trailing space: entries
						// A->a.xsd and B->b.xsd give "A a.xsd B b.xsd ".
						builder.Append(entry.Key + " " + entry.Value + " ");
					}
					args.Context.Writer.WriteAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", builder.ToString());
				}
			}
		}

		/// <summary>
		/// Bridge handed to the ReferenceCollector so its reference-id queries reach this writer's
		/// QueryReferenceId chain.
		/// </summary>
		private  void HandleQueryReferenceId(object sender, zaldaNia.jalsaTro.GraphML.References.ReferenceEventArgs args)
		{
			OnQueryReferenceId(args);
		}

		/// <summary>
		/// Key-definition writer for the SharedData block: the data tag lists each internal
		/// reference as an entry, and the key definition has attributes but no content.
		/// </summary>
		public  class SharedDataDefinition : IKeyDefinitionWriter
		{
			[zaldaNia.Support.Annotations.NotNull]
			public  System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.References.IReference> InternalReferences
			{
				get
				{
					return internalReferences;
				}
				set
				{
					internalReferences = value;
				}
			}

			public  zaldaNia.jalsaTro.GraphML.Writer.WritePrecedence Precedence
			{
				get
				{
					return precedence;
				}
			}

			public  System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.Writer.XmlAttributeInfo> KeyDefinitionAttributes
			{
				get
				{
					return new zaldaNia.jalsaTro.GraphML.Writer.XmlAttributeInfo[]
					{
						new zaldaNia.jalsaTro.GraphML.Writer.XmlAttributeInfo("attr.name", null, "SharedData"), 
						new zaldaNia.jalsaTro.GraphML.Writer.XmlAttributeInfo("attr.uri", "http://www.zaldania.com/xml/jalsatro-common/2.0", 
                        "http://www.zaldania.com/xml/jalsatro-common/2.0/SharedData")
					};
				}
			}

			public  System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.Writer.XmlAttributeInfo> DataTagAttributes
			{
				get
				{
					return zaldaNia.Support.EmptyEnumerable<zaldaNia.jalsaTro.GraphML.Writer.XmlAttributeInfo>.Instance;
				}
			}

			/// <summary>
			/// A key definition is asked for only when the object stack holds more than one object;
			/// the root WriteContext's stack is always empty, so there it answers false.
			/// </summary>
			public  bool RequiresKeyDefinition(zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx)
			{
				return ctx.ObjectStack.Count > 1;
			}

			/// <summary>
			/// One child context is reused for all references: WritingReference is overwritten with
			/// each subject just before that reference's entry is serialized. With no references,
			/// an empty SharedData element is still written.
			/// </summary>
			public  void WriteDataTag(zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx)
			{
				zaldaNia.jalsaTro.GraphML.Writer.ChildWriteContext childContext = new zaldaNia.jalsaTro.GraphML.Writer.ChildWriteContext(ctx);
				ctx.Writer.WriteStartElement("SharedData", "http://www.zaldania.com/xml/jalsatro-common/2.0");
				foreach (zaldaNia.jalsaTro.GraphML.References.IReference reference in internalReferences)
				{
					childContext.SetKeyed(SerializationProperties.WritingReference, reference.Subject);
					GraphMLWriterExtensions.Serialize(childContext, new ReferenceEntryData(reference.Id, typeof(string), reference.Subject, typeof(object)));
				}

				ctx.Writer.WriteEndElement();
			}

			public  void WriteKeyDefinitionContent(zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx)
			{
			}

			/// <summary>
			/// Fixed to BeforeChildren by the constructor.
			/// </summary>
			private readonly zaldaNia.jalsaTro.GraphML.Writer.WritePrecedence precedence;
			private System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.References.IReference> internalReferences =
				zaldaNia.Support.EmptyEnumerable<zaldaNia.jalsaTro.GraphML.References.IReference>.Instance;
			public  SharedDataDefinition()
			{
				precedence = zaldaNia.jalsaTro.GraphML.Writer.WritePrecedence.BeforeChildren;
			}

		}

		/// <summary>
		/// Root context for a write: values, serialization and unknown lookups are answered by the
		/// owning GraphMLWriter, while the event registry is this context's own instance.
		/// </summary>
		private sealed  class WriteContext : zaldaNia.jalsaTro.GraphML.Writer.IWriteContext
		{
			/// <summary>
			/// The three types are compared with ==, so only exactly WriteEventRegistry,
			/// IGraphMLWriter or GraphMLWriter match here, not subclasses; anything else goes to
			/// the owner's registered instances.
			/// </summary>
			public  object Lookup(System.Type type)
			{
				if (type == typeof(WriteEventRegistry))
				{
					return this.eventRegistry;
				}
				if (type == typeof(zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter))
				{
					return graphMLWriter;
				}
				if (type == typeof(zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter))
				{
					return owner;
				}
				return owner.Lookup(type);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetGraph(zaldaNia.jalsaTro.UI.Model.IGraph graph)
			{
				this.graph = graph;
			}

			public  zaldaNia.jalsaTro.UI.Model.IGraph Graph
			{
				get
				{
					return graph;
				}
			}

			/// <summary>
			/// No per-context storage: every value comes from the owner's GetValue, with its
			/// default fallback.
			/// </summary>
			public  T GetContextValue<T>(zaldaNia.Support.PropertyKey<T> key)
			{
				return owner.GetValue(key);
			}

			/// <summary>
			/// Ignores this instance and serializes through the owner with the context passed in,
			/// which may be a child context.
			/// </summary>
			public  void Serialize<T>([zaldaNia.Support.Annotations.NotNull]zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, T item)
			{
				owner.Serialize(context, item);
			}

			/// <summary>
			/// Always the same shared empty list, and CurrentObject is always null: the root
			/// context has no object being written.
			/// </summary>
			public  zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack
			{
				get
				{
					return emptyObjectStack;
				}
			}

			public  object CurrentObject
			{
				get
				{
					return null;
				}
			}

			public  zaldaNia.jalsaTro.GraphML.Writer.WriteEventRegistry WriteEvents
			{
				get
				{
					return this.eventRegistry;
				}
			}

			public  zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter Writer
			{
				get
				{
					return graphMLWriter;
				}
			}

			public WriteContext([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter owner, zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter graphMLWriter)
			{
				this.owner = owner;
				this.graphMLWriter = graphMLWriter;
			}

			private  static readonly zaldaNia.Canvas.Model.WrappedListEnumerable<object> emptyObjectStack = new  zaldaNia.Canvas.Model.WrappedListEnumerable<object>();
			private  readonly zaldaNia.jalsaTro.GraphML.Writer.GraphMLWriter owner;
			private  zaldaNia.jalsaTro.UI.Model.IGraph graph;
			private readonly zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter graphMLWriter;
			private readonly WriteEventRegistry eventRegistry = new  WriteEventRegistry();
		}

		/// <summary>
		/// Carries the discard pass's namespace dictionary into the second pass; namespaces must be
		/// assigned before ApplyNamespaces runs, since iterating a null dictionary throws.
		/// </summary>
		private sealed  class NamespaceDeclarations
		{
			public System.Collections.Generic.IDictionary<string, string> namespaces;
			public  void ApplyNamespaces(object sender, zaldaNia.jalsaTro.GraphML.Writer.GraphMLWritingEventArgs args)
			{
				zaldaNia.jalsaTro.GraphML.Writer.INamespaceManager manager = args.Context.Writer.NamespaceManager;
				foreach (System.Collections.Generic.KeyValuePair<string, string> entry in namespaces)
				{
					manager.RegisterNamespace(entry.Key, entry.Value);
				}

			}

		}

	}

	/// <summary>
	/// Write raises Writing with a null Item, for the document as a whole.
	/// </summary>
	public  class GraphMLWritingEventArgs : System.EventArgs
	{
		[zaldaNia.Support.Annotations.NotNull]
		public  IWriteContext Context
		{
			get
			{
				return context;
			}
		}

		[zaldaNia.Support.Annotations.CanBeNull]
		public  object Item
		{
			get
			{
				return item;
			}
		}

		public  GraphMLWritingEventArgs([zaldaNia.Support.Annotations.NotNull]zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.CanBeNull]object item)
		{
			this.context = context;
			this.item = item;
		}

		private readonly zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context;
		private readonly object item;
	}

	/// <summary>
	/// Wraps the list that CreateHandlerMap owns: AddHandler appends straight into it, so every
	/// subscriber's additions are there once OnQueryOutputHandlers returns.
	/// </summary>
	public sealed  class OutputHandlerEventArgs : System.EventArgs
	{
		[zaldaNia.Support.Annotations.NotNull]
		public  IWriteContext Context
		{
			get
			{
				return context;
			}
		}

		public  OutputHandlerEventArgs(
			[zaldaNia.Support.Annotations.NotNull]IWriteContext context, 
			[zaldaNia.Support.Annotations.NotNull]System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<IKeyDefinitionWriter, KeyScope>> handlers)
		{
			this.context = context;
			this.handlers = handlers;
		}

		public  void AddHandler(
			[zaldaNia.Support.Annotations.NotNull]IKeyDefinitionWriter handler, zaldaNia.jalsaTro.GraphML.KeyScope scope)
		{
			handlers.Add(new System.Collections.Generic.KeyValuePair<IKeyDefinitionWriter, zaldaNia.jalsaTro.GraphML.KeyScope>(handler, scope));
		}

		private readonly zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context;
		private readonly System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<zaldaNia.jalsaTro.GraphML.Writer.IKeyDefinitionWriter, zaldaNia.jalsaTro.GraphML.KeyScope>> handlers;
	}

}
namespace zaldaNia.jalsaTro.GraphML.References
{
	/// <summary>
	/// Handled has no setter; it is derived from the ReferenceId and ReferenceType setters.
	/// </summary>
	public  class ReferenceEventArgs : System.EventArgs
	{
		public  string ReferenceId
		{
			get
			{
				return referenceId;
			}
			set
			{
				referenceId = value;
				// Handled only ever turns on: a non-empty id sets it, null or empty leaves it as
				// it was, so clearing ReferenceId afterwards does not unmark the args.
				handled |= !string.IsNullOrEmpty(value);
			}
		}

		public  object Value
		{
			get
			{
				return value;
			}
		}

		public  ReferenceKind ReferenceType
		{
			get
			{
				return referenceType;
			}
			set
			{
				referenceType = value;
				// Any assignment marks the args handled, even assigning External, which is already
				// the default kind.
				handled = true;
			}
		}

		public  bool Handled
		{
			get
			{
				return handled;
			}
		}

		public  zaldaNia.jalsaTro.GraphML.Writer.IWriteContext Context
		{
			get
			{
				return this.context;
			}
		}

		public  ReferenceEventArgs(zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, object value)
		{
			this.context = context;
			this.value = value;
		}

		private System.Boolean handled;
		private System.String referenceId;
		private readonly System.Object value;

		private readonly zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context;
		private ReferenceKind referenceType=zaldaNia.jalsaTro.GraphML.References.ReferenceKind.External;
	}

}
namespace zaldaNia.jalsaTro.GraphML.Writer
{
	/// <summary>
	/// Every output method is a no-op and the fluent ones return this, so a pass can make all its
	/// usual writing calls and leave no output; Write reads the namespace manager inherited from
	/// XmlWriterBase after such a pass.
	/// </summary>
	public  sealed class NullGraphMLWriter : XmlWriterBase
	{
		public override IGraphMLWriter WriteStartDocument()
		{
			return this;
		}

		public override void Flush()
		{
		}

		public override IGraphMLWriter WriteComment(string comment)
		{
			return this;
		}

		public override IGraphMLWriter WriteString(string s)
		{
			return this;
		}

		public override void WriteEndDocument()
		{
		}

		public override IGraphMLWriter WriteProcessingInstruction(string target, string data)
		{
			return this;
		}

		public override IGraphMLWriter WriteCData(string content)
		{
			return this;
		}

		protected override void WriteStartElementCore(string prefix, string s, string ns)
		{
		}

		protected override void WriteStartElementCore(string value, string ns)
		{
		}

		protected override void WriteAttributeCore(string prefix, string localName, string ns, string value)
		{
		}

		protected override void WriteEndElementCore()
		{
		}

		public override IGraphMLWriter WriteFragment(System.Xml.Linq.XDocument fragment)
		{
			return this;
		}
	}

}
namespace zaldaNia.jalsaTro.UI.Drawing
{
	/// <summary>
	/// WPF content control whose template comes from a default style keyed by its own type, with
	/// Orientation and ArrowHeadWidth as dependency properties.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true, StripAfterObfuscation=false)]
	public  class ArrowControl : System.Windows.Controls.ContentControl
	{
		public  System.Windows.Controls.Orientation Orientation
		{
			get
			{
				return (System.Windows.Controls.Orientation)this.GetValue(OrientationProperty);
			}
			set
			{
				this.SetValue(OrientationProperty, value);
			}
		}

		public  double ArrowHeadWidth
		{
			get
			{
				return (System.Double)this.GetValue(ArrowHeadWidthProperty);
			}
			set
			{
				this.SetValue(ArrowHeadWidthProperty, value);
			}
		}

		

		/// <summary>
		/// Ignores both the constraint and the content: each dimension is the explicit Width or
		/// Height, or 10 when it is unset (NaN); Width NaN and Height 24 measure as 10 by 24.
		/// </summary>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
		{
			double j;
			if (System.Double.IsNaN(this.Width))
			{
				j = 10;
			}
			else
			{
				j = this.Width;
			}
			double n = j;

			double k;
			if (System.Double.IsNaN(this.Height))
			{
				k = 10;
			}
			else
			{
				k = this.Height;
			}
			double o = k;
			return new System.Windows.Size(n, o);
		}

		/// <summary>
		/// Registers both dependency properties before any instance exists: Orientation defaults to
		/// Horizontal, ArrowHeadWidth to 10.0, and a change to ArrowHeadWidth triggers a new
		/// arrange. Overriding DefaultStyleKey makes WPF apply the theme style for ArrowControl
		/// rather than the ContentControl one.
		/// </summary>
		static ArrowControl()
		{
			OrientationProperty = System.Windows.DependencyProperty.Register("Orientation", typeof(System.Windows.Controls.Orientation),
                typeof(zaldaNia.jalsaTro.UI.Drawing.ArrowControl), 
                new System.Windows.FrameworkPropertyMetadata((object)System.Windows.Controls.Orientation.Horizontal));
			ArrowHeadWidthProperty = System.Windows.DependencyProperty.Register("ArrowHeadWidth", typeof(System.Double), 
                typeof(zaldaNia.jalsaTro.UI.Drawing.ArrowControl),
                new System.Windows.FrameworkPropertyMetadata((object)10.0, System.Windows.FrameworkPropertyMetadataOptions.AffectsArrange));
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(zaldaNia.jalsaTro.UI.Drawing.ArrowControl), new System.Windows.FrameworkPropertyMetadata(typeof(zaldaNia.jalsaTro.UI.Drawing.ArrowControl)));
		}

		public static readonly System.Windows.DependencyProperty OrientationProperty;
		public static readonly System.Windows.DependencyProperty ArrowHeadWidthProperty;
	}

}
