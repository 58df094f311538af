using UnityEngine;

/// <summary>Base of tests that drive the engine stand-in: each test starts from a fresh world.</summary>
public abstract class EngineTest
{
    protected EngineTest() { EngineHost.Reset(); }
}
