/*
 * Declares a shell-level protocol model for file-system work: seven remote calls that take a path
 * string, a FromTo or a FilesToSave and return a Boolean, a signal of RdDeltaBatch changes, a root
 * path string and a map of external roots. The protocol constructor gives each synced member a
 * Static number from 1016 to 1024, registers the argument and delta serializers, then binds. The
 * parameterless constructor builds the same members without those numbers. Init and Identify
 * forward to the nine synced members, while Root is a plain string carried only by Read, Write and
 * Print, which encode the members in one fixed order.
 */
using System;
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

namespace JetBrains.Rider.Model {
	/// <summary>
	/// <p>Model 'FileSystemModel'.</p>
	/// </summary>
	[ShellComponent]
	public class FileSystemModel : RdBindableBase {
		#region Members
		
		
		#endregion
		
		#region Primary constructor
		
		/// <summary>
		/// The null checks cover Root too. An empty string passes, and both other constructors
		/// supply string.Empty.
		/// </summary>
		private FileSystemModel([NotNull] RdCall<FromTo, System.Boolean> move, [NotNull] RdCall<FromTo, System.Boolean> copy, [NotNull] RdCall<System.String, System.Boolean> delete, [NotNull] RdCall<System.String, System.Boolean> createDirectory, [NotNull] RdCall<System.String, System.Boolean> refreshPath, [NotNull] RdCall<FilesToSave, System.Boolean> refreshFiles, [NotNull] RdCall<System.String, System.Boolean> addToVcs, [NotNull] RdSignal<RdDeltaBatch> change, [NotNull] System.String root, [NotNull] RdMap<System.String, System.String> externalRoots) {
			if (move == null) throw new System.ArgumentNullException("move");
			if (copy == null) throw new System.ArgumentNullException("copy");
			if (delete == null) throw new System.ArgumentNullException("delete");
			if (createDirectory == null) throw new System.ArgumentNullException("createDirectory");
			if (refreshPath == null) throw new System.ArgumentNullException("refreshPath");
			if (refreshFiles == null) throw new System.ArgumentNullException("refreshFiles");
			if (addToVcs == null) throw new System.ArgumentNullException("addToVcs");
			if (change == null) throw new System.ArgumentNullException("change");
			if (root == null) throw new System.ArgumentNullException("root");
			if (externalRoots == null) throw new System.ArgumentNullException("externalRoots");
			
			_move = move;
			_copy = copy;
			_delete = delete;
			_createDirectory = createDirectory;
			_refreshPath = refreshPath;
			_refreshFiles = refreshFiles;
			_addToVcs = addToVcs;
			_change = change;
			Root = root;
			_externalRoots = externalRoots;
			// Only externalRoots gets OptimizeNested and Async; the calls and the change signal
			// keep their defaults.
			_externalRoots.OptimizeNested = true;
			_externalRoots.Async = true;
		}
		
		#endregion
		
		#region Properties
		
		
		
		/// <summary>
		/// <p>Call Move with argument type FromTo returns Boolean.</p>
		/// </summary>
		[NotNull] private readonly RdCall<FromTo, System.Boolean> _move;
		[NotNull] public IRdCall<FromTo, System.Boolean> Move { get { return _move; } }
		
		
		/// <summary>
		/// <p>Call Copy with argument type FromTo returns Boolean.</p>
		/// </summary>
		[NotNull] private readonly RdCall<FromTo, System.Boolean> _copy;
		[NotNull] public IRdCall<FromTo, System.Boolean> Copy { get { return _copy; } }
		
		
		/// <summary>
		/// <p>Call Delete with argument type String returns Boolean.</p>
		/// </summary>
		[NotNull] private readonly RdCall<System.String, System.Boolean> _delete;
		[NotNull] public IRdCall<System.String, System.Boolean> Delete { get { return _delete; } }
		
		
		/// <summary>
		/// <p>Call CreateDirectory with argument type String returns Boolean.</p>
		/// </summary>
		[NotNull] private readonly RdCall<System.String, System.Boolean> _createDirectory;
		[NotNull] public IRdCall<System.String, System.Boolean> CreateDirectory { get { return _createDirectory; } }
		
		
		/// <summary>
		/// <p>Call RefreshPath with argument type String returns Boolean.</p>
		/// </summary>
		[NotNull] private readonly RdCall<System.String, System.Boolean> _refreshPath;
		[NotNull] public IRdCall<System.String, System.Boolean> RefreshPath { get { return _refreshPath; } }
		
		
		/// <summary>
		/// <p>Call RefreshFiles with argument type FilesToSave returns Boolean.</p>
		/// </summary>
		[NotNull] private readonly RdCall<FilesToSave, System.Boolean> _refreshFiles;
		[NotNull] public IRdCall<FilesToSave, System.Boolean> RefreshFiles { get { return _refreshFiles; } }
		
		
		/// <summary>
		/// <p>Call AddToVcs with argument type String returns Boolean.</p>
		/// </summary>
		[NotNull] private readonly RdCall<System.String, System.Boolean> _addToVcs;
		[NotNull] public IRdCall<System.String, System.Boolean> AddToVcs { get { return _addToVcs; } }
		
		
		/// <summary>
		/// Callers reach the change signal only through the ISink view returned by Change, not
		/// through the RdSignal field itself.
		/// </summary>
		[NotNull] private readonly RdSignal<RdDeltaBatch> _change;
		[NotNull] public ISink<RdDeltaBatch> Change { get { return _change; } }
		
		
		/// <summary>
		/// <p>Property Root with type String.</p>
		/// </summary>
		[NotNull] public System.String Root { get; private set; }
		
		
		/// <summary>
		/// Keys and values are both strings. The protocol constructor and the parameterless
		/// constructor each create this map fresh.
		/// </summary>
		[NotNull] private readonly RdMap<System.String, System.String> _externalRoots;
		
