/*
 * Holds the bunny's behaviour instances and runs one at a time, announcing each exit and entry
 * through subjects. Behaviours call EnterIn when their timers or animations finish, and they share
 * values through Data.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using DorraVan._Source.Bunnies.Boat;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [System.Serializable]
    public class BunnyBehaviourMachine
    {
        public Subject<BunnyBehaviour> OnBehaviourEntered = new();
        public Subject<BunnyBehaviour> OnBehaviourExited = new();

        [field: SerializeReference, SubclassSelector]
        public BunnyBehaviour[] Bunnies { get; private set; }

        /// <summary>
        /// Rebuilt on every read, from the behaviours whose CanBeRandomlySelected flag is set.
        /// </summary>
        public IReadOnlyList<Type> BehavioursWithoutIdle =>
                   Bunnies.Where((b) => b.CanBeRandomlySelected)
                          .Select((b) => b.GetType()).ToList();

        public BunnyBehavioursDataTransfer Data { get; private set; } = new();

        private Dictionary<Type, BunnyBehaviour> _bunniesByType;
        private BunnyBehaviour _currentBunnyBehaviour;

        public void Setup()
        {
            // Setup must run before any EnterIn. ToDictionary throws if two behaviours share a
            // type, so each type can appear at most once.
            _bunniesByType = Bunnies.ToDictionary((x) => x.GetType(), (x) => x);

            foreach (BunnyBehaviour b in Bunnies)
                b.Setup(this);
        }

        public void EnterIn(Type type)
        {
            Debug.Log($"Entering in {type.Name}");
            // Exited fires before the old timer is cancelled and before Exit runs. Entered fires
            // before the new Enter, so a subscriber reacting to Entered (as LifeCycleSystem does
            // for BunnyEndPoint) acts first.
            if (_currentBunnyBehaviour is not null)
            {
                OnBehaviourExited.OnNext(_currentBunnyBehaviour);
                _currentBunnyBehaviour.ForceCancel();
                _currentBunnyBehaviour.Exit();
            }

            // Throws KeyNotFoundException for a type that is not in Bunnies.
            _currentBunnyBehaviour = _bunniesByType[type];
            OnBehaviourEntered.OnNext(_currentBunnyBehaviour);
            _currentBunnyBehaviour.Enter();
        }

        public void EnterIn<T>() where T : BunnyBehaviour
        { EnterIn(typeof(T)); }

        public void Dispose()
        {
            // Stops the current timer without raising OnBehaviourExited or calling Exit.
            _currentBunnyBehaviour?.ForceCancel();
            _currentBunnyBehaviour = null;
        }
    }

    public class BunnyBehavioursDataTransfer
    {
        public Vector3? TargetPosition { get; set; }
        [CanBeNull]
        public BoatTeasePoint TeasePoint { get; set; }
    }
}
