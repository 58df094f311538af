// Stand-in for the Facebook Unity SDK's FB: Init marks it initialized and calls back at once; ActivateApp does nothing; no login, sharing or app events.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }

        [ModuleInitializer]
        internal static void Register() { EngineHost.ResetAll += () => IsInitialized = false; }
    }
}
