namespace StartGameFE
{
    // The game types as the start screen stores them in the GameType preference; the values are
    // those of GameLogic.GameMode.
    public static class StartGameUI
    {
        public enum GameType
        {
            SinglePlayer = 0,
            Multiplayer = 1,
            LocalMultiplayer = 2
        }
    }
}
