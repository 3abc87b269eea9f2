/*
 * Avatar creation data: avatar id, position, rotation and team id.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct CreateAvatar: ES.IComponent
    {
        public ulong avatarID;
        public Vector3 position;
        public Quaternion rotation;
        public ulong team;
    }
}
