/*
 * Plays the step sound and spawns step particles while the character moves faster than a
 * threshold, and pauses the sound once it slows down. It does nothing until AudioSystem.Setup
 * calls Launch. While the character moves, a timer counts up to a random delay drawn from fxRate,
 * then spawns one particle copy and draws a new delay.
 */
using DorraVan._Source.Game;
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    public class PlayerSteps : MonoBehaviour
    {
        [SerializeField] private float _minCharacterVelocity = 0.2f;
        [SerializeField] private ParticleSystem stepFX;
        [SerializeField] private Vector2 fxRate;

        private CharacterController _characterController;
        private float _timer;
        private float _nextFXSpawnTime;

        private bool _isPlaying;
        private bool _isActive;

        private void Awake()
        {
            _characterController = GetComponent<CharacterController>();
        }

        private void FXSpawn()
        {
            ParticleSystem fx = Instantiate(stepFX, stepFX.transform.position, stepFX.transform.rotation);
            fx.Play();
            // Each spawned copy destroys itself after two seconds.
            Destroy(fx.gameObject, 2);
        }

        public void Launch()
        {
            _isActive = true;
        }

        private void Update()
        {
            if (_isActive == false || G.AudioSystem == null)
                return;
            // Compares squared speeds, so no square root is taken: a 0.2 threshold becomes 0.04.
            if (_characterController.velocity.sqrMagnitude >
                _minCharacterVelocity * _minCharacterVelocity)
            {
                // The flag makes Play run once per start of movement rather than every frame.
                if (_isPlaying == false)
                {
                    _isPlaying = true;
                    G.AudioSystem.Play(G.AudioSystem.AudioCollection.Step);
                }

                // On the first move both values are 0, so particles spawn at once. After a stop
                // only the timer resets, and the next move waits the previously drawn delay.
                if (_timer < _nextFXSpawnTime)
                {
                    _timer += Time.deltaTime;
                    return;
                }

                _timer = 0;
                _nextFXSpawnTime = Random.Range(fxRate.x, fxRate.y);
                FXSpawn();
            }
            else
            {
                _timer = 0;
                _isPlaying = false;
                // Pause is sent on every frame the character stands still.
                G.AudioSystem.Pause(G.AudioSystem.AudioCollection.Step);
            }
        }
    }
}
