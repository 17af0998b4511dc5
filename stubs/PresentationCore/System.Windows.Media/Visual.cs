// Stand-in for WPF's visual (PresentationCore; test-only WPF under Mono): the type of what the styles' renderers
// create, an object of dependency properties in the visual that holds it, with the children it adds and its transform and
// offset in it; none is drawn here.
namespace System.Windows.Media
{
  public abstract class Visual : DependencyObject
  {
    /// <summary>The visual whose children hold this one.</summary>
    internal Visual ParentVisual;

    protected DependencyObject VisualParent => ParentVisual;

    protected internal Transform VisualTransform { get; protected set; }

    protected internal Vector VisualOffset { get; protected set; }

    protected virtual int VisualChildrenCount => 0;

    protected virtual Visual GetVisualChild(int index) => throw new ArgumentOutOfRangeException(nameof(index));

    /// <summary>Makes this the child's parent, and tells both.</summary>
    protected void AddVisualChild(Visual child)
    {
      if (child == null)
        return;
      if (child.ParentVisual != null)
        throw new ArgumentException("The visual is a child of another visual already.");
      child.ParentVisual = this;
      child.OnVisualParentChanged(null);
      OnVisualChildrenChanged(child, null);
    }

    /// <summary>Makes the child one of no parent, where this is its parent, and tells both.</summary>
    protected void RemoveVisualChild(Visual child)
    {
      if (child == null || child.ParentVisual != this)
        return;
      child.ParentVisual = null;
      child.OnVisualParentChanged(this);
      OnVisualChildrenChanged(null, child);
    }

    internal int ChildrenCount => VisualChildrenCount;

    internal Visual GetChild(int index) => GetVisualChild(index);

    internal void AddChild(Visual child) => AddVisualChild(child);

    internal void RemoveChild(Visual child) => RemoveVisualChild(child);

    protected internal virtual void OnVisualParentChanged(DependencyObject oldParent)
    {
    }

    protected internal virtual void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
    {
    }
  }
}
