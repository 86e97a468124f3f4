/*
 * Plays the game headlessly, with one xUnit test per gameplay feature. Each test loads a session
 * through P, advances the game with Run or Until, and sends input with Do. It then checks the
 * printed view (Look), the sounds played (Heard), Time and component state. Tests also drive the
 * game directly through G, bunny state machines and Engine lookups. Because xUnit builds a fresh
 * Jobs for each test and disposes it afterwards, every test also ends with the NoErrors check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using DorraVan._Source;
using DorraVan._Source.Bunnies;
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Game;
using DorraVan._Source.UserInterface.BunniesIndicators;
using StarterAssets;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>One test a job of the design.</summary>
    public class Jobs : IDisposable
    {
        /// <summary>
        /// Runs after every test, so a test that passes its asserts still fails if P reports
        /// errors.
        /// </summary>
        public void Dispose() => P.NoErrors();

        [Fact]
        public void Start_CatchingScreenPausesUntilClicked()
        {
            // With click false the start screen stays up and time scale stays 0 until the scripted
            // click.
            P.Load(click: false);
            P.Run(2, close: false);
            Assert.Equal("BunnyCatching", P.Screen);
            Assert.Contains("HUD: hidden", P.Look);
            Assert.Equal(0, Time.timeScale);
            Assert.Single(P.Bunnies);
            P.Do("click");
            P.Run(1);
            Assert.Null(P.Screen);
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("HUD: time 04:58", P.Look);
        }

        [Fact]
        public void River_BunniesDriftAndAreLostUntilTheFifthLoses()
        {
            P.Load();
            Bunny first = P.Bunnies.Single();
            float z = first.transform.position.z;
            P.Run(1);
            // Drift rate is 3.5 units per second toward negative z, compared to two decimals.
            Assert.Equal(z - 3.5f, first.transform.position.z, 2);
            P.Until(() => first == null);
            // The first bunny leaves the river about eight seconds after loading and counts as one
            // of five allowed losses.
            Assert.InRange(Time.time, 7.9f, 8.2f);
            Assert.Contains("lost 1/5", P.Look);
            P.Until(() => G.GameSessionResult.IsGameOver, max: 130);
            Assert.Equal(5, G.GameSessionResult.CurrentBunnyEliminated);
            Assert.Equal(0, Time.timeScale);
            // Two more seconds are run after the time scale reaches 0 before the end text is
            // expected.
            P.Run(2);
            Assert.Contains("Game over: you lost.", P.Look);
            Assert.Contains("Loss", P.Heard);
        }

        [Fact]
        public void Catching_NetGoesToTheBarAndBringsTheBunnyAboard()
        {
            P.Load();
            Bunny b = P.Bunnies.Single();
            Transform net = Object.FindAnyObjectByType<FishingNet>().transform;
            var walker = Object.FindAnyObjectByType<ThirdPersonController>();
            new GameObject("Driftwood").AddComponent<SphereCollider>().transform.position = new Vector3(6, 0, 0);
            P.Do("go 3 0");
            P.Until(() => b.transform.position.z <= 8);
            P.Do("e");
            // Aims for the bunny's x. The net lands at 5.5 + 6 × bar, and the bar rises with
            // aiming time, so a bunny at x 8.5 needs 0.5 s and gives bar 0.5.
            P.Run((b.transform.position.x - 5.5f) / 6);
            float bar = P.Bar;
            // A bar between 0.2 and 0.8 means the bunny floated between x 6.7 and 10.3 when E was
            // pressed.
            Assert.InRange(bar, 0.2f, 0.8f);
            Assert.False(walker.enabled);
            Assert.Contains("Indicator Space at (3.0, 0.0)", P.Look);
            P.Do("space");
            P.Run(1);
            Assert.Equal(5.5f + 6 * bar, net.position.x, 1);
            Assert.Contains("NetThrown", P.Heard);
            P.Until(() => b._isOnBoat, max: 2);
            // A caught bunny is placed on deck at (0, 0, 2).
            Assert.Equal(new Vector3(0, 0, 2), b.transform.position);
            Assert.Contains("bunnies x 1", P.Look);
            // A second E reels the net back to its rest x of 5.5 and hands movement back to the
            // walker.
            P.Do("e");
            P.Run(1.5f);
            Assert.Equal(5.5f, net.position.x, 2);
            Assert.True(walker.enabled);
            Assert.DoesNotContain("Power bar", P.Look);
            Assert.Contains("Indicator E at (3.0, 0.0)", P.Look);
            P.Do("e");
            float aimed = Time.time;
            P.Run(1.5f);
            // While aiming, the bar ping-pongs between 0 and 1 over two seconds, so 1.5 s after
            // aiming it reads 0.5.
            Assert.Equal(Mathf.PingPong(Time.time - aimed, 1f), P.Bar, 2);
            P.Do("e");
        }

        [Fact]
        public void LifeOnBoat_IdleWanderTeaseFallAndGnaw()
        {
            P.Load();
            P.NoSpawns();
            Bunny b = P.Aboard()[0];
            Animator anim = b.transform.GetChild(0).GetComponent<Animator>();
            var seen = new List<string>();
            b.Machine.OnBehaviourEntered.Subscribe(s => seen.Add(s.GetType().Name));
            // Idle lasts at most about 4.1 s before one of the four listed states follows.
            P.Until(() => !P.In<BunnyIdle>(b), max: 4.1f);
            Assert.Contains(seen[0], new[] { "BunnyWander", "BunnyTease", "BunnyGnaw", "BunnySaved" });
            b.Machine.EnterIn<BunnyWander>();
            Vector3 from = b.transform.position;
            P.Until(() => P.In<BunnyIdle>(b), max: 3);
            Assert.NotEqual(from, b.transform.position);
            Assert.InRange(b.transform.position.x, -3, 3);
            b.Machine.EnterIn<BunnyTease>();
            P.Until(() => P.In<BunnyFall>(b), max: 3);
            // A teasing bunny walks to the deck edge at x −3 before it starts falling, then
            // struggles past the edge.
            Assert.Equal(-3, b.transform.position.x, 2);
            P.Until(() => P.In<BunnyStruggle>(b), max: 8);
            Assert.True(b.transform.position.x < -3);
            Assert.Contains("bunnies x 0", P.Look);
            Assert.Contains("SplashOut", P.Heard);
            P.Until(() => b == null, max: 9);
            Assert.Contains("lost 1/5", P.Look);
            // Superset(expected, actual) passes only if every parameter the animator received is
            // one of these six names.
            Assert.Superset(new HashSet<string> { "Idle", "IdleNumber", "Movement", "Why", "Jump", "Floundering" }, new HashSet<string>(anim.Parameters.Keys));
            Bunny c = P.Catch(P.Spawn());
            P.Until(() => P.In<BunnyIdle>(c));
            Vector3 at = c.transform.position;
            c.Machine.EnterIn<BunnyGnaw>();
            // Gnawing takes up to about 7.1 s, leaves a hole where the bunny stood, and ends in
            // wandering.
            P.Until(() => P.Holes.Length > 0, max: 7.1f);
            Assert.Equal(at, P.Holes[0].transform.position);
            Assert.True(P.In<BunnyWander>(c));
            Assert.Equal(true, c.transform.GetChild(0).GetComponent<Animator>().Parameters["Gnaw"]);
        }

        [Fact]
        public void Rescue_ESavesATeeteringBunnyAndTheAlarmGoes()
        {
            P.Load();
            P.NoSpawns();
            Bunny b = P.Aboard()[0];
            b.Machine.EnterIn<BunnyTease>();
            P.Until(() => P.In<BunnyFall>(b), max: 3);
            AlarmIndicator alarm = Assert.Single(Engine.FindAll<AlarmIndicator>());
            P.Run(0.5f);
            Assert.InRange(alarm.transform.localScale.x, 0.0101f, 0.013f);
            P.Do("go -2 -1");
            Assert.Contains("Indicator E at (-3.0, -2.0)", P.Look);
            var seen = new List<string>();
            b.Machine.OnBehaviourEntered.Subscribe(s => seen.Add(s.GetType().Name));
            P.Do("e");
            // Both states are entered inside the key press itself, since no Run comes between Do
            // and this check.
            Assert.Equal(new[] { "BunnySaved", "BunnyWander" }, seen);
            Assert.Equal(true, Object.FindAnyObjectByType<Animator>().Parameters["DriveAway"]);
            P.Run(0.5f);
            Assert.Empty(Engine.FindAll<AlarmIndicator>());
            P.Run(6);
            Assert.DoesNotContain("BunnyDead", seen);
            Assert.Contains("bunnies x 1", P.Look);
        }

        [Fact]
        public void Holes_AGnawedHoleFloodsEveryOneAndAHalfSecondsUntilRepaired()
        {
            P.Load();
            P.NoSpawns();
            Bunny b = P.Aboard()[0];
            b.Machine.EnterIn<BunnyGnaw>();
            P.Until(() => P.Holes.Length > 0, max: 7.1f);
            var health = new List<float>();
            P.Boat.OnBoatHealthPointsChanged.Subscribe(health.Add);
            // Holes flood every 1.5 s. At 1.4 s nothing has happened, at 1.6 s health is 0.8, at
            // 2.9 s it is still one step, and at 3.1 s it is 0.6, each step removing 0.2.
            P.Run(1.4f);
            Assert.Empty(health);
            P.Run(0.2f);
            Assert.Equal(new[] { 0.8f }, health);
            P.Run(1.3f);
            Assert.Single(health);
            P.Run(0.2f);
            Assert.Equal(new[] { 0.8f, 0.6f }, health);
            Assert.Equal(new Vector3(0, 0, 2), P.Holes[0].transform.position);
            P.Do("go 0 2");
            // Repairing at the hole's spot (0, 0, 2) stops the ticks. The water stays at 40%, the
            // two 0.2 steps already lost.
            P.Do("e");
            Assert.Empty(P.Holes);
            P.Run(3);
            Assert.Equal(2, health.Count);
            Assert.Contains("water 40%", P.Look);
        }

        [Fact]
        public void Pump_EAtThePumpLowersTheWaterOneStep()
        {
            P.Load();
            Transform water = Object.FindAnyObjectByType<Water>().transform;
            P.Boat.Flood();
            P.Run(1);
            // One flood raises the water from its empty level −0.5 to −0.4; one pump brings it
            // back and the HUD reads 0%.
            Assert.Equal(-0.4f, water.position.y, 3);
            Assert.Contains("WaterRise", P.Heard);
            P.Do("go -2 -3");
            Assert.Contains("Indicator E at (-2.0, -3.0)", P.Look);
            P.Do("e");
            P.Run(1);
            Assert.Equal(-0.5f, water.position.y, 3);
            Assert.Contains("water 0%", P.Look);
            Assert.Contains("WaterPump", P.Heard);
        }

        [Fact]
        public void Hud_ShowsTimeBunniesLostAndWater()
        {
            P.Load();
            P.NoSpawns();
            P.Until(() => P.Bunnies.Length == 0);
            P.Catch(P.Spawn());
            P.Boat.Flood();
            P.Until(() => Time.time >= 16.5f);
            // 300 s minus 16.5 s leaves 283.5 s, shown as 04:43. The initial bunny has drifted
            // away (one loss), and a single flood reads 20%.
            Assert.Contains("HUD: time 04:43 | bunnies x 1 | lost 1/5 | water 20%", P.Look);
        }

        [Fact]
        public void End_TimerWinsKeepingTheRecordAndSinkingLoses()
        {
            // Removing the prefs file makes the first win set a fresh record.
            File.Delete(PlayerPrefs.FileName);
            P.Load();
            P.NoSpawns();
            P.Until(() => Time.time >= 294, max: 300);
            // A bunny caught at 294 s is aboard when the 300 s timer ends, so the record becomes
            // 1.
            P.Catch(P.Spawn());
            P.Until(() => G.GameSessionResult.IsGameOver, max: 10);
            Assert.InRange(Time.time, 299.9f, 300.1f);
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("HUD: hidden", P.Look);
            P.Run(2);
            Assert.Contains("Game over: you won! Новый рекорд: 1", P.Look);
            Assert.Contains("Win", P.Heard);
            P.Load();
            P.NoSpawns();
            P.Until(() => G.GameSessionResult.IsGameOver, max: 301);
            P.Run(2);
            // The second win saves no bunny, so the stored record of 1 stands and is shown as an
            // existing record.
            Assert.Contains("Game over: you won! Рекорд: 1", P.Look);
            P.Load();
            // Five floods of 20% each fill the boat, which ends the game as a loss.
            for (int i = 0; i < 5; i++)
                P.Boat.Flood();
            P.Run(2);
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("Game over: you lost.", P.Look);
        }

        [Fact]
        public void Tutorial_FirstGnawTeeterAndLossPauseWithTheirImage()
        {
            P.Load();
            P.NoSpawns();
            Bunny b = P.Aboard()[0];
            b.Machine.EnterIn<BunnyGnaw>();
            Shows("BunnyGnawing");
            b.Machine.EnterIn<BunnyTease>();
            P.Until(() => P.Screen != null, close: false);
            Shows("BunnyFalling");
            P.Until(() => P.Screen != null, close: false);
            // After the teeter screen is closed, the bunny falls and is removed before the third
            // tutorial screen.
            Assert.True(b == null);
            Shows("BunnyReleasing");

            // Each first event shows its image screen one second later with the game paused and
            // the HUD hidden. A click resumes at time scale 1.
            static void Shows(string image)
            {
                P.Run(1, close: false);
                Assert.Equal(image, P.Screen);
                Assert.Equal(0, Time.timeScale);
                Assert.Contains("HUD: hidden", P.Look);
                P.Do("click");
                Assert.Equal(1, Time.timeScale);
            }
        }

        [Fact]
        public void Pause_FreezesTheWorldAndTheMusicComesBackOnResume()
        {
            P.Load();
            P.NoSpawns();
            Bunny b = P.Aboard()[0];
            var agent = b.GetComponent<UnityEngine.AI.NavMeshAgent>();
            b.Machine.EnterIn<BunnyTease>();
            P.Run(0.3f);
            Bunny river = P.Spawn();
            P.Run(0.1f);
            Transform boat = Engine.FindAll<Transform>().First(t => t.name == "Boat model");
            var music = P.Sound("Ambient");
            var blink = Engine.FindAll<CanvasGroup>().First(c => c.name == "Blinking screen");
            G.BlinkingScreen.Open().Forget();
            P.Run(0.1f);
            (float time, Vector3 walker, Vector3 floater, Quaternion rock, float fade) = (Time.time, b.transform.position, river.transform.position, boat.rotation, blink.alpha);
            G.PauseSystem.On();
            P.Run(10);
            // Ten seconds of pause must change none of the snapshot, not even unscaled fades or
            // Time.time.
            Assert.Equal(fade, blink.alpha);
            Assert.Equal(time, Time.time);
            Assert.True(agent.isStopped);
            Assert.Equal(walker, b.transform.position);
            Assert.Equal(floater, river.transform.position);
            Assert.Equal(rock, boat.rotation);
            Assert.False(music.isPlaying);
            Assert.Equal(0, music.pitch);
            G.PauseSystem.Off();
            P.Run(0.5f);
            Assert.False(agent.isStopped);
            Assert.NotEqual(walker, b.transform.position);
            Assert.NotEqual(rock, boat.rotation);
            Assert.True(river != null && river.transform.position.z < floater.z);
            // The music is expected back at full pitch only after two more seconds, not at the
            // half-second check.
            P.Run(2);
            Assert.True(music.isPlaying);
            Assert.Equal(1, music.pitch);
        }

        [Fact]
        public void Audio_SoundsPooledGnawingLeakFadeAndFootsteps()
        {
            P.Load();
            P.NoSpawns();
            var walker = Object.FindAnyObjectByType<ThirdPersonController>();
            // Setting Target walks the player. Steps sound while moving and stop within 1.3 s once
            // it arrives at x 3.
            walker.Target = new Vector3(3, 0, 0);
            P.Run(0.3f);
            Assert.True(P.Sound("Step").isPlaying);
            Assert.Contains(Engine.FindAll<ParticleSystem>(), p => p.name == "Step FX(Clone)");
            P.Run(1);
            Assert.False(P.Sound("Step").isPlaying);
            Bunny[] ab = P.Aboard(2);
            Assert.Contains("Poof", P.Heard);
            Bunny a = ab[0], b = ab[1];
            a.Machine.EnterIn<BunnyGnaw>();
            b.Machine.EnterIn<BunnyGnaw>();
            P.Run(0.1f);
            AudioSource[] Gnawing() => Engine.FindAll<AudioSource>().Where(s => s.isPlaying && s.name.StartsWith("RabbitGnawing")).ToArray();
            // Each gnawing bunny plays its own cloned gnaw sound, and leaving gnawing stops only
            // that bunny's sound.
            Assert.Equal(new[] { "RabbitGnawing(Clone)", "RabbitGnawing(Clone)" }, Gnawing().Select(s => s.name));
            a.Machine.EnterIn<BunnyWander>();
            Assert.Single(Gnawing());
            b.Machine.EnterIn<BunnyWander>();
            Assert.Empty(Gnawing());
            P.Boat.TakeDamage(new Vector3(1, 0, -1));
            var leak = P.Sound("WaterPoor");
            Assert.True(leak.isPlaying);
            P.Do("go 1 -1");
            P.Do("e");
            P.Run(0.25f);
            // During a repair the leak volume fades between 0.2 and 0.8. After the repair the leak
            // stops and its volume is reset to 1.
            Assert.InRange(leak.volume, 0.2f, 0.8f);
            Assert.True(P.Sound("Repairing").isPlaying);
            P.Run(0.5f);
            Assert.False(leak.isPlaying);
            Assert.Equal(1, leak.volume);
            P.Boat.TakeDamage(new Vector3(1, 0, -1));
            P.Run(0.1f);
            P.Do("e");
            P.Run(0.25f);
            // A new hole elsewhere while the first is half repaired keeps the leak playing at full
            // volume.
            P.Boat.TakeDamage(new Vector3(-1, 0, 1));
            P.Run(0.5f);
            Assert.True(leak.isPlaying);
            Assert.Equal(1, leak.volume);
        }

        [Fact]
        public void Looks_RockingRopeAnimationIndicatorsBarScreensCursorAndResolution()
        {
            P.Load(click: false);
            Assert.True(Cursor.visible);
            var border = Engine.FindAll<CanvasGroup>().First(c => c.name == "Border");
            var hover = Engine.FindAll<IPointerEnterHandler>().Single();
            hover.OnPointerEnter(new PointerEventData());
            P.Run(0.3f, close: false);
            Assert.Equal(1, border.alpha);
            Assert.Contains("Hover sound", P.Heard);
            ((IPointerExitHandler)hover).OnPointerExit(new PointerEventData());
            P.Run(0.3f, close: false);
            Assert.Equal(0, border.alpha);
            var blink = Engine.FindAll<CanvasGroup>().First(c => c.name == "Blinking screen");
            G.BlinkingScreen.Close().Forget();
            P.Run(0.3f, close: false);
            Assert.Equal(1, blink.alpha);
            G.BlinkingScreen.Open().Forget();
            P.Do("click");
            // The click that starts play hides and locks the cursor.
            Assert.False(Cursor.visible);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            P.Run(0.3f);
            Assert.Equal(0, blink.alpha);
            G.BlinkingScreen.Blink();
            P.Run(0.15f);
            Assert.InRange(blink.alpha, 0.1f, 0.9f);
            P.Run(0.4f);
            Assert.Equal(1, blink.alpha);
            // The resolution text reflects the fixed Screen values of the stub.
            Assert.Contains("Resolution: Screen.currentResolution: 1920x1080 @ 60Hz | Screen.width/height: 1920x1080 | Fullscreen Mode: Windowed", P.Look);
            var player = Object.FindAnyObjectByType<Animator>();
            Object.FindAnyObjectByType<ThirdPersonController>().Target = new Vector3(3, 0, 0);
            P.Run(0.2f);
            Assert.Equal(16f, (float)player.Parameters["Velocity"], 1);
            P.Run(1);
            Assert.Contains("Indicator E at (3.0, 0.0)", P.Look);
            P.Do("e");
            Assert.True(Engine.FindAll<Transform>().First(t => t.name == "Bar").gameObject.activeSelf);
            P.Run(0.5f);
            P.Do("space");
            Assert.Equal(true, player.Parameters["Interaction"]);
            P.Run(0.5f);
            var rope = Object.FindAnyObjectByType<LineRenderer>();
            Vector3 net = Object.FindAnyObjectByType<FishingNet>().transform.position;
            Assert.Equal(new Vector3(3, 0, 0), rope.GetPosition(0));
            Assert.Equal(net, rope.GetPosition(rope.positionCount - 1));
            // The rope runs from the player at (3, 0, 0) to the net and sags to about y −0.25 at
            // its midpoint.
            Assert.Equal(-0.25f, rope.GetPosition(rope.positionCount / 2).y, 1);
            P.Do("e");
            Bunny b = P.Bunnies.First();
            Animator bunny = b.transform.GetChild(0).GetComponent<Animator>();
            Assert.Equal(true, bunny.Parameters["Floundering"]);
            Transform boat = Engine.FindAll<Transform>().First(t => t.name == "Boat model");
            var pitches = new List<float>();
            // The Run sits in the increment, so 40 samples span four seconds, the first taken
            // before any Run.
            for (int i = 0; i < 40; i++, P.Run(0.1f))
                pitches.Add(Mathf.DeltaAngle(0, boat.eulerAngles.x));
            // The boat's pitch must swing to roughly ±2 degrees, reaching at least 1.5 each way.
            Assert.InRange(pitches.Min(), -2.01f, -1.5f);
            Assert.InRange(pitches.Max(), 1.5f, 2.01f);
        }
    }
}
