/*
 * Base for linked items. Each one holds an owner object, a lqaY in mA3M, a parent reference in
 * DA3N and three independent boolean flags, and it supplies neutral defaults that subclasses
 * override: jj2v of 1.0, zero insets and sides, and a kj27 that does nothing. Reparenting goes
 * through a(parent), which updates DA3N and the mA3M of both the old and the new parent.
 */
namespace qAP9 {
  internal abstract class mA3b : oVK7 {
    #region Fields
    protected object KA3i;
    protected lqaY mA3M;
    protected mA3b DA3N;
    #endregion

    #region OVERRIDABLE interface
    public abstract vAxE Hj2B();
    public abstract void ej2E(vAxE bounds);
    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool ap();
    #endregion

    protected mA3b(object owner) {
      mA3M = new lqaY();
      KA3i = owner;
    }

    [System.Runtime.CompilerServices.SpecialName] public virtual object iz() { return KA3i; }
    public virtual double jj2v() { return 1.0; }
    /// <summary>
    /// Builds a new Insets on each call rather than sharing one instance.
    /// </summary>
    public virtual Insets p2() { return new Insets(0, 0, 0, 0); }
    public virtual lqaY bj2e() { return mA3M; }
    /// <summary>
    /// ij22 and m both return DA3N, typed as oVK7 and as mA3b respectively.
    /// </summary>
    public virtual oVK7 ij22() { return DA3N; }

    /// <summary>
    /// Each flag starts false and is changed only through its own setter: c, d or e.
    /// </summary>
    private bool firstFlag, secondFlag, thirdFlag;
    [System.Runtime.CompilerServices.SpecialName] public virtual bool iy() { return firstFlag; }
    [System.Runtime.CompilerServices.SpecialName] public virtual void c(bool value) { firstFlag = value; }
    [System.Runtime.CompilerServices.SpecialName] public virtual bool ja() { return secondFlag; }
    [System.Runtime.CompilerServices.SpecialName] public virtual void d(bool value) { secondFlag = value; }
    [System.Runtime.CompilerServices.SpecialName] public virtual bool jb() { return thirdFlag; }
    [System.Runtime.CompilerServices.SpecialName] public virtual void e(bool value) { thirdFlag = value; }
    [System.Runtime.CompilerServices.SpecialName] public virtual bool ar() { return false; }
    [System.Runtime.CompilerServices.SpecialName] public virtual int p3() { return 0; }
    
    public virtual double Dj2b() { return 0.0; }
    public virtual double Uj2i() { return 0.0; }
    public virtual double aj2M() { return 0.0; }
    public virtual double Xj2N() { return 0.0; }
    public virtual void kj27() { }
    [System.Runtime.CompilerServices.SpecialName] public virtual mA3b m() { return DA3N; }
    /// <summary>
    /// The old parent's mA3M receives b(this) before DA3N is overwritten, since after that the old
    /// parent can no longer be reached from here. parent must be non-null, because its mA3M is used
    /// without a check.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal virtual void a(mA3b parent) {
      if (DA3N != null) DA3N.mA3M.b(this);
      DA3N = parent; parent.mA3M.a(this);
    }
  }
}
