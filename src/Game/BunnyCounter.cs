/*
 * Counts bunnies that have reached the boat. Each bunny created by G.LifeCycleSystem gets its own
 * subscription to its behaviour machine. Entering BunnyBehaviourEntryPoint adds one and entering
 * BunnyDead subtracts one. Every change is pushed through OnCountChanged, and the final Count is
 * what a win saves as the record.
 */
using DorraVan._Source.Bunnies;
using DorraVan._Source.Bunnies.Behaviours;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Game
{
    public class BunnyCounter : MonoBehaviour
    {
        public Subject<int> OnCountChanged = new Subject<int>();

        /// <summary>
        /// One subscription bag per live bunny, so releasing a bunny removes only its own listener.
        /// </summary>
        private Dictionary<Bunny, CompositeDisposable> _disposables = new Dictionary<Bunny, CompositeDisposable>();

        private int _count;

        public int Count
        {
            get => _count;
            private set
            {
                _count = value;
                OnCountChanged.OnNext(_count);
            }
        }

        private void Awake()
        {
            G.BunnyCounter = this;
        }

        /// <summary>
        /// Needs G.LifeCycleSystem to be assigned first; G.Setup calls this.
        /// </summary>
        public void Setup()
        {
            G.LifeCycleSystem.OnBunnyCreated
                .Subscribe(OnBunnyCreated)
                .AddTo(this);

            G.LifeCycleSystem.OnBunnyReleased
                .Subscribe(OnBunnyReleased)
                .AddTo(this);
        }

        private void OnBunnyCreated(Bunny bunny)
        {
            CompositeDisposable disposable = new CompositeDisposable();

            bunny.Machine.OnBehaviourEntered
                .Subscribe(OnBunnyCountChanged)
                .AddTo(disposable);

            _disposables.Add(bunny, disposable);
        }

        private void OnBunnyReleased(Bunny bunny)
        {
            // The bunny must have been registered by OnBunnyCreated, since the indexer throws for
            // an unknown key. Add in OnBunnyCreated throws if the same bunny is created twice.
            _disposables[bunny].Dispose();
            _disposables.Remove(bunny);
        }

        private void OnBunnyCountChanged(BunnyBehaviour behaviour)
        {
            if (behaviour is BunnyBehaviourEntryPoint)
            {
                Count++;
                return;
            }

            if (behaviour is BunnyDead)
            {
                Count--;
            }
        }
    }
}
