// The game's scene, built as the engine would load it: every object, its components and their inspector values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DorraVan._Source;
using DorraVan._Source.AudioSystems;
using DorraVan._Source.AudioSystems.Effects;
using DorraVan._Source.Bunnies;
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Bunnies.Boat;
using DorraVan._Source.Bunnies.BunniesObjectsSystem;
using DorraVan._Source.DevTools;
using DorraVan._Source.Game;
using DorraVan._Source.Mobile;
using DorraVan._Source.PauseSystem;
using DorraVan._Source.PlayerControll;
using DorraVan._Source.Scripts;
using DorraVan._Source.SmallFeatures;
using DorraVan._Source.Tutorial;
using DorraVan._Source.UserInterface;
using DorraVan._Source.UserInterface.BunniesIndicators;
using DorraVan._Source.UserInterface.Catching;
using DorraVan._Source.UserInterface.CustomButtonsUI;
using DorraVan._Source.UserInterface.GamesOver;
using DorraVan._Source.UserInterface.HUD;
using DorraVan._Source.UserInterface.InteractionsIndicators;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The deck is x -3..3, z -4..4 at y 0; the river runs along -z on the starboard side (x 7..10),
    /// where the fishing station at x 3 throws its net; tease spots sit on the port edge (x -3).
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Lowest and highest anchored Y of the power-bar arrow: DistanceBar gets it as
        /// yPositionLimit, and Host.Look divides by its span of 200 to print the arrow as 0..1.
        /// </summary>
        public static readonly Vector2 BarLimits = new Vector2(-100, 100);

        /// <summary>Starts a fresh world, builds the scene and wakes it.</summary>
        public static void Load()
        {
            // Engine.Wake is called only after Build has created every object and set every field,
            // so nothing is woken with its inspector values still unset.
            Engine.NewWorld();
            Build();
            Engine.Wake();
        }

        /// <summary>Sets a serialized field (or a [field: SerializeField] property) as the inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            // Walks from the runtime type up through its base types, since with DeclaredOnly each
            // level shows only the fields it declares itself, private ones included.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // An auto-property marked [field: SerializeField] keeps its value in a hidden
                // field named <Name>k__BackingField, so SpawnedIndicator on InteractiveEvent is
                // set through that name.
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetField($"<{field}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            // A misspelt name fails at load with this message instead of leaving the field at its
            // default.
            throw new ArgumentException($"{target.GetType().Name} has no field {field}");
        }

        /// <summary>
        /// The parent is set first and then the world position, so x, y and z are world coordinates
        /// even under a parent: Water at y -0.5 under Boat at the origin ends at -0.5.
        /// </summary>
        private static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            var o = new GameObject(name);
            o.transform.SetParent(parent, false);
            o.transform.position = new Vector3(x, y, z);
            return o;
        }

        /// <summary>
        /// fields alternate name and value, as in "radius", 1f, "isTrigger", true; each pair goes
        /// through Set, so the names are the component's own field names.
        /// </summary>
        private static T Add<T>(GameObject o, params object[] fields) where T : Component
        {
            T c = o.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
                Set(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        private static T Make<T>(params object[] fields) where T : new()
        {
            // The new object is held as object so that, when T is a struct, Set changes this one
            // boxed copy and the cast back returns it.
            object made = new T();
            for (int i = 0; i < fields.Length; i += 2)
                Set(made, (string)fields[i], fields[i + 1]);
            return (T)made;
        }

        /// <summary>
        /// Wraps one action as a UnityEvent for serialized onInteract and onClick fields.
        /// </summary>
        private static UnityEvent Event(UnityAction action)
        {
            var e = new UnityEvent();
            e.AddPersistentListener(action);
            return e;
        }

        /// <summary>
        /// Spheres are triggers unless told otherwise, as the interaction zones need; the bunny's
        /// body passes false.
        /// </summary>
        private static SphereCollider Sphere(GameObject o, float radius, bool trigger = true) =>
            Add<SphereCollider>(o, "radius", radius, "isTrigger", trigger);

        /// <summary>
        /// An interaction zone: a trigger sphere plus an InteractiveEvent with the given indicator
        /// and action; the event is returned so that Boat and the oscillator can keep it.
        /// </summary>
        private static InteractiveEvent Zone(GameObject o, float radius, Indicator indicator, UnityAction action)
        {
            Sphere(o, radius);
            return Add<InteractiveEvent>(o, "SpawnedIndicator", indicator, "onInteract", Event(action));
        }

        /// <summary>
        /// Labels get fixed names because Host looks them up by name, such as Timer text or Record
        /// text.
        /// </summary>
        private static TMP_Text Text(string name, Transform parent, string text) =>
            Add<TMP_Text>(Obj(name, parent), "text", text);

        /// <summary>
        /// The object is registered through Engine.Asset, and the component added to it is
        /// returned.
        /// </summary>
        private static T Prefab<T>(string name) where T : Component => Engine.Asset(Obj(name)).AddComponent<T>();

        private static void Build()
        {
            // Prefabs and art.
            var alarm = Prefab<AlarmIndicator>("Alarm");
            var eIndicator = Prefab<InteractionIndicator>("E");
            var spaceIndicator = Prefab<InteractionIndicator>("Space");
            var poof = Prefab<ParticleSystem>("Poof");
            var deadParticles = Prefab<ParticleSystem>("Dead particles");
            var splash = Prefab<ParticleSystem>("Splash");

            // Services that register themselves in G.
            Add<Pause>(Obj("Pause"));
            Add<GameSession>(Obj("Game session"));
            Add<BunnyCounter>(Obj("Bunny counter"));
            Add<GameSessionResult>(Obj("Game session result"));

            var audio = Obj("Audio");
            var collection = Add<AudioCollection>(audio);
            // Only the music tracks play on awake, while these five loop; every other source
            // neither plays on awake nor loops.
            string[] music = { "Ambient", "RiverFlow" }, loops = { "Ambient", "RiverFlow", "RabbitGnawing", "Step", "WaterPoor" };
            // Every public field of AudioCollection gets a child AudioSource named after it, so
            // each such field must take an AudioSource or SetValue throws.
            foreach (FieldInfo f in typeof(AudioCollection).GetFields())
                f.SetValue(collection, Add<AudioSource>(Obj(f.Name, audio.transform), "playOnAwake", music.Contains(f.Name), "loop", loops.Contains(f.Name)));
            Add<AudioEffectsCollection>(Obj("Audio effects"), "audioEffects",
                new List<AudioEffect> { new AudioFadeEffect(), new AudioSlowedEffect(), new AudioSpeedUpEffect() });

            Add<Camera>(Obj("Main Camera", null, 0, 10, -10));

            // The boat.
            NavMesh.AddWalkable(new Vector3(-3, 0, -4), new Vector3(3, 0, 4));
            var boatObject = Obj("Boat");
            var boatModel = Obj("Boat model", boatObject.transform);
            // Host.Look reads this model's pitch and roll as the boat's rocking; it starts turned
            // -90 about Y.
            boatModel.transform.rotation = Quaternion.Euler(0, -90, 0);
            Add<BoatWaving>(boatModel);
            // Water takes this local y of -0.5 as its empty level on Awake, so pumping never
            // lowers it further.
            var water = Add<Water>(Obj("Water", boatObject.transform, 0, -0.5f, 0));
            // The hole is a prefab with its own E zone, handed to Boat rather than placed in the
            // scene.
            var hole = Prefab<Hole>("Hole");
            Zone(hole.gameObject, 1f, eIndicator, hole.Interact);
            var boat = Add<Boat>(boatObject, "water", water, "hole", hole);
            var pump = Obj("Pump", boatObject.transform, -2, 0, -3);
            // Boat keeps the pump's InteractiveEvent as PumpEvent and the same sphere as
            // PumpCollider.
            Set(boat, "PumpEvent", Zone(pump, 1.2f, eIndicator, boat.Pump));
            Set(boat, "PumpCollider", pump.GetComponent<SphereCollider>());
            var spots = Obj("Tease spots", boatObject.transform);
            // Three tease spots on the port edge at x -3, at z -2, 0 and 2, each turned -90 about
            // Y.
            Add<BoatTeasePointsContainer>(spots, "points", new[] { -2f, 0f, 2f }.Select(z =>
            {
                var spot = Obj("Tease spot", spots.transform, -3, 0, z);
                spot.transform.rotation = Quaternion.Euler(0, -90, 0);
                return spot.AddComponent<BoatTeasePoint>();
            }).ToArray());

            // The player.
            var player = Obj("Player", null, 0, 0, -2);
            // InteractiveEvent reacts only to a CharacterController entering, so this is what lets
            // the player use the zones.
            Add<CharacterController>(player);
            Add<ThirdPersonController>(player);
            Add<PlayerInput>(player);
            Add<PlayerAnimationController>(player, "animator", Add<Animator>(Obj("Player model", player.transform)));
            Add<PlayerSteps>(player, "stepFX", Add<ParticleSystem>(Obj("Step FX", player.transform)), "fxRate", new Vector2(0.3f, 0.5f));

            // UI.
            var hud = Obj("HUD");
            // Each view gets a content object and a child label named after it plus " text", the
            // names Host.Look reads.
            UiInformation View<T>(string name, string field, string text) where T : UiInformation
            {
                var content = Obj(name, hud.transform);
                return Add<T>(content, "content", content, field, Text(name + " text", content.transform, text));
            }
            Add<HUD>(hud, "uiComponents", new[]
            {
                View<TimerView>("Timer", "timerText", "05:00"),
                View<BunnyCountView>("Bunnies", "bunnyCountText", "x 0"),
                View<BunnyEliminatedView>("Lost", "bunnyCountText", "0/5"),
                View<WaterLevel>("Water level", "waterLevelText", "0%"),
            });
            // Bar is a child of the Distance bar object and starts inactive; bar.transform.parent
            // below is that outer object, which carries DistanceBar.
            var bar = Obj("Bar", Obj("Distance bar").transform);
            bar.SetActive(false);
            var distanceBar = Add<DistanceBar>(bar.transform.parent.gameObject, "yPositionLimit", BarLimits, "bar", bar,
                "arrow", Add<RectTransform>(Obj("Arrow", bar.transform)));
            var gameOver = Obj("Game over");
            // Panels start inactive and transparent, each with a CanvasGroup that Host.Look finds
            // by panel name to report the outcome.
            CanvasGroup Panel(string name)
            {
                var panel = Obj(name, gameOver.transform);
                panel.SetActive(false);
                return Add<CanvasGroup>(panel, "alpha", 0f);
            }
            var winPanel = Panel("Win panel");
            Add<GameOver>(gameOver, "winPanel", winPanel, "losePanel", Panel("Lose panel"),
                "recordText", Text("Record text", winPanel.transform, ""));
            var blinking = Obj("Blinking screen");
            Add<BlinkingScreen>(blinking, "blinkDuration", 0.5f, "canvasGroup", Add<CanvasGroup>(blinking, "alpha", 0f));
            // Both factories map prefabs by interaction key: the alarm factory has only
            // EInteraction, set to the alarm prefab, while the other maps E and Space.
            Add<WorldUI>(Obj("World UI"),
                "AlarmIndicatorFactory", Make<IndicatorFactory>("EInteraction", alarm),
                "InteractionIndicatorFactory", Make<IndicatorFactory>("EInteraction", eIndicator, "SpaceInteraction", spaceIndicator));
            Add<ResolutionDebugUI>(Obj("Resolution debug"), "debugText", Text("Resolution text", null, ""));

            // The tutorial screens.
            var tutorial = Add<BunnyBehavioursTutorialStateLink>(Obj("Tutorial"), "tutorialScreenOnBehaviours",
                new[] { (typeof(BunnyGnaw), ImageTypes.BunnyGnawing), (typeof(BunnyFall), ImageTypes.BunnyFalling), (typeof(BunnyEndPoint), ImageTypes.BunnyReleasing) }
                    .Select(p => new BunnyBehavioursTutorialStateLink.TutorialScreenOnBehaviour
                    {
                        ImageType = p.Item2,
                        bunny = Make<TypeReferenceWrapper>("typeName", p.Item1.FullName),
                    }).ToList());
            var images = Obj("Image manager");
            var panelObject = Obj("Tutorial panel", images.transform);
            panelObject.SetActive(false);
            // The panel starts inactive; ImageManager.ShowImage and HideImage switch it.
            Add<ImageManager>(images, "panel", panelObject, "image", Add<Image>(panelObject),
                "images", Enum.GetValues<ImageTypes>().Select(t => new ImageStruct { type = t, sprite = new Sprite { name = t.ToString() } }).ToList());
            var close = Obj("Close button", panelObject.transform);
            // The close button calls the tutorial's CloseScreen; Host.Click invokes this onClick
            // directly.
            Add<Button>(close, "onClick", Event(tutorial.CloseScreen));
            Add<ButtonHoverReveal>(close, "borderBunnies", Add<CanvasGroup>(Obj("Border", close.transform)),
                "hoverSound", Add<AudioSource>(Obj("Hover sound", close.transform)));

            // The fishing station and its net.
            var station = Obj("Fishing station", null, 3, 0, 0);
            // The net starts at its minimum point, x 5.5; the maximum, x 11.5, lies 6 further out
            // on the river side.
            var netObject = Obj("Fishing net", null, 5.5f, 0, 0);
            var netModel = Obj("Net model", netObject.transform);
            netModel.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            Sphere(netObject, 1f);
            // The boat spawn point and the spawn FX sit at (0, 0, 2), as children of the boat.
            var net = Add<FishingNet>(netObject, "boatSpawnPoint", Obj("Boat spawn point", boatObject.transform, 0, 0, 2).transform,
                "minDistancePoint", Obj("Net min", null, 5.5f, 0, 0).transform, "maxDistancePoint", Obj("Net max", null, 11.5f, 0, 0).transform,
                "spawnFx", Add<ParticleSystem>(Obj("Spawn FX", boatObject.transform, 0, 0, 2)), "model", netModel.transform,
                "finalModelPosition", Vector3.zero);
            var oscillator = Add<FishingNetOscillator>(station, "distanceBar", distanceBar, "fishingNet", net);
            // The oscillator is added before its zone because the zone's action is the
            // oscillator's own Interact; the zone is then stored back on it.
            Set(oscillator, "interactiveEvent", Zone(station, 1.2f, eIndicator, oscillator.Interact));
            var rope = Obj("Rope");
            Add<LineRenderer>(rope);
            // The rope runs from the station to the net; Host.Look prints the LineRenderer's first
            // and last points.
            Add<RopeRenderer>(rope, "startPoint", station.transform, "endPoint", netObject.transform);

            // Bunnies.
            Add<LifeCycleSystem>(Obj("Life cycle"), "prefab", BunnyPrefab(alarm, eIndicator, poof, deadParticles, splash));
            // spawnRate is the pair 20..30, and spawnRadius 1.5 is measured around one centre at
            // (8.5, 0, 14).
            Add<BunnySpawner>(Obj("Bunny spawner"), "spawnRate", new Vector2(20, 30), "spawnRadius", 1.5f,
                "spawnCenters", new[] { Obj("Spawn centre", null, 8.5f, 0, 14).transform });

            // The music effect drives the Ambient source from the collection built above.
            Add<MusicEffect>(Obj("Music"), "audioSource", collection.Ambient);
            Add<Boostrap>(Obj("Boostrap"));
        }

        /// <summary>
        /// Builds the bunny template: a solid body collider, a nav agent, animations, effects, a
        /// disabled E zone and a behaviour machine whose behaviours share those parts.
        /// </summary>
        private static Bunny BunnyPrefab(Indicator alarm, Indicator eIndicator, ParticleSystem poof, ParticleSystem deadParticles, ParticleSystem splash)
        {
            var o = Obj("Bunny");
            var bunny = o.AddComponent<Bunny>();
            var agent = o.AddComponent<NavMeshAgent>();
            Sphere(o, 0.5f, false);
            var provider = o.AddComponent<BunnyInteractProvider>();
            var model = Obj("Model", o.transform);
            var animations = Add<BunnyAnimations>(o, "animator", Add<Animator>(model), "idleTrigger", "Idle", "idleNumber", "IdleNumber",
                "fallingTrigger", "Falling", "jumpTrigger", "Jump", "whyTrigger", "Why", "flounderingTrigger", "Floundering",
                "movementTrigger", "Movement", "gnawTrigger", "Gnaw");
            var fx = Add<BunnyFX>(o, "deadParticles", deadParticles, "appearance", poof, "model", model.transform);
            o.AddComponent<Floating>();
            var top = Obj("Top", o.transform, 0, 1, 0).transform;
            var zone = Obj("Zone", o.transform);
            // The zone's trigger starts disabled; BunnyFall, BunnyGnaw and BunnySaved are given it
            // as their wrap.
            var wrap = Sphere(zone, 1.2f);
            wrap.enabled = false;
            Add<InteractiveEvent>(zone, "SpawnedIndicator", eIndicator, "onInteract", Event(provider.Interact));
            // The finished object is registered as an asset; the behaviours below point into it
            // directly.
            Engine.Asset(o);

            // Each behaviour gets Duration as a min..max pair and the shared animations before its
            // own fields, so BunnyIdle(2, 4) has Duration (2, 4).
            T Behaviour<T>(float min, float max, params object[] fields) where T : BunnyBehaviour, new() =>
                Make<T>(new object[] { "Duration", new Vector2(min, max), "Animations", animations }.Concat(fields).ToArray());
            // These movement fields are shared by wander and target movement; wander appends
            // Radius 2.
            object[] movement = { "Agent", agent, "Model", model.transform, "JumpForce", 0.3f, "JumpCount", 2 };
            // The machine's Bunnies array takes the behaviours in this order.
            Set(bunny, "Machine", Make<BunnyBehaviourMachine>("Bunnies", new BunnyBehaviour[]
            {
                Behaviour<BunnyBehaviourEntryPoint>(0, 0, "model", model.transform, "height", 3f, "duration", 0.6f, "bunnyFX", fx),
                Behaviour<BunnyIdle>(2, 4, "agent", agent),
                Behaviour<BunnyWander>(1, 1.5f, movement.Concat(new object[] { "Radius", 2f }).ToArray()),
                Behaviour<BunnyTease>(0, 0),
                Behaviour<BunnyTargetMovement>(1, 1.5f, movement),
                Behaviour<BunnyFall>(4, 6, "Top", top, "InteractiveWrap", wrap),
                Behaviour<BunnyDead>(0, 0, "agent", agent, "bunnyFX", fx, "model", model, "splashFX", splash),
                Behaviour<BunnyStruggle>(0, 0, "model", model.transform, "heightLimit", new Vector2(-0.1f, 0.1f), "duration", 1f),
                Behaviour<BunnyGnaw>(5, 7, "rootTransform", o.transform, "Top", top, "InteractiveWrap", wrap),
                Behaviour<BunnySaved>(0, 0, "interactionWrap", wrap),
                Behaviour<BunnyEndPoint>(0, 0),
            }));
            return bunny;
        }
    }
}
