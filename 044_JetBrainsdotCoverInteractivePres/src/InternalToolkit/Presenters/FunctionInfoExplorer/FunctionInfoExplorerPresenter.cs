/*
 * Backs a function explorer view over a snapshot model: it lists assemblies, filters functions by
 * assembly, metadata token and name, and describes the selected function as multi-line text.
 * ViewRequested loads the total method count and builds Assemblies; before that call, Assemblies
 * is null and FilterMessage reports -1 as the total. FilterCommand runs UpdateFilter, which
 * replaces Functions. Setting SelectedFunctionIndex then asks the model for extended info and
 * formats it into SelectedFunctionInfo. Every state change raises PropertyChanged so bound
 * controls refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.UI.Commands;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.FunctionInfoExplorer;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.FunctionInfoExplorer
{
  [SnapshotPresentationComponent]
  public class FunctionInfoExplorerPresenter : INotifyPropertyChanged, IFunctionInfoExplorerPresenter
  {
    /// <summary>
    /// Both filters start as this value. A token filter equal to it means no token restriction,
    /// while the name filter is handed to the model as typed.
    /// </summary>
    private const string Wildcard = "*";

    private readonly IFunctionInfoExplorerModel myFunctionInfoExplorerModel;

    private AssemblyListSortOrder myAssemblyListSortOrder;
    private IList<FunctionInfo> myFunctions;
    private int mySelectedAssemblyIndex;
    private int mySelectedFunctionIndex;
    private string mySelectedFunctionInfo;
    /// <summary>
    /// Stays -1 until ViewRequested loads the real count, and FilterMessage prints it as is.
    /// </summary>
    private int myTotalMethodsCount = -1;

    /// <summary>
    /// Shown for null fields and while no function is selected.
    /// </summary>
    private const string DefaultValue = "N/A";

    public FunctionInfoExplorerPresenter(Lifetime lifetime, [NotNull] IFunctionInfoExplorerModel functionInfoExplorerModel)
    {
      myFunctionInfoExplorerModel = functionInfoExplorerModel ?? throw new ArgumentNullException(nameof(functionInfoExplorerModel));

      NameFilter = Wildcard;
      TokenFilter = Wildcard;

      FilterCommand = new DelegateCommand(UpdateFilter);
      ReorderAssembliesCommand = new DelegateCommand(() =>
        {
          // Toggles between two orders: FullName becomes MetadataIndex and any other value becomes
          // FullName. The list is then rebuilt in the new order.
          myAssemblyListSortOrder = myAssemblyListSortOrder == AssemblyListSortOrder.FullName
            ? AssemblyListSortOrder.MetadataIndex
            : AssemblyListSortOrder.FullName;
          ReorderAssemblies(myAssemblyListSortOrder);
        });

      Functions = new List<FunctionInfo>();

      // Index 0 is the synthetic "All" entry. Because the field is already 0, the setter returns
      // early and raises no event.
      SelectedAssemblyIndex = 0;
      // Running the setter with -1 calls SelectionChanged, which sets SelectedFunctionInfo to
      // "N/A" at construction.
      SelectedFunctionIndex = -1;

      CurrentSnapshotPath = myFunctionInfoExplorerModel.GetSnapshotPath();
    }

    [UsedImplicitly]
    public int SelectedFunctionIndex
    {
      get { return mySelectedFunctionIndex; }
      // There is no equality check, so every assignment raises the event and recomputes the info
      // text, even when the index is unchanged.
      set
      {
        mySelectedFunctionIndex = value;
        OnPropertyChanged(nameof(SelectedFunctionIndex));
        Logger.Catch(SelectionChanged);
      }
    }

    [UsedImplicitly]
    public int SelectedAssemblyIndex
    {
      get { return mySelectedAssemblyIndex; }
      set
      {
        // Skips the notification when the value is unchanged. This is why resetting to 0 from 0
        // raises nothing.
        if (mySelectedAssemblyIndex == value)
        {
          return;
        }

        mySelectedAssemblyIndex = value;
        OnPropertyChanged(nameof(SelectedAssemblyIndex));
      }
    }

    [UsedImplicitly]
    public string SelectedFunctionInfo
    {
      get { return mySelectedFunctionInfo; }
      set
      {
        mySelectedFunctionInfo = value;
        OnPropertyChanged(nameof(SelectedFunctionInfo));
      }
    }

    [UsedImplicitly]
    public IList<FunctionInfo> Functions
    {
      get { return myFunctions; }
      private set
      {
        myFunctions = value;
        OnPropertyChanged(nameof(Functions));
      }
    }

    [UsedImplicitly]
    public string NameFilter { get; set; }

    [UsedImplicitly]
    public string TokenFilter { get; set; }

    [UsedImplicitly]
    public string FilterMessage
    {
      // This value is derived from Functions but is not notified by the Functions setter, so
      // UpdateFilter raises it explicitly. For example, 12 matches out of 340 give "Displaying 12
      // out of 340 methods".
      get { return $"Displaying {Functions.Count} out of {myTotalMethodsCount} methods"; }
    }

    [UsedImplicitly]
    public DelegateCommand FilterCommand { get; private set; }

    [UsedImplicitly]
    public DelegateCommand ReorderAssembliesCommand { get; private set; }

    [UsedImplicitly]
    public IList<AssemblyData> Assemblies { get; private set; }

    [UsedImplicitly]
    public string AssemblyOrder => myAssemblyListSortOrder == AssemblyListSortOrder.FullName ? "Order by name" : "Order by index";

    public string CurrentSnapshotPath { get; }

    /// <summary>
    /// Keeps the current sort order and rebuilds Assemblies from fresh model data.
    /// </summary>
    public void ViewRequested()
    {
      myTotalMethodsCount = myFunctionInfoExplorerModel.GetTotalMethodsCount();
      ReorderAssemblies(myAssemblyListSortOrder);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void ReorderAssemblies(AssemblyListSortOrder sortOrder)
    {
      // Index 0 of the new list is a synthetic entry with metadata index 0, and the sorted model
      // entries follow it, so list index i > 0 is sorted position i - 1. Its label counts Length -
      // 1; for example, 5 model entries give "All (4)".
      var assemblies = myFunctionInfoExplorerModel.GetAssembliesData();
      Assemblies = new List<AssemblyData>
      {
        new AssemblyData(0, $"All ({(assemblies.Length - 1)})")
      };

      IEnumerable<AssemblyData> sortedAssemblies = assemblies;
      sortedAssemblies = sortOrder == AssemblyListSortOrder.FullName
        ? sortedAssemblies.OrderBy(model => model.PresentableName)
        : sortedAssemblies.OrderBy(model => model.MetadataIndex);

      Assemblies.AddRange(sortedAssemblies);

      OnPropertyChanged(nameof(Assemblies));

      // Selection resets to "All" because, after reordering, the old index could point at a
      // different assembly.
      SelectedAssemblyIndex = 0;
      OnPropertyChanged(nameof(AssemblyOrder));
    }

    private void SelectionChanged()
    {
      // -1 means nothing is selected. Any other value is used directly as an index into the
      // current Functions list, so it must lie within that list's range.
      if (SelectedFunctionIndex == -1)
      {
        SelectedFunctionInfo = DefaultValue;
        return;
      }

      SelectedFunctionInfo = FormatInfo(myFunctionInfoExplorerModel.GetExtendedFunctionInfo(Functions[SelectedFunctionIndex]));
    }

    /// <summary>
    /// The two overloads split value types, which arrive as Nullable&lt;T&gt;, from reference
    /// types. Both render null as the given default.
    /// </summary>
    private string NullableToString<T>(T? obj, string defaultValue) where T : struct
    {
      return obj?.ToString() ?? defaultValue;
    }

    private string NullableToString<T>(T obj, string defaultValue) where T : class
    {
      return obj?.ToString() ?? defaultValue;
    }

    /// <summary>
    /// Each section is written as "Label:\nvalue\n\n". Metadata index and token are shown as eight
    /// uppercase hex digits, so 255 becomes 0x000000FF.
    /// </summary>
    private string FormatInfo(ExtendedFunctionInfo extendedFunctionInfo)
    {
      var builder = new StringBuilder();

      builder.AppendFormat("{0}:\n{1}\n\n", "FQN", NullableToString(extendedFunctionInfo.PresentableName, DefaultValue));
      builder.AppendFormat("{0}:\n{1}\n\n", "Metadata Index", string.Format("0x{0:X8}", extendedFunctionInfo.MetadataIndex));
      builder.AppendFormat("{0}:\n{1}\n\n", "Token", string.Format("0x{0:X8}", extendedFunctionInfo.Token));

      builder.AppendFormat("{0}:\n{1}\n\n", "Assembly name", NullableToString(extendedFunctionInfo.AssemblyName, DefaultValue));
      builder.AppendFormat("{0}:\n{1}\n\n", "Mvid", NullableToString(extendedFunctionInfo.AssemblyMvid, DefaultValue));

      // Total and filtered counts share one section, for example "12 (3)". Either part shows "N/A"
      // on its own when null.
      builder.AppendFormat("{0}:\n{1}\n\n", "Total statements (filtered)", NullableToString(extendedFunctionInfo.TotalStatements, DefaultValue) + " (" + NullableToString(extendedFunctionInfo.FilteredStatements, DefaultValue) + ")");
      builder.AppendFormat("{0}:\n{1}\n\n", "Covered statements", NullableToString(extendedFunctionInfo.CoveredStatements, DefaultValue));
      builder.AppendFormat("{0}:\n{1}\n\n", "Cyclomatic complexity", NullableToString(extendedFunctionInfo.CyclomaticComplexity, DefaultValue));

      builder.AppendFormat("{0}:\n{1}\n\n", "Defined in", extendedFunctionInfo.DefinedIn.AggregateString("\n"));
      builder.AppendFormat("{0}:\n{1}\n\n", "Ranges", FormatRanges(extendedFunctionInfo.Ranges.ToList(), DefaultValue));

      builder.AppendFormat("{0}:\n{1}\n\n", "Function index", NullableToString(extendedFunctionInfo.FunctionIndex, DefaultValue));

      // Each covering test is listed on its own line with its group index.
      builder.AppendFormat("{0}:\n{1}\n\n", "Covered by", extendedFunctionInfo.CoveredBy.Select(data => $"{data.TestName} (Group index {data.GroupIndex})").AggregateString("\n"));

      return builder.ToString();
    }

    private string FormatRanges(IList<RangeData> ranges, string defaultValue)
    {
      if (ranges.Count == 0)
      {
        return defaultValue;
      }

      var builder = new StringBuilder();
      string previousPath = null;
      for (int i = 0; i < ranges.Count; i++)
      {
        RangeData rangeData = ranges[i];
        if (previousPath != rangeData.FilePath)
        {
          builder.Append(rangeData.FilePath + "\n");
          previousPath = rangeData.FilePath;
        }

        builder.Append($"{i}: ");
        builder.Append("Line " + rangeData.Line);
        if (rangeData.Line != rangeData.EndLine)
        {
          builder.Append(" - " + rangeData.EndLine);
        }

        builder.AppendFormat(" Column {0} - {1}\n", rangeData.Column, rangeData.EndColumn);
      }

      return builder.ToString();
    }

    private void UpdateFilter()
    {
      // Index 0 is "All" and leaves the assembly filter null. Any other index filters by that one
      // entry's metadata index.
      uint[] assemblyIndex = null;
      if (SelectedAssemblyIndex != 0)
      {
        assemblyIndex = new[] {Assemblies[SelectedAssemblyIndex].MetadataIndex};
      }

      uint? token = ParseToken(TokenFilter);
      // Only the exact wildcard may parse to null. Any other unparsable text shows an error and
      // returns, leaving Functions as it was.
      if (token == null && TokenFilter != Wildcard)
      {
        MessageBox.ShowError($"Invalid format for token field. Expression can be:{'\n'}Valid unsigned decimal value, valid unsigned hexademical value or asterisk");
        return;
      }

      Functions = myFunctionInfoExplorerModel.FilterFunctions(assemblyIndex, token, NameFilter).ToList();
      // Raised here because FilterMessage reads Functions.Count, which has just changed.
      OnPropertyChanged(nameof(FilterMessage));
    }

    [CanBeNull]
    private static uint? ParseToken(string str)
    {
      uint token;
      if (str.StartsWith("0x"))
      {
        if (!uint.TryParse(str.Substring(2), NumberStyles.HexNumber, null, out token))
        {
          return null;
        }
      }
      else if (!uint.TryParse(str, out token))
      {
        return null;
      }

      return token;
    }

    [NotifyPropertyChangedInvocator]
    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
