// Stand-in for the iOS haptic plugin's iOSHapticController: a lazily made instance that records and logs each impact asked for; no vibration.
using System.Runtime.CompilerServices;
using UnityEngine;

public class iOSHapticController
{
    static iOSHapticController current;
    public static iOSHapticController instance { get { return current ?? (current = new iOSHapticController()); } }

    public string lastImpact;   // "Light", "Medium" or "Heavy"; null before the first impact

    public void TriggerImpactLight() { impact("Light"); }
    public void TriggerImpactMedium() { impact("Medium"); }
    public void TriggerImpactHeavy() { impact("Heavy"); }

    void impact(string kind)
    {
        lastImpact = kind;
        Debug.Log("haptic impact " + kind);
    }

    [ModuleInitializer]
    internal static void Register() { EngineHost.ResetAll += () => current = null; }
}
