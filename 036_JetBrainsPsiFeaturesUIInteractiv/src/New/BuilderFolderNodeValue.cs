/*
 * Folder node value for the builder tree, identified by its project-model envoy. Equality and the
 * hash code use only Envoy, so two instances for the same folder act as the same dictionary or set
 * key. It holds a PresentableData property bound to its lifetime, and an icon-changed callback
 * that is released when that lifetime ends.
 */
#region

using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public partial class BuilderFolderNodeValue
  {
    private readonly Lifetime myLifetime;
    private System.Action myOnIconChanged;

    public BuilderFolderNodeValue(Lifetime lifetime, ProjectModelElementEnvoy envoy)
    {
      myLifetime = lifetime;
      Envoy = envoy;
      PresentableData = new Property<BuilderFolderPresentableData>(lifetime, "BuilderFolderNodeValue::icon");

      // Every change of the property is passed to OnIconChanged.
      PresentableData.Change.Advise(lifetime, OnIconChanged);
      // After termination the stored callback is released and no longer referenced.
      lifetime.AddAction(() => myOnIconChanged = null);
    }

    public ProjectModelElementEnvoy Envoy { get; private set; }
    public IProperty<BuilderFolderPresentableData> PresentableData { get; private set; }

    public void SetOnIconChanged(System.Action onIconChanged)
    {
      myOnIconChanged = onIconChanged;
    }

    protected bool Equals(BuilderFolderNodeValue other)
    {
      return Equals(Envoy, other.Envoy);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      // Requires the exact same type, so an instance of a subclass never equals a base instance
      // even when the envoy matches.
      if (obj.GetType() != GetType())
        return false;
      return Equals((BuilderFolderNodeValue) obj);
    }

    public override int GetHashCode()
    {
      // A null envoy hashes to 0, which matches Equals treating two null envoys as equal.
      return Envoy == null ? 0 : Envoy.GetHashCode();
    }
  }
}
