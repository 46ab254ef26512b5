// Stand-in for the Rhino host's SDK (RhinoCommon): picking objects and options on the command line,
// which here is standard input and output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.Commands;
using Rhino.DocObjects;

namespace Rhino.Input
{
  public enum GetResult { Cancel, Nothing, Option, Object }
}

namespace Rhino.Input.Custom
{
  public class OptionDouble
  {
    public OptionDouble(double initialValue)
    {
      CurrentValue = initialValue;
    }

    public double CurrentValue { get; set; }

    public override string ToString() => CurrentValue.ToString(CultureInfo.InvariantCulture);
  }

  public class OptionToggle
  {
    private readonly string _offValue;
    private readonly string _onValue;

    public OptionToggle(bool initialValue, string offValue, string onValue)
    {
      CurrentValue = initialValue;
      _offValue = offValue;
      _onValue = onValue;
    }

    public bool CurrentValue { get; set; }

    public override string ToString() => CurrentValue ? _onValue : _offValue;
  }

  /// <summary>
  /// Prints its prompt with its options and reads one line: object numbers pick those objects,
  /// Name=value sets a number option, a toggle's name flips it, and an empty line or the end of input
  /// cancels.
  /// </summary>
  public class GetObject
  {
    private readonly List<KeyValuePair<string, object>> _options = new List<KeyValuePair<string, object>>();
    private bool _acceptNothing;
    private bool _clearObjectsOnEntry = true;
    private bool _unselectObjectsOnExit = true;
    private string _prompt = "";
    private ObjRef[] _objects = new ObjRef[0];
    private GetResult _result = GetResult.Cancel;

    public bool DeselectAllBeforePostSelect { get; set; } = true;
    public ObjectType GeometryFilter { get; set; }
    /// <summary>
    /// GroupSelect and SubObjectSelect are stored but never read in this stub, unlike Rhino, where
    /// they change what a pick selects.
    /// </summary>
    public bool GroupSelect { get; set; }
    public bool SubObjectSelect { get; set; } = true;

    public void AcceptNothing(bool enable) => _acceptNothing = enable;

    public int AddOptionDouble(string englishName, ref OptionDouble numberValue) => AddOption(englishName, numberValue);

    public int AddOptionToggle(string englishName, ref OptionToggle toggleValue) => AddOption(englishName, toggleValue);

    public Result CommandResult() => _result == GetResult.Cancel ? Result.Cancel : Result.Success;

    public void EnableClearObjectsOnEntry(bool enable) => _clearObjectsOnEntry = enable;

    public void EnableUnselectObjectsOnExit(bool enable) => _unselectObjectsOnExit = enable;

    public ObjRef[] Objects() => _objects;

    public void SetCommandPrompt(string prompt) => _prompt = prompt;

    /// <summary>Asks until enough objects that pass the filter are picked, an option is chosen or the user cancels.</summary>
    public GetResult GetMultiple(int minimumNumber, int maximumNumber)
    {
      var doc = RhinoDoc.ActiveDoc;
      if (_clearObjectsOnEntry) _objects = new ObjRef[0];
      if (DeselectAllBeforePostSelect) doc.Objects.UnselectAll();
      while (true)
      {
        Console.WriteLine(_options.Count == 0 ? _prompt + ":" : _prompt + " ( " + string.Join(" ", _options.Select(o => o.Key + "=" + o.Value)) + " ):");
        var line = Console.ReadLine();
        if (string.IsNullOrWhiteSpace(line))
          return _result = _acceptNothing && line != null ? GetResult.Nothing : GetResult.Cancel;

        var words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
        var name = words[0].Split('=');
        var option = _options.FirstOrDefault(o => string.Equals(o.Key, name[0], StringComparison.OrdinalIgnoreCase)).Value;
        if (option is OptionToggle toggle && name.Length == 1)
        {
          toggle.CurrentValue = !toggle.CurrentValue;
          return _result = GetResult.Option;
        }
        // A number option typed by its name alone gets no prompt for its value here, unlike Rhino;
        // the word then falls through to the object check and is refused.
        if (option is OptionDouble number && name.Length == 2 && double.TryParse(name[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
        {
          number.CurrentValue = value;
          return _result = GetResult.Option;
        }

        var picked = new List<RhinoObject>();
        string refusal = null;
        foreach (var word in words)
        {
          var o = uint.TryParse(word, out var serial) ? doc.Objects.FirstOrDefault(x => x.RuntimeSerialNumber == serial) : null;
          if (o == null)
            refusal = "Unknown option or object: " + word;
          else if (GeometryFilter != ObjectType.None && (o.Geometry.ObjectType & GeometryFilter) == 0)
            refusal = "Object " + word + " is a " + o.Geometry.ObjectType + ", not a " + GeometryFilter;
          else if (!picked.Contains(o))
            picked.Add(o);
        }
        if (refusal == null && (picked.Count < minimumNumber || maximumNumber > 0 && picked.Count > maximumNumber))
          refusal = "Pick from " + minimumNumber + " to " + (maximumNumber > 0 ? maximumNumber.ToString() : "any number of") + " objects";
        if (refusal != null)
        {
          Console.WriteLine(refusal);
          continue;
        }

        foreach (var o in picked) o.Selected = !_unselectObjectsOnExit;
        _objects = picked.Select(o => new ObjRef(o)).ToArray();
        return _result = GetResult.Object;
      }
    }

    private int AddOption(string englishName, object option)
    {
      _options.Add(new KeyValuePair<string, object>(englishName, option));
      return _options.Count;
    }
  }
}
