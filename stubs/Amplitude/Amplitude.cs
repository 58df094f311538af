// Stand-in for the Amplitude Unity SDK: records each logged event and writes it to Debug.Log; sends nothing, and `logging` changes nothing.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Amplitude
{
    static Amplitude instance;
    public static Amplitude Instance { get { return instance ?? (instance = new Amplitude()); } }

    public bool logging;
    public string apiKey { get; private set; }
    public readonly List<(string name, Dictionary<string, object> properties)> events = new List<(string, Dictionary<string, object>)>();

    /// <summary>
    /// Only stores the key; the SDK's init also starts the client and its session tracking.
    /// </summary>
    public void init(string apiKey) { this.apiKey = apiKey; }

    public void logEvent(string evt, IDictionary<string, object> eventProperties)
    {
        var props = eventProperties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventProperties);
        events.Add((evt, props));
        Debug.Log("Amplitude event: " + evt + " {" + string.Join(", ", props.Select(kv => kv.Key + "=" + kv.Value)) + "}");
    }

    [ModuleInitializer]
    internal static void Register() { EngineHost.ResetAll += () => instance = null; }
}
