// Stand-in for the Rhino host's Grasshopper SDK: components with their inputs and outputs and one
// solution, data params and assembly info, with only the members that MMesh calls. Grasshopper needs
// Rhino to run, so its caller does the host's part: it sets the inputs' data and calls ComputeData.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Types
{
  public interface IGH_Goo
  {
  }

  public class GH_ObjectWrapper : IGH_Goo
  {
  }
}

namespace Grasshopper.Kernel
{
  public enum GH_Exposure { primary }

  public enum GH_ParamAccess { item, list }

  public enum GH_RuntimeMessageLevel { Remark, Warning, Error }

  public class GH_InstanceDescription
  {
    public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
    {
      Name = name;
      NickName = nickname;
      Description = description;
      Category = category;
      SubCategory = subCategory;
    }

    public string Category { get; }
    public string Description { get; }
    public string Name { get; }
    public string NickName { get; }
    public string SubCategory { get; }
  }

  public abstract class GH_DocumentObject : GH_InstanceDescription
  {
    protected GH_DocumentObject(GH_InstanceDescription tag)
      : base(tag.Name, tag.NickName, tag.Description, tag.Category, tag.SubCategory)
    {
    }

    public abstract Guid ComponentGuid { get; }
    public virtual GH_Exposure Exposure => GH_Exposure.primary;
    public Bitmap Icon_24x24 => Icon;
    protected abstract Bitmap Icon { get; }
  }

  public abstract class GH_Param<T> : GH_DocumentObject where T : class, IGH_Goo
  {
    protected GH_Param(GH_InstanceDescription tag) : base(tag)
    {
    }

    protected abstract T InstantiateT();
  }

  public abstract class GH_AssemblyInfo
  {
    public abstract string AuthorContact { get; }
    public abstract string AuthorName { get; }
    public abstract string Description { get; }
    public abstract Bitmap Icon { get; }
    public abstract Guid Id { get; }
    public abstract string Name { get; }
  }

  /// <summary>An input or output of a component: an input holds its default until data is set.</summary>
  public class Param_GenericObject
  {
    internal Param_GenericObject(params object[] defaults)
    {
      VolatileData.AddRange(defaults);
    }

    public bool Optional { get; set; }
    public List<object> VolatileData { get; } = new List<object>();

    public void SetPersistentData(params object[] values)
    {
      VolatileData.Clear();
      VolatileData.AddRange(values);
    }
  }

  public class GH_ComponentParamServer
  {
    public List<Param_GenericObject> Input { get; } = new List<Param_GenericObject>();
    public List<Param_GenericObject> Output { get; } = new List<Param_GenericObject>();
  }

  public interface IGH_DataAccess
  {
    bool GetData<T>(int index, ref T destination);
    bool GetDataList<T>(int index, List<T> list);
    bool SetData(int paramIndex, object data);
  }

  public abstract class GH_Component : GH_DocumentObject
  {
    private readonly List<Tuple<GH_RuntimeMessageLevel, string>> _messages = new List<Tuple<GH_RuntimeMessageLevel, string>>();

    /// <summary>Registers the inputs and outputs, as Grasshopper does when it creates a component.</summary>
    protected GH_Component(string name, string nickname, string description, string category, string subCategory)
      : base(new GH_InstanceDescription(name, nickname, description, category, subCategory))
    {
      RegisterInputParams(new GH_InputParamManager(this));
      RegisterOutputParams(new GH_OutputParamManager(this));
    }

    public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => _messages.Add(Tuple.Create(level, text));

    /// <summary>Solves once over the inputs' data, after clearing the last solution's messages and outputs.</summary>
    public void ComputeData()
    {
      _messages.Clear();
      foreach (var output in Params.Output) output.VolatileData.Clear();
      SolveInstance(new DataAccess(this));
    }

    public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) => _messages.Where(m => m.Item1 == level).Select(m => m.Item2).ToList();

    protected abstract void RegisterInputParams(GH_InputParamManager pManager);
    protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
    protected abstract void SolveInstance(IGH_DataAccess DA);

    public class GH_InputParamManager
    {
      private readonly GH_Component _owner;

      internal GH_InputParamManager(GH_Component owner)
      {
        _owner = owner;
      }

      public Param_GenericObject this[int index] => _owner.Params.Input[index];

      /// <summary>
      /// Names, descriptions and access are ignored here, and every input is a generic param that
      /// holds its default, unlike Grasshopper, which makes a typed boolean, curve or number param
      /// for each.
      /// </summary>
      public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(@default);
      public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add();
      public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(@default);

      private int Add(params object[] defaults)
      {
        _owner.Params.Input.Add(new Param_GenericObject(defaults));
        return _owner.Params.Input.Count - 1;
      }
    }

    public class GH_OutputParamManager
    {
      private readonly GH_Component _owner;

      internal GH_OutputParamManager(GH_Component owner)
      {
        _owner = owner;
      }

      /// <summary>
      /// Names and access are ignored here, and only a new empty output is appended.
      /// </summary>
      public void Register_GenericParam(string name, string nickname, string description) => _owner.Params.Output.Add(new Param_GenericObject());
      public void Register_GenericParam(string name, string nickname, string description, GH_ParamAccess access) => Register_GenericParam(name, nickname, description);
    }

    /// <summary>Reads the inputs' data, converted as Grasshopper casts it (text to a number, say), and stores outputs.</summary>
    private class DataAccess : IGH_DataAccess
    {
      private readonly GH_Component _owner;

      public DataAccess(GH_Component owner)
      {
        _owner = owner;
      }

      public bool GetData<T>(int index, ref T destination)
      {
        var data = _owner.Params.Input[index].VolatileData;
        // Only the first item is read, and ComputeData solves just once, unlike Grasshopper, which
        // runs SolveInstance once for each item of an item-access input.
        if (data.Count == 0 || !Cast(data[0], out T value)) return false;
        destination = value;
        return true;
      }

      public bool GetDataList<T>(int index, List<T> list)
      {
        var data = _owner.Params.Input[index].VolatileData;
        foreach (var item in data)
          if (Cast(item, out T value)) list.Add(value);
        return data.Count > 0;
      }

      public bool SetData(int paramIndex, object data)
      {
        _owner.Params.Output[paramIndex].VolatileData.Add(data);
        return true;
      }

      private bool Cast<T>(object item, out T value)
      {
        try
        {
          // This stub converts with Convert.ChangeType in the invariant culture rather than
          // through Grasshopper's goo casts; for example, the text '0.5' becomes a double.
          value = item is T t ? t : (T) Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture);
          return true;
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException)
        {
          _owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {item} to {typeof(T).Name}");
          value = default(T);
          return false;
        }
      }
    }
  }
}
