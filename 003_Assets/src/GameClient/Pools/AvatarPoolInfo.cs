using UnityEngine;

namespace GameClient.Pools
{
	/// <summary>
	/// Marks an avatar object with the pool item it belongs to, so it can be put back.
	/// </summary>
	public class AvatarPoolInfo : MonoBehaviour
	{
		/// <summary>
		/// Set once in AvatarPool.Instantiate. The item's pool field names the owner.
		/// </summary>
		public AvatarPool.AvatarItem avatarPoolItem;
	}
}
