/*
 * Builds typed registration helpers over one optional cxTC decorator. Each of the four outer
 * classes fixes one item type (txO9, sxyv, YxZ2 or WxLX). For that item type it hands out GVuB
 * instances per value type with preset flag pairs, a generic method for any other reference value
 * type, and a Remove that forwards an SxTo lookup to the decorator. GVuB keeps the decorator and
 * two flags, turns items, predicates or factories into closures, and passes them to PxaH.Add or
 * PxaH.cxaT, returning the SxTo those calls give back.
 */
using System;

namespace zxGs{ 
public sealed class lVYV{
  /// <summary>
  /// Null is allowed. Remove then does nothing, and every GVuB built here receives the same null.
  /// </summary>
  [CanBeNull]private readonly cxTC decorator;
  public lVYV([CanBeNull]cxTC decorator) {
    this.decorator=decorator;
  }
  /// <summary>
  /// Each read builds a new GVuB, so flags changed through FVul or vVu5 on one instance do not
  /// carry over to the next read.
  /// </summary>
  [Fxfb]public GVuB<txO9,cxmf> jVY0{get{
    return new GVuB<txO9,cxmf>(decorator,false,true);
    }}
  [Fxfb]public GVuB<txO9,Jxml> CVYM{get{
    return new GVuB<txO9,Jxml>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,ExHV> HVYb{get{
    return new GVuB<txO9,ExHV>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,Pxm4> BVYG{get{
    return new GVuB<txO9,Pxm4>(decorator,true,true);
    }}
  [Fxfb]public GVuB<txO9,BxmE> CVYj{get{
    return new GVuB<txO9,BxmE>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,tVZu> MVYa{get{
    return new GVuB<txO9,tVZu>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,PxmY> OVYd{get{
    return new GVuB<txO9,PxmY>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,TxDp> QVYy{get{
    return new GVuB<txO9,TxDp>(decorator,false,true);
    }}
  [Fxfb]public GVuB<txO9,qxDu> PVYl{get{
    return new GVuB<txO9,qxDu>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,Fx5n> nVYo{get{
    return new GVuB<txO9,Fx5n>(decorator,false,true);
    }}
  [Fxfb]public GVuB<txO9,mVsC> YVY4{get{
    return new GVuB<txO9,mVsC>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,ixDF> RVYQ{get{
    return new GVuB<txO9,ixDF>(decorator,false,true);
    }}
  [Fxfb]public GVuB<txO9,DxDI> LVYq{get{
    return new GVuB<txO9,DxDI>(decorator,false,true);
    }}
  [Fxfb]public GVuB<txO9,DxD7> dVY7{get{
    return new GVuB<txO9,DxD7>(decorator,true,true);
    }}
  [Fxfb]public GVuB<txO9,QxAM> rVYN{get{
    return new GVuB<txO9,QxAM>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,YxAj> wVYi{get{
    return new GVuB<txO9,YxAj>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,IxAe> jVYv{get{
    return new GVuB<txO9,IxAe>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,Rxmr> zVYH{get{
    return new GVuB<txO9,Rxmr>(decorator,true,false);
    }}
  [Fxfb]public GVuB<txO9,xVuq> cVY1{get{
    return new GVuB<txO9,xVuq>(decorator,true,true);
    }}
  /// <summary>
  /// With no arguments this gives the (true,false) pair also used by properties such as CVYM. T is
  /// restricted to classes to satisfy GVuB's constraint.
  /// </summary>
  [Fxfb]public GVuB<txO9,T>VVYg<T>(bool decorateNulls=true,bool nullIsFallback=false)where T:class
    {return new GVuB<txO9,T>(decorator,decorateNulls,nullIsFallback);
  }
  /// <summary>
  /// The null-conditional call makes this a no-op without a decorator. Otherwise the lookup goes to
  /// C0yO together with typeof(txO9), the item type every member of this class uses.
  /// </summary>
  public void Remove([Fxfb]SxTo lookup){
    decorator?.C0yO(typeof(txO9),lookup);
  }
  }
  public sealed class eVYA{
  [CanBeNull]private readonly cxTC decorator;
  public eVYA([CanBeNull]cxTC decorator) {
    this.decorator=decorator;
  }
  [Fxfb]public GVuB<sxyv,T>RVYT<T>(bool decorateNulls=true,bool nullIsFallback=false)where T:class
    {return new GVuB<sxyv,T>(decorator,decorateNulls,nullIsFallback);
  }
  public void Remove([Fxfb]SxTo lookup){
    decorator?.C0yO(typeof(sxyv),lookup);
  }
  /// <summary>
  /// A value type that appears in more than one of these classes gets the same flag pair in each.
  /// Examples: Fx5n, ixDF and DxDI are (false,true); DxD7 and xVuq are (true,true); mVsC is
  /// (true,false).
  /// </summary>
  [Fxfb]public GVuB<sxyv,Fx5n> vVYX{get{
    return new GVuB<sxyv,Fx5n>(decorator,false,true);
    }}
  [Fxfb]public GVuB<sxyv,mVsC> fVYm{get{
    return new GVuB<sxyv,mVsC>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,ixDF> JVYn{get{
    return new GVuB<sxyv,ixDF>(decorator,false,true);
    }}
  [Fxfb]public GVuB<sxyv,DxDI> KVYh{get{
    return new GVuB<sxyv,DxDI>(decorator,false,true);
    }}
  [Fxfb]public GVuB<sxyv,DxD7> VVYt{get{
    return new GVuB<sxyv,DxD7>(decorator,true,true);
    }}
  [Fxfb]public GVuB<sxyv,QxAM> oVYz{get{
    return new GVuB<sxyv,QxAM>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,YxAj> pVtP{get{
    return new GVuB<sxyv,YxAj>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,IxAe> SVtc{get{
    return new GVuB<sxyv,IxAe>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,Rxmr> vVtx{get{
    return new GVuB<sxyv,Rxmr>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,xVuq> eVtV{get{
    return new GVuB<sxyv,xVuq>(decorator,true,true);
    }}
  [Fxfb]public GVuB<sxyv,Sxs8> qVtS{get{
    return new GVuB<sxyv,Sxs8>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,tVZu> gVte{get{
    return new GVuB<sxyv,tVZu>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,exsx> tVtB{get{
    return new GVuB<sxyv,exsx>(decorator,true,false);
    }}
  [Fxfb]public GVuB<sxyv,ExsG> bVtR{get{
    return new GVuB<sxyv,ExsG>(decorator,true,false);
    }}
  }
  public sealed class bVtK{
  [CanBeNull]private readonly cxTC decorator;
  public bVtK([CanBeNull]cxTC decorator) {
    this.decorator=decorator;
  }
  /// <summary>
  /// Same pattern as the other classes, with YxZ2 as the item type in every member.
  /// </summary>
  [Fxfb]public GVuB<YxZ2,sxO6> gVta{get{
    return new GVuB<YxZ2,sxO6>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,cxFp> yVtd{get{
    return new GVuB<YxZ2,cxFp>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,qxDu> XVty{get{
    return new GVuB<YxZ2,qxDu>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,xxFX> MVtl{get{
    return new GVuB<YxZ2,xxFX>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,Fx5n> rVto{get{
    return new GVuB<YxZ2,Fx5n>(decorator,false,true);
    }}
  [Fxfb]public GVuB<YxZ2,mVsC> IVt4{get{
    return new GVuB<YxZ2,mVsC>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,ixDF> MVtQ{get{
    return new GVuB<YxZ2,ixDF>(decorator,false,true);
    }}
  [Fxfb]public GVuB<YxZ2,DxDI> WVtq{get{
    return new GVuB<YxZ2,DxDI>(decorator,false,true);
    }}
  [Fxfb]public GVuB<YxZ2,DxD7> NVt7{get{
    return new GVuB<YxZ2,DxD7>(decorator,true,true);
    }}
  [Fxfb]public GVuB<YxZ2,QxAM> mVtN{get{
    return new GVuB<YxZ2,QxAM>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,YxAj> vVti{get{
    return new GVuB<YxZ2,YxAj>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,IxAe> MVtv{get{
    return new GVuB<YxZ2,IxAe>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,Rxmr> IVtH{get{
    return new GVuB<YxZ2,Rxmr>(decorator,true,false);
    }}
  [Fxfb]public GVuB<YxZ2,xVuq> yVt1{get{
    return new GVuB<YxZ2,xVuq>(decorator,true,true);
    }}
  [Fxfb]public GVuB<YxZ2,T>RVtj<T>(bool decorateNulls=true,bool nullIsFallback=false)where T:class
    {return new GVuB<YxZ2,T>(decorator,decorateNulls,nullIsFallback);
  }
  /// <summary>
  /// Forwards to C0yO keyed by typeof(YxZ2), and does nothing when the decorator is null.
  /// </summary>
  public void Remove([Fxfb]SxTo lookup){
    decorator?.C0yO(typeof(YxZ2),lookup);
  }
  }
  public sealed class NVtA{
  [CanBeNull]private readonly cxTC decorator;
  public NVtA([CanBeNull]cxTC decorator) {
    this.decorator=decorator;
  }
  /// <summary>
  /// Same pattern again, with WxLX as the item type.
  /// </summary>
  [Fxfb]public GVuB<WxLX,sxO6> CVtX{get{
    return new GVuB<WxLX,sxO6>(decorator,true,false);
    }}
  [Fxfb]public GVuB<WxLX,axHg> QVtm{get{
    return new GVuB<WxLX,axHg>(decorator,true,false);
    }}
  [Fxfb]public GVuB<WxLX,Fx5n> XVtn{get{
    return new GVuB<WxLX,Fx5n>(decorator,false,true);
    }}
  [Fxfb]public GVuB<WxLX,mVsC> tVth{get{
    return new GVuB<WxLX,mVsC>(decorator,true,false);
    }}
  [Fxfb]public GVuB<WxLX,ixDF> iVtt{get{
    return new GVuB<WxLX,ixDF>(decorator,false,true);
    }}
  [Fxfb]public GVuB<WxLX,DxDI> NVtz{get{
    return new GVuB<WxLX,DxDI>(decorator,false,true);
    }}
  [Fxfb]public GVuB<WxLX,DxD7> qVuP{get{
    return new GVuB<WxLX,DxD7>(decorator,true,true);
    }}
  [Fxfb]public GVuB<WxLX,QxAM> iVuc{get{
    return new GVuB<WxLX,QxAM>(decorator,true,false);
    }}
  [Fxfb]public GVuB<WxLX,YxAj> MVux{get{
    return new GVuB<WxLX,YxAj>(decorator,true,false);
    }}
  [Fxfb]public GVuB<WxLX,IxAe> bVuV{get{
    return new GVuB<WxLX,IxAe>(decorator,true,false);
    }}
  [Fxfb]public GVuB<WxLX,Rxmr> bVuS{get{
    return new GVuB<WxLX,Rxmr>(decorator,true,false);
    }}
  [Fxfb]public GVuB<WxLX,xVuq> iVue{get{
    return new GVuB<WxLX,xVuq>(decorator,true,true);
    }}
  [Fxfb]public GVuB<WxLX,T>TVtT<T>(bool decorateNulls=true,bool nullIsFallback=false)where T:class
    {return new GVuB<WxLX,T>(decorator,decorateNulls,nullIsFallback);
  }
  /// <summary>
  /// Forwards to C0yO keyed by typeof(WxLX), and does nothing when the decorator is null.
  /// </summary>
  public void Remove([Fxfb]SxTo lookup){
    decorator?.C0yO(typeof(WxLX),lookup);
  }
  }
  public sealed class GVuB<TItem,TValue>where TItem:class where TValue:class{
  [CanBeNull]private readonly cxTC decorator;
  /// <summary>
  /// Not readonly, because FVul and vVu5 change these flags after construction. Methods read them
  /// at call time, so a change affects only later registrations.
  /// </summary>
  private bool decorateNulls;
  private bool nullIsFallback;
public GVuB([CanBeNull]cxTC decorator,bool decorateNulls,bool nullIsFallback)
    {
    this.decorator=decorator;
    this.decorateNulls=decorateNulls;
    this.nullIsFallback=nullIsFallback;
    }
  [CanBeNull]public cxTC iVuy{get{return decorator;}}
  public bool zVuZ(){return decorateNulls;}
  public void FVul(bool value){decorateNulls=value;}
  public bool TVuo(){return nullIsFallback;}
  public void vVu5(bool value){nullIsFallback=value;}
  /// <summary>
  /// Matches a single item by reference through the object casts. A null implementation registers a
  /// two-argument closure that returns null for that item and keeps the existing value for every
  /// other key. A non-null one registers a one-argument closure that yields the implementation for
  /// that item and null otherwise. Both pass true as the last argument, whatever the flags say.
  /// </summary>
  [CanBeNull]public SxTo aVub([Fxfb]TItem item,[CanBeNull]TValue implementation){if(implementation==null)return PxaH.Add<TItem,TValue>(decorator,(TItem key,TValue existing)=>{if((object)item!=(object)key)return existing;return null;},true);else return PxaH.Add<TItem,TValue>(decorator,(TItem key)=>{if((object)key!=(object)item)return null;return implementation;},true);}
  /// <summary>
  /// Same two branches as aVub, but the predicate replaces the reference match, so one registration
  /// can cover many items.
  /// </summary>
  [CanBeNull]public SxTo gVuR([Fxfb]Predicate<TItem>predicate,[CanBeNull]TValue implementation){if(implementation==null)return PxaH.Add<TItem,TValue>(decorator,(TItem key,TValue existing)=>{if(!predicate(key))return existing;return null;},true);else return PxaH.Add<TItem,TValue>(decorator,(TItem key)=>
      {if(!predicate(key))return null;return implementation;},
      true
    );
}
  /// <summary>
  /// Passes the implementation, which may be null, straight to cxaT without using either flag.
  /// </summary>
  [CanBeNull]public SxTo wVuG([CanBeNull]TValue implementation){return PxaH.cxaT<TItem,TValue>(decorator,implementation);}
  /// <summary>
  /// nullIsFallback is copied into a local before the closure is built, so a later vVu5 call does
  /// not change this registration.
  /// </summary>
  [CanBeNull]public SxTo aVuK([Fxfb]Predicate<TItem>predicate,[Fxfb]Func<TItem,TValue>factory){bool fallback=nullIsFallback;return PxaH.Add<TItem,TValue>(decorator,(TItem key,TValue existing)=>
      {if(predicate(key))
      { 
      TValue result=factory(key);
        // Example: with fallback true, a matching key whose factory returns null keeps the
        // existing value; with fallback false, the null is returned. Keys the predicate rejects
        // always keep the existing value.
        if(fallback&&result==null)return existing;
  return result;}
        return existing;},
    true);
}
  /// <summary>
  /// The factory sees the existing value only for keys the predicate accepts. decorateNulls is
  /// passed as read now, not captured as a live field.
  /// </summary>
  [CanBeNull]public SxTo JVuj([Fxfb]Predicate<TItem>predicate,[Fxfb]Func<TItem,TValue,TValue>factory){return PxaH.Add<TItem,TValue>(decorator,(TItem key,TValue existing)=>
      {if(predicate(key))return factory(key,existing);return existing;},
      decorateNulls
    );
}
  /// <summary>
  /// Single-argument factories are paired with nullIsFallback as the last argument.
  /// </summary>
  [CanBeNull]public SxTo OVu8([Fxfb]Func<TItem,TValue>factory)
    {return PxaH.Add<TItem,TValue>(decorator,factory,nullIsFallback);}
  /// <summary>
  /// Two-argument factories are paired with decorateNulls instead.
  /// </summary>
  [CanBeNull]public SxTo FVua([Fxfb]Func<TItem,TValue,TValue>factory){return PxaH.Add<TItem,TValue>(decorator,factory,decorateNulls);}
/// <summary>
/// Without a predicate this goes through cxaT with a null value. With one, matching keys map to
/// null and all others keep their existing value.
/// </summary>
[CanBeNull]public SxTo gVuf([CanBeNull]Predicate<TItem>predicate=null)
    {if(predicate==null)return PxaH.cxaT<TItem,TValue>(decorator,null);
    return PxaH.Add<TItem,TValue>(decorator,(TItem key,TValue existing)=>{if(predicate(key))return null;return existing;},true);
    }
/// <summary>
/// Re-applies a previously returned lookup through a0yq, but only if the decorator exists, the
/// lookup is non-null and Y0yC accepts typeof(TItem). The same lookup is returned on success; null
/// covers every failed check.
/// </summary>
[CanBeNull]public SxTo LVud([CanBeNull]SxTo lookup){if(decorator!=null&&lookup!=null&&decorator.Y0yC(typeof(TItem)))
{
  decorator.a0yq(typeof(TItem),lookup);
  return lookup;
}
return null;}
  }
}
