// Stand-in for the client's HUD prefabs (not in the repository): what the match's HUD scripts look up, in its plainest form.
using UnityEngine;

namespace Host
{
    public static class Hud
    {
        public static void Register()
        {
        }
    }
}
