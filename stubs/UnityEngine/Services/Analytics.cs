// Stand-in for UnityEngine.Analytics.Analytics: CustomEvent records the event and writes it to Debug.Log; sends nothing, returns no result.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Unity's Analytics has no such list; each CustomEvent appends a copy, cleared on
        /// EngineHost.ResetAll.
        /// </summary>
        public static readonly List<(string name, Dictionary<string, object> data)> events = new List<(string, Dictionary<string, object>)>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            events.Add((customEventName, data));
            Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)) + "}");
        }

        [ModuleInitializer]
        internal static void Register() { EngineHost.ResetAll += () => events.Clear(); }
    }
}
