/*
 * Packs and unpacks one tick's command at fixed bit widths. Pack writes the fields in a fixed
 * order, and Unpack must read them back in exactly that order and at the same widths, or every
 * later field is misread. GameState's input producer compares the command's buttons with the
 * previous command's buttons to find new presses.
 */
using Common.Game.Input;
using Common.Game.Physics;

namespace Common.Game.Commands
{
    // команда клиента на один тик: ввод аватара, отправляется серверу в C2GS.Command
    public struct Command
    {
        public int time;
        public int observeTime;
        public ulong client;
        public bool alive;
        public Buttons buttons;
        public float pitch;
        public float yaw;
        public HitBoxType hitBoxType;
        public ulong hitMannequinID;

        public void Pack(BitPacker packer)
        {
            packer.PackSInt32(time, 24);
            packer.PackSInt32(observeTime, 24);
            packer.PackUInt64(client, 64);
            packer.PackByte(alive ? (byte)1 : (byte)0, 1);
            // Buttons are sent in 15 bits; a flag that needs a higher bit requires changing this
            // width and Unpack's width together.
            packer.PackUInt32((uint)buttons, 15);
            packer.PackSingle(pitch);
            packer.PackSingle(yaw);
            packer.PackByte((byte)hitBoxType, 8);
            packer.PackUInt64(hitMannequinID, 64);
        }

        public void Unpack(BitPacker packer)
        {
            time = packer.UnpackSInt32(24);
            observeTime = packer.UnpackSInt32(24);
            client = packer.UnpackUInt64(64);
            alive = packer.UnpackByte(1) != 0;
            buttons = (Buttons)packer.UnpackUInt32(15);
            pitch = packer.UnpackSingle();
            yaw = packer.UnpackSingle();
            hitBoxType = (HitBoxType)packer.UnpackByte(8);
            hitMannequinID = packer.UnpackUInt64(64);
        }
    }
}
