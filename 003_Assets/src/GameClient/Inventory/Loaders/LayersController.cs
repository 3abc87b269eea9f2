namespace GameClient.Inventory.Loaders
{
    /// <summary>
    /// Слои, в которые загрузчики кладут модели.
    /// </summary>
    public static class LayersController
    {
        // оружие от первого лица: его видит камера с оружием (cullingMask 256)
        public const int Weapon = 8;
    }
}
