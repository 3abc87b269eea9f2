using System;
using BEPUutilities;

namespace Common.Game
{
    // направление взгляда в углах Эйлера (градусы): X - наклон (вниз положительный), Y - поворот вокруг вертикали
    public static class Directions
    {
        public static Vector3 ToEuler(this Vector3 dir)
        {
            float length = dir.Length();
            if (length == 0)
                return Vector3.Zero;
            float pitch = -(float)(Math.Asin(dir.Y / length) * 180 / Math.PI);
            float yaw = (float)(Math.Atan2(dir.X, dir.Z) * 180 / Math.PI);
            return new Vector3(pitch, yaw, 0);
        }
    }
}
