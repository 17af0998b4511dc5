/*
 * Converts port location model parameters into nested string-keyed dictionaries and back. Writing
 * walks the readable properties of the parameter, or of its markup extension, through one shared
 * PropertyInspector. It recurses into models, nested parameters and collections and turns points
 * into the helper's form. Reading switches on the stored model name over five library model types
 * and rebuilds the model from its "Model" entry. It then creates the parameter through that
 * model's factory method, recursing for generic models' location parameters. Every failure
 * surfaces as a DeserializationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using zaldaNia.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Support;

namespace zaldaNia.Graph.PortLocationModels {
  
  /// <summary>
  /// Converts port location model parameters to dictionaries and back.
  /// </summary>
  public static class PortLocationParameterSerializer
  {
    /// <summary>
    /// Writes the given parameter, its model name and its properties into a dictionary.
    /// </summary>
    [NotNull]
    public static Dictionary<string,object> ToDictionary([NotNull]IPortLocationModelParameter parameter)
    {
      // A fresh inspector per top-level call is handed down through all recursive writes.
      return WriteParameter(parameter,new PropertyInspector());
    }
    
    [NotNull]
    private static Dictionary<string,object> WriteParameter([NotNull]IPortLocationModelParameter parameter, PropertyInspector context)
    {
      Dictionary<string,object> dict=new Dictionary<string,object>();
      Type modelType=parameter.Model.GetType();
      // Only the simple type name is stored, without namespace; ReadParameter's switch matches
      // these names.
      dict["ModelName"]=modelType.Name;
      WriteProperties(parameter,dict,context);
      return dict;
    }
    
    private static void WriteProperties(object item, Dictionary<string,object> dict, PropertyInspector context)
    {
      // When the helper supplies a markup extension, its properties are written in place of the
      // item's.
      MarkupExtension extension=GetMarkupExtension(item,context);
      if(extension!=null){
        item=extension;
      }
      foreach(Property property in context.GetProperties(item)){
        Type type=property.Type;
        bool isCollection=false;
        // Unreadable properties are skipped; read-only ones are kept only if their type is a
        // collection, which is written as a list of dictionaries.
        if(!property.CanRead){
          continue;
        }
        if(!property.CanWrite){
          isCollection=IsCollection(type);
          if(!isCollection){
            continue;
          }
        }
        object value=property.GetValue(item);
        if(isCollection){
          dict[property.Name]=WriteCollection((IEnumerable)value,context);
        }else if(typeof(IPortLocationModel).IsAssignableFrom(type)){
          dict[property.Name]=WriteModel((IPortLocationModel)value,context);
        }else if(typeof(IPortLocationModelParameter).IsAssignableFrom(type)){
          dict[property.Name]=WriteNestedParameter((IPortLocationModelParameter)value,context);
        }else if(typeof(IPoint).IsAssignableFrom(type)){
          dict[property.Name]=WritePoint((PointD)value);
        }else{
          dict[property.Name]=value;
        }
      }
    }
    
    private static bool IsCollection(Type type)
    {
      return ParameterSerializationHelper.IsCollectionType(type);
    }
    
    private static object WriteCollection(IEnumerable items, PropertyInspector context)
    {
      // A null collection becomes an empty list, not null.
      List<Dictionary<string,object>> result=new List<Dictionary<string,object>>();
      if(items!=null){
        foreach(object item in items){
          Dictionary<string,object> entry;
          // Parameters in a collection get their ModelName entry; other items get only their
          // properties.
          if(item is IPortLocationModelParameter){
            entry=WriteParameter((IPortLocationModelParameter)item,context);
          }else{
            entry=new Dictionary<string,object>();
            WriteProperties(item,entry,context);
          }
          result.Add(entry);
        }
      }
      return result;
    }
    
    private static object WriteModel(IPortLocationModel model, PropertyInspector context)
    {
      // A null model is stored as a null entry.
      if(model==null){
        return null;
      }
      Dictionary<string,object> dict=new Dictionary<string,object>();
      WriteProperties(model,dict,context);
      return dict;
    }
    
    private static object WriteNestedParameter(IPortLocationModelParameter parameter, PropertyInspector context)
    {
      if(parameter!=null){
        return WriteParameter(parameter,context);
      }
      return null;
    }
    
    private static object WritePoint(PointD point)
    {
      return ParameterSerializationHelper.SerializePoint(point);
    }
    
    private static MarkupExtension GetMarkupExtension(object item, PropertyInspector context)
    {
      return ParameterSerializationHelper.GetMarkupExtension(item,context);
    }
    
    /// <summary>
    /// Creates a parameter from a dictionary that has been written by <see cref="ToDictionary"/>.
    /// </summary>
    [NotNull]
    public static IPortLocationModelParameter FromDictionary([NotNull]Dictionary<string,object> dict)
    {
      return ReadParameter(dict,new PropertyInspector());
    }
    
    [NotNull]
    private static IPortLocationModelParameter ReadParameter([NotNull]Dictionary<string,object> dict, PropertyInspector context)
    {
      try{
        // Accepts either "ModelName" or the lower-case "modelName" key.
        string modelName=GetValue<string>(dict,"ModelName","modelName");
        // A null model dictionary makes the Read*Model methods return the shared Instance of that
        // model type.
        Dictionary<string,object> model=GetDictionary(dict,"Model");
        switch(modelName){
          case "BendAnchoredPortLocationModel":
            BendAnchoredPortLocationModel bendModel=ReadBendAnchoredModel(model);
            bool fromSource=GetBool(dict,"FromSource");
            int index=GetInt(dict,"Index");
            // FromSource picks the factory; the same Index is passed to either one.
            return fromSource ? bendModel.CreateFromSource(index) : bendModel.CreateFromTarget(index);
          case "EdgePathPortLocationModel":
            return ReadEdgePathModel(model,context).CreateRatioParameter(GetDouble(dict,"Ratio"));
          case "FreeNodePortLocationModel":
            // Ratio and Offset are read with the indexer, so a missing key throws
            // KeyNotFoundException, which the general catch turns into a DeserializationException.
            return ReadFreeNodeModel(model).CreateParameter(ToPointD(dict["Ratio"]),new PointD?(ToPointD(dict["Offset"])));
          case "GenericPortLocationModel":
            return ReadGenericModel(model,context).GetParameter(GetInt(dict,"Index"));
          case "SegmentRatioPortLocationModel":
            return ReadSegmentRatioModel(model,context).CreateParameter(GetDouble(dict,"Ratio"),GetInt(dict,"Index"));
        }
      }catch(DeserializationException e){
        throw new DeserializationException("Parameter could not be deserialized. "+e.Message+" Only library types are supported.",e);
      }catch(Exception e){
        throw new DeserializationException("Parameter could not be deserialized. Only library types are supported.",e);
      }
      // Reached when the model name matches none of the five cases.
      throw new DeserializationException("Parameter could not be deserialized. Only library types are supported.");
    }
    
    private static BendAnchoredPortLocationModel ReadBendAnchoredModel(Dictionary<string,object> model)
    {
      // A present model dictionary yields a new default instance with no properties applied;
      // otherwise the shared Instance is returned.
      if(model!=null){
        return new BendAnchoredPortLocationModel();
      }
      return BendAnchoredPortLocationModel.Instance;
    }
    
    private static EdgePathPortLocationModel ReadEdgePathModel(Dictionary<string,object> model, PropertyInspector context)
    {
      if(model==null){
        return EdgePathPortLocationModel.Instance;
      }
      EdgePathPortLocationModel result=new EdgePathPortLocationModel();
      ApplyProperties(result,model,context);
      return result;
    }
    
    private static FreeNodePortLocationModel ReadFreeNodeModel(Dictionary<string,object> model)
    {
      if(model!=null){
        return new FreeNodePortLocationModel();
      }
      return FreeNodePortLocationModel.Instance;
    }
    
    private static GenericPortLocationModel ReadGenericModel(Dictionary<string,object> model, PropertyInspector context)
    {
      // Always a new instance; entries are read recursively and added in order, and that order is
      // what the Index passed to GetParameter refers to.
      GenericPortLocationModel result=new GenericPortLocationModel();
      if(model!=null){
        foreach(Dictionary<string,object> entry in GetValue<IEnumerable<Dictionary<string,object>>>(model,"LocationParameters",null)){
          result.Add(ReadParameter(entry,context));
        }
      }
      return result;
    }
    
    private static SegmentRatioPortLocationModel ReadSegmentRatioModel(Dictionary<string,object> model, PropertyInspector context)
    {
      if(model==null){
        return SegmentRatioPortLocationModel.Instance;
      }
      SegmentRatioPortLocationModel result=new SegmentRatioPortLocationModel();
      ApplyProperties(result,model,context);
      return result;
    }
    
    /// <summary>
    /// alternativeKey is optional, and only ReadParameter passes one.
    /// </summary>
    private static T GetValue<T>(Dictionary<string,object> dict, string key, string alternativeKey=null)
    {
      return ParameterSerializationHelper.GetValue<T>(dict,key,alternativeKey);
    }
    
    private static bool GetBool(Dictionary<string,object> dict, string key)
    {
      return ParameterSerializationHelper.GetBool(dict,key);
    }
    
    private static double GetDouble(Dictionary<string,object> dict, string key)
    {
      return ParameterSerializationHelper.GetDouble(dict,key);
    }
    
    private static int GetInt(Dictionary<string,object> dict, string key)
    {
      return ParameterSerializationHelper.GetInt(dict,key);
    }
    
    private static Dictionary<string,object> GetDictionary(Dictionary<string,object> dict, string key)
    {
      return ParameterSerializationHelper.GetDictionary(dict,key);
    }
    
    private static PointD ToPointD(object value)
    {
      return ParameterSerializationHelper.ToPointD(value);
    }
    
    private static void ApplyProperties(object item, Dictionary<string,object> dict, PropertyInspector context)
    {
      ParameterSerializationHelper.ApplyProperties(item,dict,context);
    }
  }
}
