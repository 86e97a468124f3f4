/*
 * Checks the game's rules, branches and error paths through the scene driver P: each test loads a
 * fresh scene, issues commands and frames through P, then asserts on the host's text view, the
 * sounds heard, bunny behaviour states and boat values. xUnit makes a new instance per test and
 * disposes it afterwards, so every test also fails if its captured console log mentions an
 * exception. Most tests first stop the spawner, so only the first river bunny and those P.Aboard
 * adds exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorraVan._Source;
using DorraVan._Source.Bunnies;
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Game;
using StarterAssets;
using UniRx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The rules, branches and error paths the jobs rest on.</summary>
    public class Rules : IDisposable
    {
        public void Dispose() => P.NoErrors();

        [Fact]
        public void End_ATieIsNoNewRecordAndOnlyTheFirstEndingCounts()
        {
            // Deleting the prefs file clears any stored record, so the ending below must show a
            // record of 0.
            File.Delete(PlayerPrefs.FileName);
            P.Load();
            P.NoSpawns();
            // With no spawns nothing is eliminated, so the game ends by its own course; up to 301
            // seconds of game time are allowed.
            P.Until(() => G.GameSessionResult.IsGameOver, max: 301);
            // Five floods take health from 1 down to 0 in steps of 0.2; since the game is already
            // over, this loss must not replace the win or play its sound.
            for (int i = 0; i < 5; i++)
                P.Boat.Flood();
            P.Run(2);
            Assert.Contains("Game over: you won! Рекорд: 0", P.Look);
            Assert.DoesNotContain("you lost", P.Look);
            Assert.DoesNotContain("Loss", P.Heard);
        }

        [Fact]
        public void Net_EAimsOnlyInsideTheStationAndSpaceThrowsOncePerAim()
        {
            P.Load();
            Transform net = Object.FindAnyObjectByType<FishingNet>().transform;
            var walker = Object.FindAnyObjectByType<ThirdPersonController>();
            // Pressing E away from the station must not start aiming, so the walker stays enabled
            // and the following space throws nothing.
            P.Do("e");
            Assert.True(walker.enabled);
            P.Do("go 3 0");
            P.Do("space");
            P.Run(1);
            Assert.Equal(5.5f, net.position.x);
            Assert.DoesNotContain("NetThrown", P.Heard);
            P.Do("e");
            P.Run(0.5f);
            P.Do("space");
            P.Run(1.2f);
            Assert.Equal(8.5f, net.position.x, 1);
            P.Heard.Clear();
            // A second space within the same aim must leave the net where the first throw put it
            // and play no throw sound.
            P.Do("space");
            P.Run(0.1f);
            Assert.Equal(8.5f, net.position.x, 1);
            Assert.DoesNotContain("NetThrown", P.Heard);
            P.Do("e");
            P.Do("go 0 0");
            Assert.DoesNotContain("Indicator E", P.Look);
            P.Do("e");
            Assert.True(walker.enabled);
        }

        [Fact]
        public void Boat_PumpIsOffAtFullAndHealthStaysWithinEmptyAndFull()
        {
            P.Load();
            Transform water = Object.FindAnyObjectByType<Water>().transform;
            var health = new List<float>();
            // Subscribing adds no value by itself, which the empty check below relies on.
            P.Boat.OnBoatHealthPointsChanged.Subscribe(health.Add);
            P.Do("go -2 -3");
            Assert.DoesNotContain("Indicator E", P.Look);
            P.Do("e");
            Assert.Empty(health);
            P.Boat.Pump();
            P.Run(1);
            // The water sits at its lowest point after pumping at full health.
            Assert.Equal(-0.5f, water.position.y, 3);
            P.Boat.Flood();
            P.Run(0.1f);
            Assert.Contains("Indicator E at (-2.0, -3.0)", P.Look);
            P.Do("e");
            P.Do("e");
            for (int i = 0; i < 6; i++)
                P.Boat.Flood();
            P.Boat.Pump();
            // Ten calls give nine values: after the value 1 the six floods add only 0.8 down to 0,
            // so a flood at 0 adds nothing and health never leaves 0 to 1.
            Assert.Equal(new[] { 1f, 0.8f, 1f, 0.8f, 0.6f, 0.4f, 0.2f, 0f, 0.2f }, health);
        }

        [Fact]
        public void Tease_WithEverySpotTakenTheBunnyIdles()
        {
            P.Load();
            P.NoSpawns();
            Bunny[] four = P.Aboard(4);
            foreach (Bunny b in four)
                b.Machine.EnterIn<BunnyTease>();
            // Three bunnies take the three tease spots; the fourth finds none free and stays idle.
            Assert.All(four.Take(3), b => Assert.True(P.In<BunnyTargetMovement>(b)));
            Assert.True(P.In<BunnyIdle>(four[3]));
            P.Run(2);
            // The three spots lie at z -2, 0 and 2.
            Assert.Equal(new[] { -2f, 0f, 2f }, four.Take(3).Select(b => b.transform.position.z));
        }

        [Fact]
        public void Rescue_ASavedGnawingBunnyMakesNoHole()
        {
            P.Load();
            P.NoSpawns();
            Bunny b = P.Aboard()[0];
            b.Machine.EnterIn<BunnyGnaw>();
            P.Run(0.1f);
            P.Do("go 1 2");
            // Pressing E near the gnawing bunny sends it wandering, and no hole may appear in the
            // next 6.5 seconds.
            P.Do("e");
            Assert.True(P.In<BunnyWander>(b));
            P.Run(6.5f);
            Assert.Empty(P.Holes);
        }

        [Fact]
        public void River_ACaughtBunnyOutlivesItsLifetime()
        {
            P.Load();
            P.NoSpawns();
            Bunny b = P.Aboard()[0];
            // The river bunny must still be on the boat at game time 9 s, with none counted as
            // eliminated.
            P.Until(() => Time.time >= 9);
            Assert.True(b != null && b._isOnBoat);
            Assert.Equal(0, G.GameSessionResult.CurrentBunnyEliminated);
        }

        [Fact]
        public void Tutorial_EachImageOpensOnce()
        {
            P.Load();
            P.NoSpawns();
            Bunny[] two = P.Aboard(2);
            foreach (Bunny b in two)
                b.Machine.EnterIn<BunnyGnaw>();
            foreach (Bunny b in two)
                b.Machine.EnterIn<BunnyTease>();
            P.Until(() => two.All(b => b == null), max: 25);
            // Two bunnies pass through each stage, yet each tutorial image is closed only once, in
            // this order.
            Assert.Equal(new[] { "BunnyGnawing", "BunnyFalling", "BunnyReleasing" }, P.Screens);
        }

        [Fact]
        public void Audio_ASixthGnawingBunnyIsSilentAndAllStopCleanly()
        {
            P.Load();
            P.NoSpawns();
            Bunny[] six = P.Aboard(6);
            foreach (Bunny b in six)
                b.Machine.EnterIn<BunnyGnaw>();
            P.Run(0.1f);
            // Only five gnawing sounds play at once, so the sixth bunny stays silent.
            Assert.Equal(5, Engine.FindAll<AudioSource>().Count(s => s.isPlaying && s.name == "RabbitGnawing(Clone)"));
            foreach (Bunny b in six)
                b.Machine.EnterIn<BunnyWander>();
            // Leaving the gnaw state stops its sound at once, with no frame run in between.
            Assert.DoesNotContain(Engine.FindAll<AudioSource>(), s => s.isPlaying && s.name.StartsWith("RabbitGnawing"));
            six[0].Machine.EnterIn<BunnyGnaw>();
            Assert.Single(Engine.FindAll<AudioSource>(), s => s.isPlaying && s.name == "RabbitGnawing(Clone)");
        }

        [Fact]
        public void Music_ResumedBeforeItStopsComesBack()
        {
            P.Load(click: false);
            // Before the first click the ambient music plays slowed, its pitch between 0.3 and
            // 0.7; clicking within the next 1.5 seconds must bring it back to full pitch.
            P.Run(0.5f, close: false);
            AudioSource music = P.Sound("Ambient");
            Assert.InRange(music.pitch, 0.3f, 0.7f);
            P.Do("click");
            P.Run(1.5f);
            Assert.True(music.isPlaying);
            Assert.Equal(1, music.pitch);
        }
    }
}
