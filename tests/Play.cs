using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DorraVan._Source.Bunnies;
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Game;
using DorraVan._Source.PlayerControll;
using DorraVan._Source.Scripts;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Drives the scene as the host does: frames, keys, the player's walk.</summary>
    static class P
    {
        static readonly FieldInfo Current = typeof(BunnyBehaviourMachine).GetField("_currentBunnyBehaviour", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Every sound heard and tutorial screen closed during P's frames since the load.</summary>
        public static readonly HashSet<string> Heard = new();
        public static readonly List<string> Screens = new();
        static StringWriter Log;

        public static void Load(bool click = true)
        {
            typeof(PlayerInput).GetField(nameof(PlayerInput.OnFishingCompleted), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Console.SetOut(Log = new StringWriter());
            Heard.Clear();
            Screens.Clear();
            UnityEngine.Random.InitState(1);
            Scene.Load();
            if (click) Do("click");
        }

        /// <summary>The game logs what its async work throws instead of failing.</summary>
        public static void NoErrors() => Assert.DoesNotContain("Exception", Log.ToString());

        public static string Do(string command) => Host.Execute(command);
        public static string Look => Host.Look();
        public static string Screen => Engine.FindAll<UnityEngine.UI.Image>().FirstOrDefault()?.sprite.name;
        public static float Bar => float.Parse(Regex.Match(Look, @"Power bar: ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        public static Bunny[] Bunnies => Engine.FindAll<Bunny>().ToArray();
        public static Hole[] Holes => Engine.FindAll<Hole>().ToArray();
        public static Boat Boat => Object.FindAnyObjectByType<Boat>();
        public static AudioSource Sound(string name) => Engine.FindAll<AudioSource>().First(a => a.name == name);
        public static bool In<T>(Bunny b) => Current.GetValue(b.Machine) is T;

        /// <summary>One frame; a tutorial screen is closed as the player would, unless told not to.</summary>
        public static void Frame(bool close = true)
        {
            Engine.Frame();
            Heard.UnionWith(Engine.FindAll<AudioSource>().Where(a => a.isPlaying).Select(a => a.name));
            if (close && Screen != null)
            {
                Screens.Add(Screen);
                Do("click");
            }
        }

        public static void Run(float seconds, bool close = true)
        {
            for (int i = 0; i < Math.Round(seconds / Engine.Step); i++)
                Frame(close);
        }

        public static void Until(Func<bool> done, bool close = true, float max = 30)
        {
            for (float t = 0; !done(); t += Engine.Step)
            {
                Assert.True(t < max, "timed out");
                Frame(close);
            }
        }

        public static void NoSpawns() => Object.Destroy(G.BunnySpawner.gameObject);

        /// <summary>A river bunny made as the spawner makes one.</summary>
        public static Bunny Spawn(Vector3? at = null)
        {
            Bunny b = G.LifeCycleSystem.Instance();
            b.transform.position = at ?? new Vector3(8.5f, 0, 14);
            return b;
        }

        /// <summary>Walks to the station, aims at the bunny, throws and stops aiming once it is on the boat.</summary>
        public static Bunny Catch(Bunny b)
        {
            Do("go 3 0");
            Until(() => b.transform.position.z <= 8);
            Do("e");
            Run((b.transform.position.x - 5.5f) / 6);
            Do("space");
            Until(() => b._isOnBoat, max: 5);
            Do("e");
            return b;
        }

        /// <summary>The first river bunny and n - 1 more beside it, caught in one throw and idle on the boat.</summary>
        public static Bunny[] Aboard(int n = 1)
        {
            Bunny first = Bunnies.First();
            Bunny[] all = Enumerable.Range(1, n - 1).Select(_ => Spawn(first.transform.position)).Prepend(first).ToArray();
            Catch(first);
            Until(() => all.All(In<BunnyIdle>));
            return all;
        }
    }
}
