namespace JalriNor.Input.Enum {
    /// <summary>
    /// Groups of touch strategies that are switched on and off together. mainGame holds the
    /// dungeon's swipes.
    /// </summary>
    public enum ZInputLayer {
        mainGame,
    }
}
