namespace common
{
    /// <summary>
    /// One for the whole program; the skin scene's choice replaces the starting skins.
    /// </summary>
    public class GameDate
    {
        public static GameDate Instance { get; } = new GameDate();

        public Define.SkinType SkinType1P { get; set; } = Define.SkinType.Red;
        public Define.SkinType SkinType2P { get; set; } = Define.SkinType.Blue;
    }
}
