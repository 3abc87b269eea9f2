/*
 * Holds the upper-left and lower-right corner points that place a map image.
 */
using System;
using UnityEngine;

namespace GameClient.Map
{
    public class MapImageDescription 
    {
        public static readonly Type[] ExtraTypes = new[] { typeof(Vector2) };
        public Vector2 leftUpPoint;
        public Vector2 rightDownPoint;
    }
}
