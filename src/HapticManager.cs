using UnityEngine;

public partial class HapticManager
{
    /// <summary>
    /// Haptic Generator Setup
    /// Do it right over the scene load
    /// </summary>
    public static void SetupHapticGenerators()
    {
#if UNITY_IOS
    SetupHapticGenerator_IOS();
#endif
    }

    /// <summary>
    /// Haptic Engine
    /// Could be called on player move
    /// => The function prepares CHHapticEngine object for being able
    /// to playing haptics immediately
    /// </summary>
    public static void PrepareHapticEngine()
    {
#if UNITY_IOS
    PrepareHapticEngine_IOS();
#endif
    }

    /// <summary>
    /// iOS haptic methods
    /// </summary>
    public static void TriggerImpactLight()
    {
#if UNITY_IOS && !UNITY_EDITOR
    TriggerImpactLight_IOS();
#endif
    }

    public static void TriggerImpactMedium()
    {
#if UNITY_IOS && !UNITY_EDITOR
    TriggerImpactMedium_IOS();
#endif
    }

    public static void TriggerImpactHeavy()
    {
#if UNITY_IOS && !UNITY_EDITOR
    TriggerImpactHeavy_IOS();
#endif
    }

    public static void TriggerNotificationSuccess()
    {
#if UNITY_IOS && !UNITY_EDITOR
    TriggerNotificationSuccess_IOS();
#endif
    }

    public static void TriggerNotificationWarning()
    {
#if UNITY_IOS && !UNITY_EDITOR
    TriggerNotificationWarning_IOS();
#endif
    }

    public static void TriggerNotificationError()
    {
#if UNITY_IOS && !UNITY_EDITOR
    TriggerNotificationError_IOS();
#endif
    }

    public static void TriggerSelectionChange()
    {
#if UNITY_IOS && !UNITY_EDITOR
    TriggerSelectionChange_IOS();
#endif
    }

    /// <summary>
    /// All methods executed by Default "observer" destructor
    /// or by Observer that called release method
    /// </summary>
    public static void ReleaseHapticGenerators()
    {
#if UNITY_IOS && !UNITY_EDITOR
    ReleaseHapticGenerators_IOS();
#endif
    }
}
