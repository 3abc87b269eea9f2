/*
 * Component that only holds an AvatarDescription reference and adds no behavior of its own.
 */
using UnityEngine;
using GameClient.Player;

namespace GameClient {
	public class TeamEffectCondition : MonoBehaviour {

		public AvatarDescription avatarDescription;

	}
}
