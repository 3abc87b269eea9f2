namespace GameClient
{
    /// <summary>
    /// Размытие картинки под окнами (загрузка, результаты матча, смерть).
    /// </summary>
    public static class BlurEffect
    {
        /// <summary>
        /// Only a switch. This class draws nothing itself.
        /// </summary>
        public static bool Enabled { get; set; }
    }
}
