/*
 * Exposes a tree of saved debugger edges, rooted at one SavedEdge, to an async tree browser,
 * taking each node's children from the debugger property of its unwrapped evaluation. The
 * constructor applies a snapshot to the root and keeps the returned cookie, which is refreshed
 * after each child list is built and released by Dispose. For a shortened enumerable the children
 * are the numbered items of its "Results View". Otherwise each debugger child is matched to an
 * indexer access or to type members found by name in the edge type's symbol table.
 * BuildOutgoingAsync asks the same debugger property to build its children, which GetOutgoing then
 * reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Util;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.DeclaredElements;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.Util;
using JetBrains.MelbeTra.Psi.CSharp.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  public class PredictiveDataTipTreeModel : ITreeModelAdapter, IDisposable
  {
    [NotNull]
    readonly SavedEdge myRoot;

    /// <summary>
    /// Cookie from applying the snapshot to the root; it is updated after new child edges are added
    /// and disposed with the model.
    /// </summary>
    SavedEdge.SnapshotCookie mySnapshotCookie;
    
    [NotNull]
    readonly ILogger myLogger;
    
    public object RootNode => myRoot;
    
    public PredictiveDataTipTreeModel([NotNull] SavedEdge root, [NotNull] DebuggerState2.Snapshot snapshot, ILogger logger)
    {
      myRoot = root;
      myLogger = logger;
      mySnapshotCookie = root.ApplySnapshot(snapshot);
    }

    public ICollection GetOutgoing(object node)
    {
      if (node is SavedEdge edge)
      {
        var refreshableEvaluation = edge.Evaluation;
        // Decorators are peeled off first; an edge whose innermost evaluation is not a VS
        // evaluation gets no children.
        var impl = GetImplementation(refreshableEvaluation) as IVSPredictiveEvaluation;
        if (impl != null)
        {
          var debugProperty = impl.Property;
          
          var isEnumerable = impl.IsShortenEnumerable;
          var baseEvaluator = impl.Evaluator;
          var predictiveEvaluation = impl as IPredictiveEvaluation;
          if (predictiveEvaluation == null)
            return EmptyArray<SavedEdge>.Instance;

          if (isEnumerable)
          {
            var typeElement = predictiveEvaluation.Type.GetTypeElement();
            if (typeElement != null)
            {
              // May be null if the type declares no GetEnumerator; it is only used to build the
              // index element of each item edge.
              var getEnumeratorMethod = typeElement.Methods.FirstOrDefault(x => x.ShortName == "GetEnumerator");
              return EnumerableChildren(edge, debugProperty, refreshableEvaluation, getEnumeratorMethod, baseEvaluator);
            }

            return EmptyArray<SavedEdge>.Instance;
          }
          else
          {
            var debugChildren = debugProperty.GetChildren();
            var result = new List<SavedEdge>(debugChildren.Count);

            // Guards against resolving the same member name twice, e.g. when "Name" and "Name
            // (Base)" both reduce to "Name".
            var processedVirtualMembers = new HashSet<string>(debugChildren.Count);
            var symbolTable = edge.Type.GetSymbolTable(predictiveEvaluation.PsiModule);
            // Resolution below runs in the evaluation's resolve context; the cookie is disposed
            // when the block ends.
            using (var context = CompilationContextCookie.GetOrCreate(predictiveEvaluation.GetResolveContext()))
            {
              IProperty indexer = null;
              // Arrays expose no indexer member of their own, so one is built from the array type
              // for index children.
              if (edge.Type is IArrayType arrayType)
              {
                indexer = new ArrayIndexer(arrayType);
              }
              
              var typeElement = edge.Type.GetTypeElement();
              // Neither a type element nor an array type: there is nothing to match the debugger
              // children against.
              if (typeElement == null && indexer == null)
                return EmptyArray<SavedEdge>.Instance;
              
              foreach (var virtChild in debugChildren)
              {
                if (virtChild is DebugProperty2 virtProperty)
                {
                  var name = virtProperty.GetName();
                  // "Name (Type)" yields the member name "Name"; for other names the out values
                  // are null and the whole name is used.
                  TryGetContainingType(name, out var containingType, out var typeMemberName);

                  typeMemberName ??= name;
                  
                  // A name like "[2,3]" splits into "2" and "3" and parses to {2, 3}; "[x]" fails
                  // to parse and falls through to the name lookup.
                  if (name.Length > 0 && name[0] == '[' && name.Last() == ']')
                  {
                    var added = false;
                    var indicies = name.Substring(1, name.Length - 2).Split(',');
                    var numbers = new int[indicies.Length];
                    var success = true;
                    for (var i = 0; i < indicies.Length; i++)
                    {
                      if (!int.TryParse(indicies[i], out numbers[i])) 
                        success = false;
                    }

                    if (success)
                    {
                      // Without a type element the array indexer is the only candidate.
                      var indexers = typeElement?.Properties;
                      if (indexers == null)
                        indexers = Enumerable.Repeat(indexer, 1);
                      
                      foreach (var typeMember in indexers)
                      {
                        if (typeMember.IsCSharpIndexer())
                        {
                          // The first indexer that produces an edge is taken.
                          var savedEdge = edge.GetIndexChild(typeMember, numbers);
                          if (savedEdge != null)
                          {
                            result.Add(savedEdge);
                            added = true;
                            break;
                          }
                        }
                      }
                    }

                    // Bracketed names that produced no index edge still get a member lookup below.
                    if (added)
                    {
                      continue;
                    }
                  }

                  // The pattern also skips the array-only case, where typeElement is null; Add
                  // returns false for a name already handled.
                  if (typeElement is ITypeElement nonArrayType && processedVirtualMembers.Add(typeMemberName))
                  {
                    // Every symbol of that name becomes a child; a failure is logged and skipped
                    // so the remaining members are still added.
                    foreach (var symbolInfo in symbolTable.GetSymbolInfos(typeMemberName))
                    {
                      try
                      {
                        var child = edge.GetChildForce(symbolInfo.GetDeclaredElement() as ITypeMember);
                        if (child != null)
                        {
                          result.Add(child);
                        }
                      }
                      catch (Exception e)
                      {
                        myLogger.LogException(e);
                      }
                    }
                  }
                }
              }              
            }

            mySnapshotCookie.UpdateSnapshot();
            return result;
          }
        }
      }

      return EmptyArray<SavedEdge>.Instance;
    }

    /// <summary>
    /// Example: "Count (List)" finds " (" at 5 and ")" at 11, giving typeName "List" and fieldName
    /// "Count"; i &gt; 0 requires text before the parenthesis.
    /// </summary>
    static void TryGetContainingType([NotNull] string name, [CanBeNull] out string typeName, [CanBeNull] out string fieldName)
    {
      // ElementName (TypeName) case
      var i = name.IndexOf(" (", StringComparison.Ordinal);
      var end = i < 0 ? -1 : name.IndexOf(")", i, StringComparison.Ordinal);
      if (i > 0 && end > 0)
      {
        typeName = name.Substring(i + 2, end - i - 2);
        fieldName = name.Substring(0, i);
        return;
      }

      typeName = null;
      fieldName = null;
    }
    
    /// <summary>
    /// Reads items from the "Results View" child if there is one, else from the property itself,
    /// and evaluates each through the result view or, without one, through the saved evaluation.
    /// </summary>
    ICollection EnumerableChildren(SavedEdge edge, DebugProperty2 property, IPredictiveSavedEvaluation predictiveEvaluation, IMethod getEnumerator, IExpressionEvaluator expressionEvaluator)
    {
      var children = (property.LookupChild("Results View") ?? property).GetChildren();
      var impl = ((IVSPredictiveEvaluation) GetImplementation(predictiveEvaluation)).GetResultView();
      if (impl == null)
        impl = predictiveEvaluation;
      var view = impl;
      var result = new List<SavedEdge>(children.Count);
      foreach (var callmemaybe in children)
      {
        if (callmemaybe is DebugProperty2 prop)
        {
          var name = prop.GetName();
          if (name.Length > 0 && name[0] == '[' && name.Last() == ']')
          {
            // Only single integer indices are taken; "[1,2]" or "[x]" is skipped.
            if (int.TryParse(name.Substring(1, name.Length - 2), out var i))
            {
              // Uses ExpressionThoughtTimestamp when the evaluation is a
              // VSPredictiveSavedEvaluation and it is non-null, otherwise the plain expression.
              var expression = (predictiveEvaluation as VSPredictiveSavedEvaluation)?.ExpressionThoughtTimestamp ?? predictiveEvaluation.Expression;
              
              var evaluation = view.GetChild(name).ToSaved(expression, expressionEvaluator);

              SavedEdge savedEdge =
                edge.AddChildren(evaluation, IndexDebuggerElement.CreateByInt32(getEnumerator, i));
              result.Add(savedEdge);
            }
          }
        }
      }

      mySnapshotCookie.UpdateSnapshot();
      
      return result;
    }

    public bool CanHaveChildren(object node)
    {
      if (!(node is SavedEdge edge))
        return false;

      // A primitive value has no children unless its evaluation is a VS evaluation marked as a
      // shortened enumerable.
      if (edge.IsPrimitiveValue)
      {
        if (edge.Evaluation is IVSPredictiveEvaluation vsEval && !vsEval.IsShortenEnumerable)
          return false;
      }
      
      if (GetImplementation(edge.Evaluation) is IVSPredictiveEvaluation impl)
      {
        var debugProperty = impl.Property;
        return debugProperty.HasChildren;
      }

      return false;
    }
    
    public bool IsOutgoingBuilt(object node)
    {
      if (!(node is SavedEdge edge))
        return false;
      
      if (GetImplementation(edge.Evaluation) is IVSPredictiveEvaluation impl)
      {
        var debugProperty = impl.Property;
        return debugProperty.IsChildrenBuilt();
      }

      return false;
    }

    /// <summary>
    /// Nodes compare by SavedEdge equality; any non-edge is unequal to everything.
    /// </summary>
    public bool SemanticCompare(object firstNode, object secondNode)
    {
      if (firstNode is SavedEdge savedEdge && secondNode is SavedEdge re)
        return savedEdge.Equals(re);

      return false;
    }

    public bool RecursionPreventionCompare(object firstNode, object secondNode) => SemanticCompare(firstNode, secondNode);
    
    /// <summary>
    /// Child building is delegated to the debugger property; other nodes complete at once.
    /// </summary>
    public Task BuildOutgoingAsync(object parentNode, IProgressIndicator progressIndicator, bool runSynchronous = false)
    {
      if (parentNode is SavedEdge edge && GetImplementation(edge.Evaluation) is IVSPredictiveEvaluation impl)
      {
        var debugProperty = impl.Property;
        return debugProperty.BuildChildrenAsync();
      }

      return Task.CompletedTask;
    }

    public void Dispose() => mySnapshotCookie.Dispose();

    /// <summary>
    /// Follows Implementation through nested decorators until a non-decorator is reached; null is
    /// returned unchanged.
    /// </summary>
    static IPredictiveEvaluation GetImplementation(IPredictiveEvaluation evaluation)
    {
      while (evaluation is IPredictiveEvaluationDecorator decorator)
        evaluation = decorator.Implementation;
      return evaluation;
    }
    
  }
}
