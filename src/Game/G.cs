/*
 * Static registry that game systems use to reach each other. Record, AudioSystem and CursorStates
 * are created by field initializers. Scene components such as GameSession, BunnyCounter, Pause and
 * PlayerAnimationController assign themselves in their own Awake. Setup wires the systems
 * together, so it must run after those Awakes. Boostrap calls it from Start, which Unity runs
 * after the Awake of objects active at load.
 */
using DorraVan._Source.AudioSystems;
using DorraVan._Source.Bunnies.Boat;
using DorraVan._Source.Bunnies.BunniesObjectsSystem;
using DorraVan._Source.DevTools;
using DorraVan._Source.Mobile;
using DorraVan._Source.PauseSystem;
using DorraVan._Source.PlayerControll;
using DorraVan._Source.Tutorial;
using DorraVan._Source.UserInterface;
using DorraVan._Source.UserInterface.GamesOver;
using DorraVan._Source.UserInterface.HUD;
using UnityEngine;

namespace DorraVan._Source.Game
{
    public static class G
    {
        public static Record Record = new Record();
        public static WorldUI WorldUI;
        public static BoatTeasePointsContainer BoatTeasePointsContainer;
        public static AudioSystem AudioSystem = new AudioSystem();
        public static LifeCycleSystem LifeCycleSystem;
        public static BunnySpawner BunnySpawner;
        public static Pause PauseSystem;
        public static BunnyBehavioursTutorialStateLink BunnyBehavioursTutorialStateLink;
        public static GameSession GameSession;
        public static BunnyCounter BunnyCounter;
        public static CursorStates CursorStates = new CursorStates();
        public static HUD HUD;
        public static BlinkingScreen BlinkingScreen;
        public static GameOver GameOver;
        public static GameSessionResult GameSessionResult;
        public static ImageManager ImageManager;
        public static PlayerAnimationController PlayerAnimationController;

        public static void Setup()
        {
            AudioSystem.Setup();
            // ImageManager and GameSessionResult are found by scene search here instead of
            // registering themselves.
            ImageManager = UnityEngine.Object.FindAnyObjectByType<ImageManager>();
            GameSessionResult = UnityEngine.Object.FindAnyObjectByType<GameSessionResult>();
            // GameSessionResult.Setup subscribes to G.GameSession and G.LifeCycleSystem, so both
            // must already be assigned.
            GameSessionResult.Setup();
            GameSession.Setup();
            BunnyCounter.Setup();
            HUD.Setup();
        }
    }
}
