// Stand-in for the iOS haptic plugin's iOSHapticController: a lazily made instance that records the last impact asked for; no vibration.
using System.Runtime.CompilerServices;
using UnityEngine;

public class iOSHapticController
{
    static iOSHapticController current;
    public static iOSHapticController instance { get { return current ?? (current = new iOSHapticController()); } }

    public string lastImpact;   // "Light", "Medium" or "Heavy"; null before the first impact

    public void TriggerImpactLight() { lastImpact = "Light"; }
    public void TriggerImpactMedium() { lastImpact = "Medium"; }
    public void TriggerImpactHeavy() { lastImpact = "Heavy"; }

    [ModuleInitializer]
    internal static void Register() { EngineHost.ResetAll += () => current = null; }
}
