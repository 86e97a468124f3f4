namespace DorraVan._Source
{
    /// <summary>
    /// Something the player uses with E; an InteractiveEvent zone calls it.
    /// </summary>
    public interface IInteractiveObject
    {
        void Interact();
    }
}
