// Stand-in for Unity's UnityEngine.ParticleSystem (not Unity's code): no particles. The scripts only
// hold particle systems in fields and switch their objects on and off.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
    }
}
