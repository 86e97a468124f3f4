/*
 * Shows a tutorial screen the first time any bunny enters the behaviour linked to it. Launch
 * builds the behaviour-to-screen map from the inspector list and subscribes to each bunny's
 * machine as G.LifeCycleSystem creates it. It then opens the BunnyCatching screen straight away.
 * Opening a screen hides the HUD, frees the cursor and pauses the game. CloseScreen undoes all
 * three and hides the image.
 */
using DorraVan._Source.Bunnies;
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Tutorial
{
    public class BunnyBehavioursTutorialStateLink : MonoBehaviour
    {
        private Dictionary<Type, ImageTypes> _imageTypes = new Dictionary<Type, ImageTypes>();
        private Dictionary<Bunny, CompositeDisposable> _compositeDisposables = new Dictionary<Bunny, CompositeDisposable>();
        /// <summary>
        /// Tracks whether each screen has been shown; behaviour entries open each screen at most
        /// once per session.
        /// </summary>
        private Dictionary<ImageTypes, bool> _shown = new Dictionary<ImageTypes, bool>();

        [SerializeField] private List<TutorialScreenOnBehaviour> tutorialScreenOnBehaviours;

        private void Awake()
        {
            G.BunnyBehavioursTutorialStateLink = this;
        }

        public void Launch()
        {
            // ToDictionary throws if two entries report the same type, and _shown.Add below throws
            // if two entries share an ImageType.
            _imageTypes = tutorialScreenOnBehaviours.ToDictionary(x => x.bunny.GetType(), x => x.ImageType);

            foreach (var item in tutorialScreenOnBehaviours)
            {
                _shown.Add(item.ImageType, false);
            }

            G.LifeCycleSystem.OnBunnyCreated
                .Subscribe(OnBunnyCreated)
                .AddTo(this);

            G.LifeCycleSystem.OnBunnyReleased
                .Subscribe(OnBunnyReleased)
                .AddTo(this);

            // ChangeScreen writes _shown through the indexer, so BunnyCatching is marked shown
            // even if no list entry names it.
            ChangeScreen(ImageTypes.BunnyCatching);
        }

        private void OnBunnyCreated(Bunny newBunny)
        {
            var newCompositeDisposable = new CompositeDisposable();

            _compositeDisposables.Add(newBunny, newCompositeDisposable);

            newBunny.Machine.OnBehaviourEntered
                .Subscribe(ProvideBehaviourToImageType)
                .AddTo(newCompositeDisposable);


        }

        private void OnBunnyReleased(Bunny bunny)
        {
            // The subscription bag is taken out before disposal so the dictionary holds only live
            // bunnies.
            var disposable = _compositeDisposables[bunny];
            _compositeDisposables.Remove(bunny);
            disposable.Dispose();
        }

        private void ProvideBehaviourToImageType(BunnyBehaviour behaviour)
        {
            Type type = behaviour.GetType();

            // Types are matched exactly, so a subclass of a listed behaviour does not open that
            // behaviour's screen.
            if (_imageTypes.ContainsKey(type) && !_shown[_imageTypes[type]])
            {
                ChangeScreen(_imageTypes[type]);
            }
        }

        private void ChangeScreen(ImageTypes type)
        {
            _shown[type] = true;

            G.HUD.Hide();
            G.CursorStates.Show();
            G.PauseSystem.On();

            G.ImageManager.UpdateImage(type);
            G.ImageManager.ShowImage();
        }

        public void CloseScreen()
        {
            G.HUD.Show();
            G.CursorStates.Hide();
            G.PauseSystem.Off();
            G.ImageManager.HideImage();
        }

        [Serializable]
        public struct TutorialScreenOnBehaviour
        {
            public ImageTypes ImageType;
            public TypeReferenceWrapper bunny;
        }
    }
}
