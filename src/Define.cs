namespace common
{
    public static class Define
    {
        /// <summary>
        /// A skin is only a material, picked through SkinContainer.
        /// </summary>
        public enum SkinType
        {
            Red,
            Blue,
            Green,
            Yellow
        }

        /// <summary>
        /// Pasted is a player's tape; Filled is a player's enclosed territory.
        /// </summary>
        public enum FieldChipState
        {
            Idle,
            PastedPlayer1,
            PastedPlayer2,
            FilledPlayer1,
            FilledPlayer2
        }
    }
}
