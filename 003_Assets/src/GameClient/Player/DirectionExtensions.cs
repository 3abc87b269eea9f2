using System;

namespace GameClient.Player
{
    public static class DirectionExtensions
    {
        // углы Эйлера (в градусах) направления взгляда: X - тангаж, Y - рыскание
        public static BEPUutilities.Vector3 ToEuler(this BEPUutilities.Vector3 dir)
        {
            var pitch = -Math.Asin(Math.Max(-1f, Math.Min(1f, dir.Y))) * 180 / Math.PI;
            var yaw = Math.Atan2(dir.X, dir.Z) * 180 / Math.PI;
            return new BEPUutilities.Vector3((float)pitch, (float)yaw, 0);
        }
    }
}
