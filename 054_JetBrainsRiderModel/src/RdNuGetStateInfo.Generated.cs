/*
 * Groups eight Rd entities, seven properties and one void signal, that report the state of NuGet
 * restore and fetch activity across the protocol. The public constructor creates each entity with
 * the serializer pair for its value type. The private constructor, also used by Read, stores the
 * entities and turns on OptimizeNested for the seven properties but not for the signal. Init binds
 * each child under a fixed key, and Identify assigns ids. Print, Read and Write each visit the
 * fields in the same fixed order, and that order is what keeps the wire format consistent between
 * both sides.
 */
namespace JetBrains.Rider.Model
{
  /// <summary>
  ///  Holds diagnostic info about NuGet operations queues state (current packages restores, queue sizes etc).
  /// </summary>
  public class RdNuGetStateInfo : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    
    /// <summary>
    /// Backing entity for IsRestoring. Like every field here it is readonly, so the bound children
    /// never change after construction.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _IsRestoring;
    
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _IsFetching;
    
    /// <summary>
    /// Int-valued backing property, serialized with ReadInt/WriteInt.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32> _InstalledPackagesQueueSize;
    
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32> _InstalledPackagesProcessorCount;
    
    /// <summary>
    /// Double-valued backing property, serialized with ReadDouble/WriteDouble.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Double> _Progress;
    
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32> _TotalFetched;
    
    /// <summary>
    /// The only member that is not a property: a signal with no payload. It is left out of the
    /// OptimizeNested setup in the constructor.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdVoidSignal _RequestStatistics;
    
    /// <summary>
    /// String-valued backing property, serialized with ReadString/WriteString.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.String> _Statistics;
    
    /// <summary>
    ///  Is NuGet packages currently restores packages? 
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Boolean> IsRestoring
    {
      get
      {
        // Returns the concrete RdProperty through the IRdProperty interface, so callers never see
        // the Impl type.
        return _IsRestoring;
      }
    }
    
    /// <summary>
    ///  Is fetching any operations running (search, sources requests etc)?
    /// </summary>
    /// <remarks>
    ///  This property is optimized on sending side. Reduces count of messages sent across the protocol.
    /// </remarks>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Boolean> IsFetching
    {
      get
      {
        return _IsFetching;
      }
    }
    
    /// <summary>
    ///  NuGet installed packages queue size? Digger tries to reduce change of all projects.
    /// </summary>
    /// <remarks>
    ///  This property is optimized on sending side. Reduces count of messages sent across the protocol.
    /// </remarks>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Int32> InstalledPackagesQueueSize
    {
      get
      {
        return _InstalledPackagesQueueSize;
      }
    }
    
    /// <summary>
    ///  How many installed packages processors (internal NuGet object) was used to analyze installed packages?
    /// </summary>
    /// <remarks>
    ///  This property is optimized on sending side. Reduces count of messages sent across the protocol.
    /// </remarks>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Int32> InstalledPackagesProcessorCount
    {
      get
      {
        return _InstalledPackagesProcessorCount;
      }
    }
    
    /// <summary>
    ///  NuGet restore operations progress in interval 0.0 - 1.0.
    /// </summary>
    /// <remarks>
    ///  This property is optimized on sending side. Reduces count of messages sent across the protocol.
    /// </remarks>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Double> Progress
    {
      get
      {
        return _Progress;
      }
    }
    
    /// <summary>
    ///  NuGet total fetched packages metadata, summation of all sources, projects etc.
    /// </summary>
    /// <remarks>
    ///  This property is optimized on sending side. Reduces count of messages sent across the protocol.
    /// </remarks>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Int32> TotalFetched
    {
      get
      {
        return _TotalFetched;
      }
    }
    
    /// <summary>
    /// Exposed as an IVoidSink rather than as the concrete RdVoidSignal.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IVoidSink RequestStatistics
    {
      get
      {
        return _RequestStatistics;
      }
    }
    
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.String> Statistics
    {
      get
      {
        return _Statistics;
      }
    }
    
