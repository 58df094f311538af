// The scene registry: each class in play/Scenes with a static SceneName and Build() is one scene of the
// build, as Unity's build settings list them.
using System;
using System.Reflection;
using UnityEngine;

namespace Play
{
    public static class Scenes
    {
        public static void RegisterAll()
        {
            foreach (Type t in typeof(Scenes).Assembly.GetTypes())
            {
                FieldInfo name = t.GetField("SceneName", BindingFlags.Public | BindingFlags.Static);
                MethodInfo build = t.GetMethod("Build", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes);
                if (name != null && build != null)
                    EngineHost.RegisterScene((string)name.GetValue(null), (Action)Delegate.CreateDelegate(typeof(Action), build));
            }
        }
    }
}
