/*
 * Unity component that holds a single public unsigned 64-bit id.
 */
using BEPUutilities;

using Common;
using Common.Game.Input;

using UnityEngine;
using UnityEngine.UI;


namespace GameClient
{
	public class Character : MonoBehaviour
	{
		public ulong id;
	}
}