    /// <summary>
    /// Checks all eight entities for null before storing any of them, so a failed check leaves no
    /// partly filled object. Both the public constructor and Read go through here.
    /// </summary>
    private RdNuGetStateInfo([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> isRestoring, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> isFetching, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32> installedPackagesQueueSize, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32> installedPackagesProcessorCount, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Double> progress, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32> totalFetched, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdVoidSignal requestStatistics, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.String> statistics)
    {
      if (isRestoring == null) throw new System.ArgumentNullException("isRestoring");
      if (isFetching == null) throw new System.ArgumentNullException("isFetching");
      if (installedPackagesQueueSize == null) throw new System.ArgumentNullException("installedPackagesQueueSize");
      if (installedPackagesProcessorCount == null) throw new System.ArgumentNullException("installedPackagesProcessorCount");
      if (progress == null) throw new System.ArgumentNullException("progress");
      if (totalFetched == null) throw new System.ArgumentNullException("totalFetched");
      if (requestStatistics == null) throw new System.ArgumentNullException("requestStatistics");
      if (statistics == null) throw new System.ArgumentNullException("statistics");
      _IsRestoring = isRestoring;
      _IsFetching = isFetching;
      _InstalledPackagesQueueSize = installedPackagesQueueSize;
      _InstalledPackagesProcessorCount = installedPackagesProcessorCount;
      _Progress = progress;
      _TotalFetched = totalFetched;
      _RequestStatistics = requestStatistics;
      _Statistics = statistics;
      
      // Set after storing so it applies equally to freshly created and deserialized properties.
      // The signal gets no such setting.
      isRestoring.OptimizeNested = true;
      isFetching.OptimizeNested = true;
      installedPackagesQueueSize.OptimizeNested = true;
      installedPackagesProcessorCount.OptimizeNested = true;
      progress.OptimizeNested = true;
      totalFetched.OptimizeNested = true;
      statistics.OptimizeNested = true;
    }
    
    /// <summary>
    /// Builds fresh entities in parameter order. Each property gets the Read/Write pair for its
    /// value type (bool, int, double or string), and the signal needs none.
    /// </summary>
    public RdNuGetStateInfo() : this(
      new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Double>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadDouble, JetBrains.Platform.RdFramework.Impl.Serializers.WriteDouble),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt),
      new JetBrains.Platform.RdFramework.Impl.RdVoidSignal(),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<System.String>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString)
    )
    {
    }
    
    /// <summary>
    /// Binds every child to this parent for the given lifetime under a key string. The keys are the
    /// same camel-case names Print uses as labels.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      _IsRestoring.BindEx(lifetime, this, "isRestoring");
      _IsFetching.BindEx(lifetime, this, "isFetching");
      _InstalledPackagesQueueSize.BindEx(lifetime, this, "installedPackagesQueueSize");
      _InstalledPackagesProcessorCount.BindEx(lifetime, this, "installedPackagesProcessorCount");
      _Progress.BindEx(lifetime, this, "progress");
      _TotalFetched.BindEx(lifetime, this, "totalFetched");
      _RequestStatistics.BindEx(lifetime, this, "requestStatistics");
      _Statistics.BindEx(lifetime, this, "statistics");
    }
    
    
    /// <summary>
    /// Assigns protocol ids to all eight children in declaration order, the signal included.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      _IsRestoring.IdentifyEx(ids);
      _IsFetching.IdentifyEx(ids);
      _InstalledPackagesQueueSize.IdentifyEx(ids);
      _InstalledPackagesProcessorCount.IdentifyEx(ids);
      _Progress.IdentifyEx(ids);
      _TotalFetched.IdentifyEx(ids);
      _RequestStatistics.IdentifyEx(ids);
      _Statistics.IdentifyEx(ids);
    }
    /// <summary>
    /// Prints each child on its own line inside an indented block, in field order, then closes the
    /// parenthesis outside the indent.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdNuGetStateInfo (");
      using(printer.IndentCookie()){
        printer.Print("isRestoring = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_IsRestoring, printer); printer.Println();
        printer.Print("isFetching = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_IsFetching, printer); printer.Println();
        printer.Print("installedPackagesQueueSize = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_InstalledPackagesQueueSize, printer); printer.Println();
        printer.Print("installedPackagesProcessorCount = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_InstalledPackagesProcessorCount, printer); printer.Println();
        printer.Print("progress = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Progress, printer); printer.Println();
        printer.Print("totalFetched = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_TotalFetched, printer); printer.Println();
        printer.Print("requestStatistics = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_RequestStatistics, printer); printer.Println();
        printer.Print("statistics = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Statistics, printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    ///  Returns the text representation of this object.
    /// </summary>
    override public string ToString()
    {
      // Renders through Print with a single-line printer, so both forms stay in step.
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    // custom serializers
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNuGetStateInfo> Read = (ctx, reader) =>
    {
      // Reads the entities in exactly the order Write emits them. Swapping any two reads would
      // decode one entity's data as another's, and since several share a value type, this would
      // not necessarily fail loudly.
      var isRestoring = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      var isFetching = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      var installedPackagesQueueSize = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt);
      var installedPackagesProcessorCount = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt);
      var progress = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Double>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadDouble, JetBrains.Platform.RdFramework.Impl.Serializers.WriteDouble);
      var totalFetched = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt);
      // The signal is read with its own reader, taking no value serializers.
      var requestStatistics = JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Read(ctx, reader);
      var statistics = JetBrains.Platform.RdFramework.Impl.RdProperty<System.String>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
      // Goes through the private constructor, so deserialized properties also get OptimizeNested
      // set.
      return new RdNuGetStateInfo(isRestoring, isFetching, installedPackagesQueueSize, installedPackagesProcessorCount, progress, totalFetched, requestStatistics, statistics);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNuGetStateInfo> Write = (ctx, writer, value) =>
    {
      // Emits the entities in declaration order. This order is the wire contract that Read relies
      // on.
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Write(ctx, writer, value._IsRestoring);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Write(ctx, writer, value._IsFetching);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>.Write(ctx, writer, value._InstalledPackagesQueueSize);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>.Write(ctx, writer, value._InstalledPackagesProcessorCount);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Double>.Write(ctx, writer, value._Progress);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Int32>.Write(ctx, writer, value._TotalFetched);
      JetBrains.Platform.RdFramework.Impl.RdVoidSignal.Write(ctx, writer, value._RequestStatistics);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.String>.Write(ctx, writer, value._Statistics);
    };
  }
}
