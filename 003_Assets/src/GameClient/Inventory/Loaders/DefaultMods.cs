/*
 * Holds a fixed table that maps weapon names to the modifiers each weapon carries by default, each
 * modifier tied to a weapon slot.
 */
using System.Collections.Generic;

namespace GameClient.Inventory.Loaders
{
    static class DefaultMods
    {
        public struct Mod
        {
            public string name;
            public Common.WeaponModifierSlot slot;
        }

        /// <summary>
        /// Keyed by weapon name. Each value lists the mod names with their slots, for example
        /// "dragunov" gives a scope mod and a silencer-slot mod.
        /// </summary>
        public static Dictionary<string, Mod[]> defaultMods;

        static DefaultMods()
        {
            // Runs once before the first use of the class. Add throws on a repeated key, so every
            // weapon name appears only once.
            defaultMods = new Dictionary<string, Mod[]>();

            defaultMods.Add("dragunov", new Mod[] { new Mod { name = "sight_dragunov", slot = Common.WeaponModifierSlot.Scope }, new Mod { name = "barell_dragunov", slot = Common.WeaponModifierSlot.Silencer } });
            defaultMods.Add("m24", new Mod[] { new Mod { name = "sight_m24", slot = Common.WeaponModifierSlot.Scope } });
            defaultMods.Add("famas", new Mod[] { new Mod { name = "sight_famas", slot = Common.WeaponModifierSlot.Scope } });
            defaultMods.Add("m90", new Mod[] { new Mod { name = "sight_m90", slot = Common.WeaponModifierSlot.Scope } });
        }
    }

}
