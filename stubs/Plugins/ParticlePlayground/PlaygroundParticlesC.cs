// Stand-in for the Particle Playground plug-in's particle system component. The engine stand-in
// draws no particles: the component only carries Behaviour's enabled switch, which is what turns
// the effect on and off.
using UnityEngine;

namespace ParticlePlayground
{
    public class PlaygroundParticlesC : MonoBehaviour
    {
    }
}
