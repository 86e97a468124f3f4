/*
 * Creates bunnies from a prefab and destroys each one once its behaviour machine enters
 * BunnyEndPoint. It keeps one subscription set per bunny and announces both creation and release.
 */
using UniRx;
using System.Collections.Generic;
using UnityEngine;
using DorraVan._Source.Game;
using DorraVan._Source.Bunnies.Behaviours;

namespace DorraVan._Source.Bunnies.BunniesObjectsSystem
{
    public class LifeCycleSystem : MonoBehaviour
    {
        public Subject<Bunny> OnBunnyCreated = new();
        public Subject<Bunny> OnBunnyReleased = new();

        [SerializeField]
        private Bunny prefab;

        private Dictionary<Bunny, CompositeDisposable> _disposables = new();

        private void Awake() { G.LifeCycleSystem = this; }

        public Bunny Instance()
        {
            Bunny obj = Instantiate(prefab);
            CompositeDisposable disposable = new CompositeDisposable();
            // Entered fires before BunnyEndPoint.Enter runs, so the release happens inside the
            // machine's switch.
            obj.Machine.OnBehaviourEntered.Subscribe((state) =>
            {
                if (state is BunnyEndPoint)
                    Release(obj);
            })
            .AddTo(disposable);

            _disposables.Add(obj, disposable);
            OnBunnyCreated.OnNext(obj);
            return obj;
        }

        public void Release(Bunny bunny)
        {
            Debug.Log("Release");
            // Throws KeyNotFoundException for a bunny that Instance did not create or that is
            // already released. The subscription is disposed before OnBunnyReleased fires and
            // before the deferred Destroy.
            _disposables[bunny].Dispose();
            _disposables.Remove(bunny);
            OnBunnyReleased.OnNext(bunny);
            Destroy(bunny.gameObject);
        }
    }
}
