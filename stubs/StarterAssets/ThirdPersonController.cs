// Stand-in for StarterAssets' ThirdPersonController: walks the CharacterController to the host's target.
using UnityEngine;

namespace StarterAssets
{
    public class ThirdPersonController : MonoBehaviour
    {
        [SerializeField] private float moveSpeed = 4f;

        // Where to walk; cleared on arrival.
        public Vector3? Target { get; set; }

        private void Update()
        {
            Vector3 way = (Target ?? transform.position) - transform.position;
            way.y = 0;
            float step = moveSpeed * Time.deltaTime;
            if (way.magnitude <= step)
                Target = null;
            GetComponent<CharacterController>().Move(Target == null ? way : way.normalized * step);
        }
    }
}
