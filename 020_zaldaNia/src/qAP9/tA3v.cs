namespace qAP9 {
  public abstract class tA3v : IAMR {
    
    [CanBeNull] public virtual object sjEN([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }
    public virtual int FjE7([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }
    
    public virtual double yjEk([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }
    public virtual bool VjEc([CanBeNull] object dataHolder) { throw new System.NotSupportedException(); }

    protected tA3v() { }
  }
}
