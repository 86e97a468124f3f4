// Stand-in for the Input System (UnityEngine.InputSystem): key actions and the keyboard the host presses.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction : IDisposable
    {
        internal static readonly List<InputAction> Enabled = new List<InputAction>();
        internal readonly string Binding;

        /// <summary>
        /// The name is dropped here, unlike the Input System, which keeps it as the action's name;
        /// only started is ever raised, never performed or canceled.
        /// </summary>
        public InputAction(string name = null, string binding = null)
        {
            Binding = binding;
        }

        public event Action<CallbackContext> started;

        public void Enable()
        {
            Disable();
            Enabled.Add(this);
        }

        public void Disable() => Enabled.Remove(this);

        public void Dispose() => Disable();

        internal void Raise() => started?.Invoke(default);

        public struct CallbackContext
        {
        }
    }

    public class KeyControl
    {
        internal string Path;
        internal int Frame = -1;

        public bool wasPressedThisFrame => Frame == Time.frameCount;
    }

    public class Keyboard
    {
        private readonly List<KeyControl> _queued = new List<KeyControl>();

        public static Keyboard current { get; } = new Keyboard();

        public KeyControl eKey { get; } = new KeyControl { Path = "<Keyboard>/e" };

        public KeyControl spaceKey { get; } = new KeyControl { Path = "<Keyboard>/space" };

        // The key goes down at the start of the next frame.
        public void Press(KeyControl key) => _queued.Add(key);

        internal static void BeginFrame()
        {
            var keys = current._queued.ToArray();
            current._queued.Clear();
            foreach (var key in keys)
            {
                key.Frame = Time.frameCount;
                InputAction.Enabled.FindAll(a => a.Binding == key.Path).ForEach(a => a.Raise());
            }
        }

        internal static void Reset()
        {
            current._queued.Clear();
            current.eKey.Frame = current.spaceKey.Frame = -1;
            InputAction.Enabled.Clear();
        }
    }
}
