public partial class PlayerController
{
    /// <summary>
    /// Indexes of RemoteTags: the two name tags SetName writes, which statHUD shows and hides.
    /// </summary>
    public enum Player_Ares_Tags
    {
        SWORD = 0,
        SHIELD = 1
    }
}
