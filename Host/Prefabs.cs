// Stand-in for the client's UI prefabs outside the HUD (not in the repository): loading screens, match result, messages.
using UnityEngine;

namespace Host
{
    public static class Prefabs
    {
        public static void Register()
        {
        }
    }
}