		/// <summary>
		/// <p>Initial contents of map externalRoots with key type String and value type String.</p>
		/// </summary>
		[NotNull] public IViewableMap<System.String, System.String> ExternalRoots { get { return _externalRoots; } }
		#endregion
		
		#region Construction
		
		/// <summary>
		/// Binds nine members under lowercase keys that match their Print labels. Root has no key
		/// because it is a plain string, not a synced member.
		/// </summary>
		protected override void Init(Lifetime lifetime)  {
			_move.Bind(lifetime, this, "move");
			_copy.Bind(lifetime, this, "copy");
			_delete.Bind(lifetime, this, "delete");
			_createDirectory.Bind(lifetime, this, "createDirectory");
			_refreshPath.Bind(lifetime, this, "refreshPath");
			_refreshFiles.Bind(lifetime, this, "refreshFiles");
			_addToVcs.Bind(lifetime, this, "addToVcs");
			_change.Bind(lifetime, this, "change");
			_externalRoots.Bind(lifetime, this, "externalRoots");
		}
		
		/// <summary>
		/// Assigns ids in the same member order that Init uses, and skips Root for the same reason.
		/// </summary>
		public override void Identify(IIdentities ids) {
			_move.Identify(ids);
			_copy.Identify(ids);
			_delete.Identify(ids);
			_createDirectory.Identify(ids);
			_refreshPath.Identify(ids);
			_refreshFiles.Identify(ids);
			_addToVcs.Identify(ids);
			_change.Identify(ids);
			_externalRoots.Identify(ids);
		}
		
		#endregion
		
		
		/// <summary>
		/// Prints all ten members, Root included, one per indented line.
		/// </summary>
		public override void Print(PrettyPrinter printer)  { 
			printer.Println("FileSystemModel (");
			using (printer.IndentCookie()) {
				printer.Print("move = "); _move.PrintEx(printer); printer.Println();
				printer.Print("copy = "); _copy.PrintEx(printer); printer.Println();
				printer.Print("delete = "); _delete.PrintEx(printer); printer.Println();
				printer.Print("createDirectory = "); _createDirectory.PrintEx(printer); printer.Println();
				printer.Print("refreshPath = "); _refreshPath.PrintEx(printer); printer.Println();
				printer.Print("refreshFiles = "); _refreshFiles.PrintEx(printer); printer.Println();
				printer.Print("addToVcs = "); _addToVcs.PrintEx(printer); printer.Println();
				printer.Print("change = "); _change.PrintEx(printer); printer.Println();
				printer.Print("root = "); Root.PrintEx(printer);   printer.Println();
				printer.Print("externalRoots = "); _externalRoots.PrintEx(printer);   printer.Println();
			}
			printer.Print(")");
		}
		
