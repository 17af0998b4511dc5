using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// A sorted sequence of values kept in a red-black tree, whose nodes stay valid handles while the
  /// tree changes: a value can be added in order or next to a node, and nodes are walked in order
  /// and removed by their handle. The snapping finds the neighbours of a value in it.
  /// </summary>
  public class RedBlackTree<T>
  {
    private readonly IComparer<T> comparer;
    private TreeNode root;
    private int size;

    public RedBlackTree() : this(Comparer<T>.Default)
    {
    }

    public RedBlackTree(IComparer<T> comparer)
    {
      this.comparer = comparer;
    }

    /// <summary>A node of the tree, holding one value.</summary>
    public sealed class TreeNode
    {
      internal T value;
      internal TreeNode left, right, parent;
      internal bool red;

      internal TreeNode(T value)
      {
        this.value = value;
      }

      public T GetValue()
      {
        return value;
      }

      /// <summary>The node that follows this one in order, or null for the last.</summary>
      public TreeNode Successor()
      {
        if (right != null)
        {
          return Leftmost(right);
        }
        TreeNode node = this;
        TreeNode p = parent;
        while (p != null && node == p.right)
        {
          node = p;
          p = p.parent;
        }
        return p;
      }

      /// <summary>The node that precedes this one in order, or null for the first.</summary>
      public TreeNode Predecessor()
      {
        if (left != null)
        {
          return Rightmost(left);
        }
        TreeNode node = this;
        TreeNode p = parent;
        while (p != null && node == p.left)
        {
          node = p;
          p = p.parent;
        }
        return p;
      }
    }

    public int Size()
    {
      return size;
    }

    /// <summary>The first node in order, or null if the tree is empty.</summary>
    public TreeNode GetFirst()
    {
      return root == null ? null : Leftmost(root);
    }

    /// <summary>Adds <paramref name="value"/> after all values that are not greater.</summary>
    public TreeNode Add(T value)
    {
      TreeNode parent = null;
      TreeNode node = root;
      bool left = false;
      while (node != null)
      {
        parent = node;
        left = comparer.Compare(value, node.value) < 0;
        node = left ? node.left : node.right;
      }
      var added = new TreeNode(value);
      Attach(parent, added, left);
      return added;
    }

    /// <summary>Inserts <paramref name="value"/> right after <paramref name="node"/>; the caller keeps the order.</summary>
    public TreeNode InsertAfter(TreeNode node, T value)
    {
      var added = new TreeNode(value);
      if (node.right == null)
      {
        Attach(node, added, false);
      }
      else
      {
        Attach(Leftmost(node.right), added, true);
      }
      return added;
    }

    /// <summary>Inserts <paramref name="value"/> right before <paramref name="node"/>; the caller keeps the order.</summary>
    public TreeNode InsertBefore(TreeNode node, T value)
    {
      var added = new TreeNode(value);
      if (node.left == null)
      {
        Attach(node, added, true);
      }
      else
      {
        Attach(Rightmost(node.left), added, false);
      }
      return added;
    }

    /// <summary>The last node whose value is less than <paramref name="value"/>, or null if there is none.</summary>
    public TreeNode FindLower(T value)
    {
      TreeNode result = null;
      TreeNode node = root;
      while (node != null)
      {
        if (comparer.Compare(node.value, value) < 0)
        {
          result = node;
          node = node.right;
        }
        else
        {
          node = node.left;
        }
      }
      return result;
    }

    /// <summary>The first node whose value is greater than <paramref name="value"/>, or null if there is none.</summary>
    public TreeNode FindHigher(T value)
    {
      TreeNode result = null;
      TreeNode node = root;
      while (node != null)
      {
        if (comparer.Compare(node.value, value) > 0)
        {
          result = node;
          node = node.left;
        }
        else
        {
          node = node.right;
        }
      }
      return result;
    }

    /// <summary>Removes the nodes from <paramref name="first"/> to <paramref name="last"/>, both included.</summary>
    public void RemoveRange(TreeNode first, TreeNode last)
    {
      TreeNode node = first;
      while (node != null)
      {
        TreeNode next = node == last ? null : node.Successor();
        Remove(node);
        node = next;
      }
    }

    /// <summary>Removes <paramref name="node"/>; the other nodes stay valid.</summary>
    public void Remove(TreeNode node)
    {
      if (node.left != null && node.right != null)
      {
        // The node's place is taken by its successor node itself (not by its value), so that every
        // handle keeps its value.
        SwapPositions(node, Leftmost(node.right));
      }
      TreeNode child = node.left ?? node.right;
      if (child != null)
      {
        Replace(node, child);
        if (!node.red)
        {
          child.red = false;
        }
      }
      else
      {
        if (!node.red)
        {
          FixAfterRemoval(node);
        }
        Replace(node, null);
      }
      node.left = node.right = node.parent = null;
      size--;
    }

    private static TreeNode Leftmost(TreeNode node)
    {
      while (node.left != null)
      {
        node = node.left;
      }
      return node;
    }

    private static TreeNode Rightmost(TreeNode node)
    {
      while (node.right != null)
      {
        node = node.right;
      }
      return node;
    }

    private static bool IsRed(TreeNode node)
    {
      return node != null && node.red;
    }

    private void Attach(TreeNode parent, TreeNode node, bool left)
    {
      node.parent = parent;
      node.red = true;
      if (parent == null)
      {
        root = node;
      }
      else if (left)
      {
        parent.left = node;
      }
      else
      {
        parent.right = node;
      }
      size++;
      FixAfterInsertion(node);
    }

    private void FixAfterInsertion(TreeNode node)
    {
      while (node != root && node.parent.red)
      {
        TreeNode p = node.parent;
        TreeNode g = p.parent;
        TreeNode uncle = p == g.left ? g.right : g.left;
        if (IsRed(uncle))
        {
          p.red = false;
          uncle.red = false;
          g.red = true;
          node = g;
        }
        else if (p == g.left)
        {
          if (node == p.right)
          {
            RotateLeft(p);
            node = p;
            p = node.parent;
          }
          p.red = false;
          g.red = true;
          RotateRight(g);
        }
        else
        {
          if (node == p.left)
          {
            RotateRight(p);
            node = p;
            p = node.parent;
          }
          p.red = false;
          g.red = true;
          RotateLeft(g);
        }
      }
      root.red = false;
    }

    // The node is black and has no children; the tree is rebalanced as if it were gone.
    private void FixAfterRemoval(TreeNode node)
    {
      while (node != root && !node.red)
      {
        TreeNode p = node.parent;
        if (node == p.left)
        {
          TreeNode s = p.right;
          if (IsRed(s))
          {
            s.red = false;
            p.red = true;
            RotateLeft(p);
            s = p.right;
          }
          if (!IsRed(s.left) && !IsRed(s.right))
          {
            s.red = true;
            node = p;
          }
          else
          {
            if (!IsRed(s.right))
            {
              s.left.red = false;
              s.red = true;
              RotateRight(s);
              s = p.right;
            }
            s.red = p.red;
            p.red = false;
            s.right.red = false;
            RotateLeft(p);
            node = root;
          }
        }
        else
        {
          TreeNode s = p.left;
          if (IsRed(s))
          {
            s.red = false;
            p.red = true;
            RotateRight(p);
            s = p.left;
          }
          if (!IsRed(s.left) && !IsRed(s.right))
          {
            s.red = true;
            node = p;
          }
          else
          {
            if (!IsRed(s.left))
            {
              s.right.red = false;
              s.red = true;
              RotateLeft(s);
              s = p.left;
            }
            s.red = p.red;
            p.red = false;
            s.left.red = false;
            RotateRight(p);
            node = root;
          }
        }
      }
      node.red = false;
    }

    private void Replace(TreeNode node, TreeNode replacement)
    {
      if (node.parent == null)
      {
        root = replacement;
      }
      else if (node == node.parent.left)
      {
        node.parent.left = replacement;
      }
      else
      {
        node.parent.right = replacement;
      }
      if (replacement != null)
      {
        replacement.parent = node.parent;
      }
    }

    // Exchanges the places (links and colours) of a node and its in-order successor in its right subtree.
    private void SwapPositions(TreeNode node, TreeNode successor)
    {
      bool red = node.red;
      node.red = successor.red;
      successor.red = red;
      TreeNode nodeParent = node.parent;
      TreeNode nodeLeft = node.left;
      TreeNode successorRight = successor.right;
      if (successor == node.right)
      {
        Replace(node, successor);
        successor.right = node;
        node.parent = successor;
      }
      else
      {
        TreeNode successorParent = successor.parent;
        Replace(node, successor);
        successor.right = node.right;
        successor.right.parent = successor;
        successorParent.left = node;
        node.parent = successorParent;
      }
      successor.left = nodeLeft;
      nodeLeft.parent = successor;
      node.left = null;
      node.right = successorRight;
      if (successorRight != null)
      {
        successorRight.parent = node;
      }
    }

    private void RotateLeft(TreeNode node)
    {
      TreeNode r = node.right;
      node.right = r.left;
      if (r.left != null)
      {
        r.left.parent = node;
      }
      Replace(node, r);
      r.left = node;
      node.parent = r;
    }

    private void RotateRight(TreeNode node)
    {
      TreeNode l = node.left;
      node.left = l.right;
      if (l.right != null)
      {
        l.right.parent = node;
      }
      Replace(node, l);
      l.right = node;
      node.parent = l;
    }
  }
}
