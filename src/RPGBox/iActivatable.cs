namespace GameLib
{
    /// <summary>
    /// Something in the world a player can activate (SYSTEM.AllActivateableObjects).
    /// </summary>
    public interface iActivatable
    {
    }
}
