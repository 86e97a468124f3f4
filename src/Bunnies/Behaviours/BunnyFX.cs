/*
 * Spawns short-lived particle copies at the model's current position: one for appearing, which
 * also plays a sound, and one for dying.
 */
using UnityEngine;
using DorraVan._Source.Game;

namespace DorraVan._Source.Bunnies.Behaviours
{
    public class BunnyFX : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem deadParticles;
        [SerializeField]
        private ParticleSystem appearance;
        [SerializeField]
        private Transform model;
        [SerializeField]
        private float lifeTime = 5f;


        private void GenerateFX(ParticleSystem system)
        {
            // The copy is destroyed after lifeTime seconds. Nothing here calls Play, so the copy
            // plays only if the prefab plays on awake.
            Component p = Instantiate(system);
            p.transform.position = model.position;
            Destroy(p.gameObject, lifeTime);
        }

        public void Appearance()
        {
            G.AudioSystem.Play(G.AudioSystem.AudioCollection.Poof);
            GenerateFX(appearance);
        }

        public void Die()
        { GenerateFX(deadParticles); }
    }
}
