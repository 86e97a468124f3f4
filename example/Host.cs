// The console host: does the engine's part (loads the scene, runs the frames), turns typed commands into the player's keys and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using DorraVan._Source.Bunnies;
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Scripts;
using DorraVan._Source.UserInterface;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Drives the game from standard input: Main loads the scene and prints the first view, then
    /// each line goes through Execute, which picks Press, Go, Click or Look and returns one text to
    /// print.
    /// </summary>
    public static class Host
    {
        private const string Commands = "Commands: wait S, go X Z, e, space, click, look, quit.";

        public static void Main()
        {
            // The scene is loaded and one frame run before the first Look, so the first view shows
            // the state after an update rather than the objects as just built.
            Scene.Load();
            Engine.Frame();
            Console.WriteLine(Commands);
            Console.WriteLine(Look());
            string line;
            // Stops at end of input, where ReadLine gives null, or on quit with surrounding spaces
            // ignored; any other line, blank ones included, goes to Execute.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.WriteLine(Execute(line));
        }

        /// <summary>Runs one command and says what came of it.</summary>
        public static string Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Each word after the command is parsed with the invariant culture, so 1.5 reads the
            // same in any locale; a word that fails becomes NaN, so go 2 x gives [2, NaN], numeric
            // is false and the line falls to default.
            float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
            bool numeric = numbers.All(n => !float.IsNaN(n));
            // An empty or blank line gives null here, which matches no case and is reported as
            // unknown.
            switch (words.FirstOrDefault())
            {
                // wait needs exactly one non-negative number: wait -1, wait alone and wait 1 2 are
                // all unknown.
                case "wait" when numbers.Length == 1 && numeric && numbers[0] >= 0:
                    Engine.Run(numbers[0]);
                    return $"{numbers[0]} s passed.";
                case "go" when numbers.Length == 2 && numeric:
                    return Go(numbers[0], numbers[1]);
                case "e" when words.Length == 1:
                    return Press(Keyboard.current.eKey, "E");
                case "space" when words.Length == 1:
                    return Press(Keyboard.current.spaceKey, "Space");
                case "click" when words.Length == 1:
                    return Click();
                case "look" when words.Length == 1:
                    return Look();
                default:
                    return $"Unknown command \"{line}\". {Commands}";
            }
        }

        private static string Press(KeyControl key, string name)
        {
            // One frame runs right after the press so that Update code checking
            // wasPressedThisFrame, as InteractiveEvent does for E, sees it.
            Keyboard.current.Press(key);
            Engine.Frame();
            return $"Pressed {name}.";
        }

        private static string Go(float x, float z)
        {
            // Assumes the scene has a player controller; setting Target starts a walk, and the
            // loop below counts a null Target as arrival.
            var controller = Object.FindAnyObjectByType<ThirdPersonController>();
            if (!controller.enabled)
                return "The player can't walk while aiming (press E to stop).";
            if (Time.timeScale == 0)
                return "The game is paused: the player can't walk.";
            controller.Target = new Vector3(x, 0, z);
            var heard = new HashSet<string>();
            // Sounds playing before the walk, such as looping music, are left out by name, so only
            // sources that start during the walk are reported, each once through the set.
            string[] before = Sounds().ToArray();
            // At most 600 frames; the walk also ends early if Target is cleared or the time scale
            // drops to 0 during it.
            for (int i = 0; i < 600 && controller.Target != null && Time.timeScale > 0; i++)
            {
                Engine.Frame();
                heard.UnionWith(Sounds().Except(before));
            }
            bool arrived = controller.Target == null;
            // Target is cleared so a walk cut short does not carry on in later frames, and one
            // more frame applies that before the position is read.
            controller.Target = null;
            Engine.Frame();
            return (arrived ? "The player is at " : "The player stopped at ") + Flat(controller.transform.position) + "."
                + (heard.Count > 0 ? " Heard on the way: " + string.Join(", ", heard) + "." : "");
        }

        private static string Click()
        {
            // The first Button found is treated as the tutorial close button, the only Button
            // Scene builds.
            Button button = Engine.FindAll<Button>().FirstOrDefault();
            if (button == null)
                return "There is no tutorial screen to click.";
            // Pointer-enter handlers on the button's own object run before onClick, as with a real
            // pointer hovering first; Scene puts a ButtonHoverReveal there.
            foreach (IPointerEnterHandler handler in Engine.FindAll<IPointerEnterHandler>().Where(h => ((Component)h).gameObject == button.gameObject))
                handler.OnPointerEnter(new PointerEventData());
            button.onClick.Invoke();
            Engine.Frame();
            return "Clicked the close button.";
        }

        /// <summary>
        /// Names may repeat, since only the object name is used; Go removes repeats with a set,
        /// while Look lists them as found.
        /// </summary>
        private static IEnumerable<string> Sounds() =>
            Engine.FindAll<AudioSource>().Where(a => a.isPlaying).Select(a => a.name.Replace("(Clone)", " (copy)"));

        /// <summary>
        /// Top-down position, x and z only, one decimal, invariant culture: (1.24, 0, -2) prints
        /// (1.2, -2.0).
        /// </summary>
        private static string Flat(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.z);

        /// <summary>
        /// Gives null when no text object has that name, which Look uses to tell a hidden HUD.
        /// </summary>
        private static string Text(string name) => Engine.FindAll<TMP_Text>().FirstOrDefault(t => t.name == name)?.text;

        /// <summary>What the screen shows.</summary>
        public static string Look()
        {
            var s = new StringBuilder();
            string timer = Text("Timer text");
            s.AppendLine(timer == null ? "HUD: hidden" :
                $"HUD: time {timer} | bunnies {Text("Bunnies text")} | lost {Text("Lost text")} | water {Text("Water level text")}");
            Image image = Engine.FindAll<Image>().FirstOrDefault();
            if (image != null)
                s.AppendLine($"Tutorial screen: {image.sprite.name} (click to close)");
            if (Engine.FindAll<CanvasGroup>().Any(c => c.name == "Win panel"))
                s.AppendLine($"Game over: you won! {Text("Record text")}");
            if (Engine.FindAll<CanvasGroup>().Any(c => c.name == "Lose panel"))
                s.AppendLine("Game over: you lost.");
            s.AppendLine($"Paused: {(Time.timeScale == 0 ? "yes" : "no")} | cursor {(Cursor.visible ? "visible" : "hidden")}, {Cursor.lockState}");
            s.AppendLine($"Player at {Flat(Object.FindAnyObjectByType<ThirdPersonController>().transform.position)}");
            // The current behaviour is a private field, so it is read by reflection; a null one
            // prints as an empty name.
            FieldInfo current = typeof(BunnyBehaviourMachine).GetField("_currentBunnyBehaviour", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (Bunny bunny in Engine.FindAll<Bunny>())
                s.AppendLine($"Bunny at {Flat(bunny.transform.position)}: {current.GetValue(bunny.Machine)?.GetType().Name}");
            foreach (Hole hole in Engine.FindAll<Hole>())
                s.AppendLine($"Hole at {Flat(hole.transform.position)}");
            foreach (Indicator indicator in Engine.FindAll<Indicator>())
                s.AppendLine($"Indicator {indicator.name.Replace("(Clone)", "")} at {Flat(indicator.transform.position)}");
            RectTransform arrow = Engine.FindAll<RectTransform>().FirstOrDefault(r => r.name == "Arrow");
            // The arrow's anchored Y is mapped onto 0..1 over BarLimits: y -100 gives 0.00, 0
            // gives 0.50 and 100 gives 1.00.
            if (arrow != null)
                s.AppendLine(string.Format(CultureInfo.InvariantCulture, "Power bar: {0:0.00}",
                    (arrow.anchoredPosition.y - Scene.BarLimits.x) / (Scene.BarLimits.y - Scene.BarLimits.x)));
            s.AppendLine("Sounds: " + string.Join(", ", Sounds()));
            Transform boat = Engine.FindAll<Transform>().First(t => t.name == "Boat model");
            // DeltaAngle turns 0..360 Euler angles into -180..180, so a pitch of 350 reads -10.0.
            s.AppendLine(string.Format(CultureInfo.InvariantCulture, "Boat rocking: pitch {0:0.0}, roll {1:0.0}",
                Mathf.DeltaAngle(0, boat.eulerAngles.x), Mathf.DeltaAngle(0, boat.eulerAngles.z)));
            LineRenderer rope = Engine.FindAll<LineRenderer>().First();
            // The rope's first and last points are shown; with no LineRenderer in the scene, First
            // throws.
            s.AppendLine($"Rope from {Flat(rope.GetPosition(0))} to {Flat(rope.GetPosition(rope.positionCount - 1))}");
            // Line breaks in the resolution text become " | " to keep it on one line; a missing
            // text leaves just the label.
            s.Append("Resolution: " + Text("Resolution text")?.Replace("\n", " | "));
            return s.ToString();
        }
    }
}
