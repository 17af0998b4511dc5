/*
 * Declares a shell-level protocol model with five members that sync across the protocol (a signal,
 * an integer property, a completion object and two maps) plus a plain integer list. The public
 * constructor builds each synced member with its own Static number, registers serializers, then
 * binds the model under its type name. Init and Identify then pass the lifetime and the ids on to
 * every synced member under fixed string keys. Print and ToString render all six members for
 * diagnostics.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.ExampleModel {
	/// <summary>
	/// <p>Model 'ExampleModel'.</p>
	/// </summary>
	[ShellComponent]
	public class ExampleModel : RdBindableBase {
		#region Members
		
		
		#endregion
		
		#region Primary constructor
		
		/// <summary>
		/// Rejects any null member up front, so the [NotNull] fields can be used without checks in
		/// Init, Identify and Print.
		/// </summary>
		private ExampleModel([NotNull] RdSignal<System.Int32> push, [NotNull] RdProperty<System.Int32> version, [NotNull] List<System.Int32> lst, [NotNull] Completion completion, [NotNull] RdMap<System.Int32, Document> documents, [NotNull] RdMap<ScalarExample, TextControl> editors) {
			if (push == null) throw new System.ArgumentNullException("push");
			if (version == null) throw new System.ArgumentNullException("version");
			if (lst == null) throw new System.ArgumentNullException("lst");
			if (completion == null) throw new System.ArgumentNullException("completion");
			if (documents == null) throw new System.ArgumentNullException("documents");
			if (editors == null) throw new System.ArgumentNullException("editors");
			
			_push = push;
			_version = version;
			Lst = lst;
			Completion = completion;
			_documents = documents;
			_editors = editors;
			// OptimizeNested is set only on the version property; the signal and both maps keep
			// their defaults.
			_version.OptimizeNested = true;
		}
		
		#endregion
		
		#region Properties
		
		
		[NotNull] private readonly RdSignal<System.Int32> _push;
		
		[NotNull] public ISink<System.Int32> Push { get { return _push; } }
		
		
		[NotNull] private readonly RdProperty<System.Int32> _version;
		
		/// <summary>
		/// <p>Initial contents of property version with type RdProperty&lt;Int32&gt;.</p>
		/// </summary>
		[NotNull] public IRdProperty<System.Int32> Version { get { return _version; } }
		
		
		/// <summary>
		/// <p>Property Lst with type List&lt;Int32&gt;.</p>
		/// </summary>
		[NotNull] public List<System.Int32> Lst { get; private set; }
		
		/// <summary>
		/// <p>Property Completion with type Completion.</p>
		/// </summary>
		[NotNull] public Completion Completion { get; private set; }
		
		
		[NotNull] private readonly RdMap<System.Int32, Document> _documents;
		
		/// <summary>
		/// <p>Initial contents of map documents with key type Int32 and value type Document.</p>
		/// </summary>
		[NotNull] public IViewableMap<System.Int32, Document> Documents { get { return _documents; } }
		
		
		[NotNull] private readonly RdMap<ScalarExample, TextControl> _editors;
		
		/// <summary>
		/// <p>Initial contents of map editors with key type ScalarExample and value type TextControl.</p>
		/// </summary>
		[NotNull] public IViewableMap<ScalarExample, TextControl> Editors { get { return _editors; } }
		#endregion
		
		#region Construction
		
		/// <summary>
		/// Each synced member is bound under a lowercase key that matches its Print label. Lst is
		/// absent here and in Identify, so it is neither bound nor given an id and only shows up in
		/// Print.
		/// </summary>
		protected override void Init(Lifetime lifetime)  {
			_push.Bind(lifetime, this, "push");
			_version.Bind(lifetime, this, "version");
			Completion.Bind(lifetime, this, "completion");
			_documents.Bind(lifetime, this, "documents");
			_editors.Bind(lifetime, this, "editors");
		}
		
		/// <summary>
		/// Assigns ids to the same five members that Init binds, in the same order; Completion
		/// takes the call as a whole object.
		/// </summary>
		public override void Identify(IIdentities ids) {
			_push.Identify(ids);
			_version.Identify(ids);
			Completion.Identify(ids);
			_documents.Identify(ids);
			_editors.Identify(ids);
		}
		
		#endregion
		
		
		/// <summary>
		/// IndentCookie indents the member lines until the using block ends, so the closing
		/// parenthesis lands back at the outer level.
		/// </summary>
		public override void Print(PrettyPrinter printer)  { 
			printer.Println("ExampleModel (");
			using (printer.IndentCookie()) {
				printer.Print("push = "); _push.PrintEx(printer); printer.Println();
				printer.Print("version = "); _version.PrintEx(printer);   printer.Println();
				printer.Print("lst = "); Lst.PrintEx(printer); printer.Println();
				printer.Print("completion = "); Completion.PrintEx(printer);   printer.Println();
				printer.Print("documents = "); _documents.PrintEx(printer);   printer.Println();
				printer.Print("editors = "); _editors.PrintEx(printer);   printer.Println();
			}
			printer.Print(")");
		}
		
		/// <summary>
		/// Feeds the multi-line layout of Print through a SingleLinePrettyPrinter, so the result
		/// comes back as one string.
		/// </summary>
		public override string ToString()  {
			var printer = new SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		/// <summary>
		/// Registers one Read/Write pair per type so the protocol's serializers can handle the
		/// values these members carry, including Completion and the Document, ScalarExample and
		/// TextControl keys and values of the maps.
		/// </summary>
		private void Register(ISerializers serializers) {
			serializers.Register(Selection.Read, Selection.Write);
			serializers.Register(Baz.Read, Baz.Write);
			serializers.Register(Completion.Read, Completion.Write);
			serializers.Register(Document.Read, Document.Write);
			serializers.Register(ScalarExample.Read, ScalarExample.Write);
			serializers.Register(TextControl.Read, TextControl.Write);
		}
		
		/// <summary>
		/// The Static numbers 1001 to 1005 give each synced member its own number. Completion's
		/// nested map takes 1003, between version and documents.
		/// </summary>
		public ExampleModel(Lifetime lifetime, IProtocol protocol) : this(new RdSignal<System.Int32>().Static(1001), new RdProperty<System.Int32>().Static(1002), new List<System.Int32>(), new Completion(new RdMap<System.Int32, System.Boolean>().Static(1003)), new RdMap<System.Int32, Document>().Static(1004), new RdMap<ScalarExample, TextControl>().Static(1005))
		{
			// Serializers are registered before Bind, so the member value types are known by the
			// time the model is connected to the protocol.
			Register(protocol.Serializers);
			
			// The binding name comes from the runtime type, so a subclass would bind under its own
			// name.
			Bind(lifetime, protocol, GetType().Name);
		}
	}
}
