using UnityEngine;

namespace GameClient.Pools {
  public class AvatarPoolInfo : MonoBehaviour {
    public AvatarPool.AvatarItem avatarPoolItem;
  }
}
