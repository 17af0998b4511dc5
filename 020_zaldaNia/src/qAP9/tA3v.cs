namespace qAP9 {
  public abstract class tA3v : IAMR {
    
    [Nhpn] public virtual object sjEN([Nhpn] object dataHolder) { throw new System.NotSupportedException(); }
    public virtual int FjE7([Nhpn] object dataHolder) { throw new System.NotSupportedException(); }
    
    public virtual double yjEk([Nhpn] object dataHolder) { throw new System.NotSupportedException(); }
    public virtual bool VjEc([Nhpn] object dataHolder) { throw new System.NotSupportedException(); }

    protected tA3v() { }
  }
}