		/// <summary>
		/// Collapses the Print layout into one string through a SingleLinePrettyPrinter.
		/// </summary>
		public override string ToString()  {
			var printer = new SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		
		
		/// <summary>
		/// FromTo, FileToSave and FilesToSave cover the call arguments, and RdDeltaType, RdDelta
		/// and RdDeltaBatch cover the change signal. RdDeltaType is an enum, so it goes through
		/// RegisterEnum instead of a Read/Write pair.
		/// </summary>
		private void Register(ISerializers serializers) {
			serializers.Register(FromTo.Read, FromTo.Write);
			serializers.Register(FileToSave.Read, FileToSave.Write);
			serializers.Register(FilesToSave.Read, FilesToSave.Write);
			serializers.RegisterEnum<RdDeltaType>();
			serializers.Register(RdDelta.Read, RdDelta.Write);
			serializers.Register(RdDeltaBatch.Read, RdDeltaBatch.Write);
		}
		
		/// <summary>
		/// Static numbers run from 1016 to 1023 for the seven calls and the signal, with 1024 for
		/// externalRoots. Root is string.Empty and takes no number.
		/// </summary>
		public FileSystemModel(Lifetime lifetime, IProtocol protocol) : this(new RdCall<FromTo, System.Boolean>().Static(1016), new RdCall<FromTo, System.Boolean>().Static(1017), new RdCall<System.String, System.Boolean>().Static(1018), new RdCall<System.String, System.Boolean>().Static(1019), new RdCall<System.String, System.Boolean>().Static(1020), new RdCall<FilesToSave, System.Boolean>().Static(1021), new RdCall<System.String, System.Boolean>().Static(1022), new RdSignal<RdDeltaBatch>().Static(1023), string.Empty, new RdMap<System.String, System.String>().Static(1024))
		{
			// Serializers are registered before Bind, so the call argument and delta types are
			// known once the model is connected.
			Register(protocol.Serializers);
			
			Bind(lifetime, protocol, GetType().Name);
		}
		
		/// <summary>
		/// The model as a member of the solution model: its members get their ids with the solution's.
		/// </summary>
		public FileSystemModel() : this(new RdCall<FromTo, System.Boolean>(), new RdCall<FromTo, System.Boolean>(), new RdCall<System.String, System.Boolean>(), new RdCall<System.String, System.Boolean>(), new RdCall<System.String, System.Boolean>(), new RdCall<FilesToSave, System.Boolean>(), new RdCall<System.String, System.Boolean>(), new RdSignal<RdDeltaBatch>(), string.Empty, new RdMap<System.String, System.String>())
		{
		}
		
		/// <summary>
		/// Reads the members in constructor-parameter order, which must stay the order Write emits
		/// them in. Root is read as a raw string between the change signal and the map.
		/// </summary>
		public static FileSystemModel Read(SerializationCtx ctx, UnsafeReader reader) {
			return new FileSystemModel(RdCall<FromTo, System.Boolean>.Read(ctx, reader), RdCall<FromTo, System.Boolean>.Read(ctx, reader), RdCall<System.String, System.Boolean>.Read(ctx, reader), RdCall<System.String, System.Boolean>.Read(ctx, reader), RdCall<System.String, System.Boolean>.Read(ctx, reader), RdCall<FilesToSave, System.Boolean>.Read(ctx, reader), RdCall<System.String, System.Boolean>.Read(ctx, reader), RdSignal<RdDeltaBatch>.Read(ctx, reader), reader.ReadString(), RdMap<System.String, System.String>.Read(ctx, reader));
		}
		
		/// <summary>
		/// Write order mirrors Read: the seven calls, then the signal, then Root, then the map.
		/// Reordering one side without the other would make Read hand bytes to the wrong member.
		/// </summary>
		public static void Write(SerializationCtx ctx, UnsafeWriter writer, FileSystemModel value) {
			RdCall<FromTo, System.Boolean>.Write(ctx, writer, value._move);
			RdCall<FromTo, System.Boolean>.Write(ctx, writer, value._copy);
			RdCall<System.String, System.Boolean>.Write(ctx, writer, value._delete);
			RdCall<System.String, System.Boolean>.Write(ctx, writer, value._createDirectory);
			RdCall<System.String, System.Boolean>.Write(ctx, writer, value._refreshPath);
			RdCall<FilesToSave, System.Boolean>.Write(ctx, writer, value._refreshFiles);
			RdCall<System.String, System.Boolean>.Write(ctx, writer, value._addToVcs);
			RdSignal<RdDeltaBatch>.Write(ctx, writer, value._change);
			// Root is written directly as a string, so it travels as a value rather than as a
			// bound member.
			writer.Write(value.Root);
			RdMap<System.String, System.String>.Write(ctx, writer, value._externalRoots);
		}
	}
}
