/*
 * Enumerates the nodes of a DevExpressTreeControl in depth-first pre-order, either forwards or
 * backwards, optionally filtered by a predicate. Each enumerator keeps only its current node. It
 * finds the next one by walking Parent and Children links, starting from Root when the current
 * node is null. While moving, it sets Expanded to true on nodes it visits, so iterating changes
 * the tree's expansion state. The Acceptor only decides which nodes are reported. Rejected nodes
 * are still walked through and descended into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.UI.AbstractTreeBuilder;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class TreeControlNodeIterator : IEnumerable<IAbstractTreeNode>
  {
    private DevExpressTreeControl myTreeControl;
    private Predicate<IAbstractTreeNode> myAcceptor;
    /// <summary>
    /// When false, forward iteration does not expand nodes. It skips the children of collapsed
    /// nodes, and backward iteration is not supported.
    /// </summary>
    private readonly bool myExpandChildren;

    public DevExpressTreeControl TreeControl
    {
      get { return myTreeControl; }
    }

    public Predicate<IAbstractTreeNode> Acceptor
    {
      get { return myAcceptor; }
    }

    public TreeControlNodeIterator(DevExpressTreeControl treeControl) : this(treeControl, null)
    {
    }

    /// <summary>
    /// Defaults to expanding children. The shorter constructor also passes no acceptor, which means
    /// every node is accepted.
    /// </summary>
    public TreeControlNodeIterator(DevExpressTreeControl treeControl, Predicate<IAbstractTreeNode> acceptor) : this(treeControl, acceptor, true)
    {
    }

    public TreeControlNodeIterator(DevExpressTreeControl treeControl, Predicate<IAbstractTreeNode> acceptor, bool expandChildren)
    {
      myTreeControl = treeControl;
      myAcceptor = acceptor;
      myExpandChildren = expandChildren;
    }

    public IEnumerator<IAbstractTreeNode> GetEnumerator(IAbstractTreeNode node)
    {
      return new TreeControlNodeEnumerator(this, node);
    }

    /// <summary>
    /// With returnCurrent set, the first MoveNext reports the start node itself if the Acceptor
    /// accepts it. Otherwise iteration starts at its neighbour.
    /// </summary>
    public IEnumerator<IAbstractTreeNode> GetEnumerator(IAbstractTreeNode node, bool isBackwards, bool returnCurrent)
    {
      return new TreeControlNodeEnumerator(this, node, isBackwards, returnCurrent);
    }

    public IEnumerator<IAbstractTreeNode> GetEnumerator()
    {
      return new TreeControlNodeEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private class TreeControlNodeEnumerator : IEnumerator<IAbstractTreeNode>
    {
      private TreeControlNodeIterator myIterator;
      private IAbstractTreeNode myNode;
      private bool myIsBackwards;
      private bool myIsFirstTime = true;
      private readonly bool myReturnCurrent;

      public TreeControlNodeEnumerator(TreeControlNodeIterator iterator)
      {
        myIterator = iterator;
      }

      public TreeControlNodeEnumerator(TreeControlNodeIterator iterator, IAbstractTreeNode node)
      {
        myIterator = iterator;
        myNode = node;
      }

      public TreeControlNodeEnumerator(TreeControlNodeIterator iterator, IAbstractTreeNode node, bool isBackwards, bool returnCurrent)
      {
        myIterator = iterator;
        myNode = node;
        myIsBackwards = isBackwards;
        myReturnCurrent = returnCurrent;
      }

      public bool MoveNext()
      {
        // The start node is offered only once. If the Acceptor rejects it, the flag is still
        // cleared and normal stepping begins from that node.
        if (myReturnCurrent && myIsFirstTime)
        {
          if (myIterator.Acceptor == null || myIterator.Acceptor(myNode))
          {
            myIsFirstTime = false;
            return true;
          }
          myIsFirstTime = false;
        }
        while (true)
        {
          bool foundNext = myIsBackwards ? MovePrevInternal() : MoveNextInternal();
          // Loops past rejected nodes. When stepping runs out, false is returned, and Current
          // keeps the last node visited, not null.
          if (!foundNext || (myIterator.Acceptor == null || myIterator.Acceptor(myNode)))
            return foundNext;
        }
      }

      bool IEnumerator.MoveNext()
      {
        return MoveNext();
      }

      public void Reset()
      {
        throw new System.NotSupportedException();
      }

      public IAbstractTreeNode Current
      {
        get { return myNode; }
      }

      object IEnumerator.Current
      {
        get { return Current; }
      }

      private bool MovePrevInternal()
      {
        // Backward stepping expands every node it passes through. Without expansion allowed, it
        // refuses to run at all.
        if (!myIterator.myExpandChildren)
          throw new System.NotSupportedException();

        IAbstractTreeNode newNode = null;
        if (myNode == null)
        {
          // Starting from null, backward stepping goes to Root and then to its deepest last
          // descendant, which is the final node in pre-order.
          newNode = myIterator.TreeControl.Root;
        }
        else
        {
          IAbstractTreeNode parent = myNode.Parent;
          if (parent == null)
            return false;

          parent.Expanded = true;
          foreach (IAbstractTreeNode node in parent.Children)
          {
            if (node == myNode) break;
            newNode = node;
          }

          // No earlier sibling was found, so the current node is its parent's first child. The
          // pre-order predecessor is then the parent itself. For R{A{A1},B}, stepping back from A
          // gives R, and stepping back from B gives A1.
          if (newNode == null)
          {
            myNode = parent;
            return true;
          }
        }

        newNode.Expanded = true;
        // Descends through last children to the deepest one, expanding each level on the way.
        while (newNode.Children.Any())
        {
          newNode = newNode.Children.Last();
          newNode.Expanded = true;
        }

        myNode = newNode;
        return true;
      }

      private bool MoveNextInternal()
      {
        if (myNode == null)
        {
          myNode = myIterator.TreeControl.Root;
          return myNode != null;
        }

        if (myIterator.myExpandChildren)
          myNode.Expanded = true;

        // Without forced expansion, a collapsed node's children are skipped, and the walk moves on
        // to the next sibling.
        if (myNode.Expanded)
        {
          IEnumerable<IAbstractTreeNode> children = myNode.Children;
          IAbstractTreeNode firstOrDefault = children.FirstOrDefault();
          if (firstOrDefault != null)
          {
            myNode = firstOrDefault;
            return true;
          }
        }

        // Climbs the ancestors until one of them has a sibling after the branch just finished. For
        // R{A{A1},B}, the walk from A1 finds nothing after A1 under A, then finds B after A under
        // R. Only at the root does it return false.
        IAbstractTreeNode prev = myNode;
        IAbstractTreeNode current = myNode.Parent;
        while (current != null)
        {
          using (IEnumerator<IAbstractTreeNode> enumerator = current.Children.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              // Siblings are matched by reference equality on the interface.
              if (enumerator.Current == prev)
              {
                if (!enumerator.MoveNext())
                  break;

                myNode = enumerator.Current;
                return true;
              }
            }
          }
          prev = current;
          current = prev.Parent;
        }

        return false;
      }

      public void Dispose()
      {
      }
    }
  }
}
