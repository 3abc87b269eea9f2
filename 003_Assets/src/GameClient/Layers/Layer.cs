namespace GameClient
{
    /// <summary>
    /// Слои объектов сцены.
    /// </summary>
    public enum Layer
    {
        Default = 0,
        CullShadows = 9
    }

    public static class GameLayers
    {
        public const int DefaultLayer = (int)Layer.Default;
        public const int AvatarFPLayer = 10;
    }

    public static class LayersController
    {
        public const int Weapon = 11;
    }

    /// <summary>
    /// Маски слоёв для физических запросов.
    /// </summary>
    [System.Flags]
    public enum PhysicsLayers
    {
        Ground = 1 << 8,
        RigidbodiesOfPlayers = 1 << 12
    }
}
