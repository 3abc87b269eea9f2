/*
 * Emits single tracer particles from one cached particle system per asset name, loading and
 * instantiating the asset the first time that name is used.
 */
using System.Collections.Generic;
using UnityEngine;
using ES;
using Common;
using GameClient.Resources;

namespace GameClient.Managers.Game
{
	public class TracerEmitter
	{
		/// <summary>
		/// Holds one instantiated scene particle system per asset name, shared by all emits of that
		/// name.
		/// </summary>
		private Dictionary<string, ParticleSystem> particleEmitters = new Dictionary<string, ParticleSystem>();

		public void Emit(string name, Vector3 position, Vector3 rotation, Vector3 velocity, float lifeTime)
		{
			ParticleSystem ps;

			if (particleEmitters.TryGetValue(name, out ps))
			{
				Emit(ps, position, rotation, velocity, lifeTime);
			}
			else
			{
				var subscription = ResourceManager.LoadAssets(name, ResourceLoader.Flags.Expirable, (s, assets) =>
				{
					// Guards against a second load of the same name, since Add would throw on a
					// duplicate key.
					if (!particleEmitters.ContainsKey(s))
					{
						var obj = Object.Instantiate(assets[0], Vector3.zero, Quaternion.identity) as GameObject;
						var particles = obj.GetComponent<ParticleSystem>();

						particleEmitters.Add(s, particles);
					}
				});

				// A null subscription is treated as the load having already finished, so the
				// cached entry is read directly. Otherwise this emit is not performed.
				if (subscription == null)
				{
					ps = particleEmitters[name];
					Emit(ps, position, rotation, velocity, lifeTime);
				}
			}
		}

		private void Emit(ParticleSystem ps, Vector3 position, Vector3 rotation, Vector3 velocity, float lifeTime)
		{
			ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
			emitParams.position = position;
			emitParams.rotation3D = rotation;
			emitParams.startLifetime = lifeTime;
			emitParams.velocity = velocity;

			// Emits exactly one particle; the given position, rotation, velocity and lifetime
			// override the system's start values.
			ps.Emit(emitParams, 1);
		}
	}
}
