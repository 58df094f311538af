// Stand-in for UnityEngine.ParticleSystem: emits nothing, so Clear has nothing to remove.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Clear() { }
    }
}
