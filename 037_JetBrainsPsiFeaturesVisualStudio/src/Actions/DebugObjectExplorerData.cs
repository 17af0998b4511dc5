/*
 * Publishes the debugger data tip's selected values through the action data context so that menu
 * actions can read them. DEBUG_PROPERTIES is computed on request from the selected tree nodes.
 * DEBUG_VISUALIZERS is computed from DEBUG_PROPERTIES, so the visualizer list depends on the first
 * rule succeeding. Both rules are registered once, when the shared component is built, and stay
 * active for the lifetime passed to its constructor.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  public static class DebugObjectExplorerDataConstants
  {
    /// <summary>
    /// Holds the DebugProperty2 values behind the selected data tip tree nodes; it is null when the
    /// context is not a data tip tree or nothing is selected.
    /// </summary>
    [NotNull]
    public static readonly DataConstant<IList<DebugProperty2>> DEBUG_PROPERTIES =
      new DataConstant<IList<DebugProperty2>>("DebugProperties");

    [NotNull]
    public static readonly DataConstant<IList<DEBUG_CUSTOM_VIEWER>> DEBUG_VISUALIZERS =
      new DataConstant<IList<DEBUG_CUSTOM_VIEWER>>("DebugVisualizers");

    [NotNull]
    public static readonly DataConstant<DataTipPopup> DEBUG_DATATIP_POPUP =
      new DataConstant<DataTipPopup>("DebugDataTipPopup");

    [NotNull]
    public static readonly DataConstant<DebugPropertyNode> DEBUG_DATATIP_POPUP_NODE =
      new DataConstant<DebugPropertyNode>("DebugDataTipPopupNode");
  }

  [PsiSharedComponent(Instantiation.DemandAnyThreadSafe)]
  internal class DebugObjectExplorerDataRules
  {
    public DebugObjectExplorerDataRules([NotNull] Lifetime lifetime, [NotNull] IActionManager actionManager)
    {
      var dataContexts = actionManager.DataContexts;

      dataContexts.RegisterDataRule(lifetime, "DebugPropertiesFromNodes",
        DebugObjectExplorerDataConstants.DEBUG_PROPERTIES, GetDebugPropertiesFromTreeNodes);

      dataContexts.RegisterDataRule(lifetime, "DebugVisualizersFromDebugProperties",
        DebugObjectExplorerDataConstants.DEBUG_VISUALIZERS, context =>
        {
          var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
          var debugProperties = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
          // Viewers are offered only when exactly one property is selected; null, zero or several
          // selected properties give the shared empty list.
          if (debugProperties == null || debugProperties.Count != 1)
            return EmptyList<DEBUG_CUSTOM_VIEWER>.Instance;
          var debugProperty = debugProperties.Single();
          var debugCustomViewers = new List<DEBUG_CUSTOM_VIEWER>();
          debugCustomViewers.AddRange(debugProperty.GetCustomViewers());
          // Built-in viewers are appended after the property's own viewers only when its
          // attributes carry the raw-string flag; their IDs step down by one from uint.MaxValue.
          if (debugProperty.DebugPropertyInfo.dwAttrib.HasFlag(enum_DBG_ATTRIB_FLAGS.DBG_ATTRIB_VALUE_RAW_STRING))
          {
            debugCustomViewers.Add(new DEBUG_CUSTOM_VIEWER
              {bstrMenuName = "Text Visualizer", dwID = uint.MaxValue});
            debugCustomViewers.Add(new DEBUG_CUSTOM_VIEWER
              {bstrMenuName = "XML Visualizer", dwID = 4294967294u});
            debugCustomViewers.Add(new DEBUG_CUSTOM_VIEWER
              {bstrMenuName = "HTML Visualizer", dwID = 4294967293u});
            // The JSON entry needs major version 15 or later, so a raw string gets three built-in
            // entries under version 14 and four under version 15.
            if (solution.GetComponent<JetBrains.Util.DevEnv.IVsEnvironmentInformation>().VsVersion2.Major >= 15)
              debugCustomViewers.Add(new DEBUG_CUSTOM_VIEWER
                {bstrMenuName = "JSON Visualizer", dwID = 4294967292u});
          }

          return debugCustomViewers;
        });
    }

    private static IList<DebugProperty2> GetDebugPropertiesFromTreeNodes(IDataContext context)
    {
      if (!(context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is DebugDataTipDescriptor))
        return null;
      var treeModelNodes = context.GetData(TreeModelBrowser.TREE_MODEL_NODES);
      if (treeModelNodes == null || treeModelNodes.Count == 0)
        return null;
      // Nodes whose value is not a DebugProperty2 are dropped, so a non-empty selection can still
      // give an empty list rather than null.
      return treeModelNodes.SelectNotNull(GetDebugPropertyFromNode).AsIList();
    }

    private static DebugProperty2 GetDebugPropertyFromNode(TreeModelNode node)
    {
      return node.GetMeaningfulDataValue() as DebugProperty2;
    }
  }
}
