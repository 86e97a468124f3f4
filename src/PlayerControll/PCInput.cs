using System;
using UnityEngine.InputSystem;

/// <summary>
/// The player's input actions, as the input system generates them: FishingComplete on Space.
/// </summary>
public class PCInput : IDisposable
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.FishingComplete.Enable();
    }

    public void Disable()
    {
        Player.FishingComplete.Disable();
    }

    public void Dispose()
    {
        Player.FishingComplete.Dispose();
    }

    public class PlayerActions
    {
        public InputAction FishingComplete { get; } = new InputAction("FishingComplete", binding: "<Keyboard>/space");
    }
}
