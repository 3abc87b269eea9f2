/*
 * Pairs a position with a rotation. ExtraTypes lists the two Unity types these fields use.
 */
using System;
using UnityEngine;

namespace GameClient.Inventory.Weapons
{
	public class WeaponArsenalPosition
	{
		public Vector3 position;

		public Quaternion rotation;

		public static readonly Type[] ExtraTypes = new Type[] { typeof(Vector3), typeof(Quaternion) };
    }
}
