/*
 * View for one obstacle. Init records its begin and end points, sets the sprite from the cell
 * settings and, when the settings give an effect prefab, takes a pooled particle system under this
 * transform. IsViewForObstacle matches an obstacle by both points, and Hit hides the sprite and
 * plays the effect if one was spawned.
 */
namespace ValroNex.Match3.View
{
	using UnityEngine;
	using Settings.Graphics;
	using GameObjectPooling;
	using UnityDI;
	using Extensions;

	public class ObstacleComponent : BaseMonoBehaviour, ObstacleView
	{
		[Dependency]
		protected GameObjectPool gameObjectPool;

		[GetComponentInChildren]
		private Animator animator;
		[GetComponentInChildren]
		private SpriteRenderer sprite;

		private Point begin;
		private Point end;
		private ParticleSystem fx;

		private void Awake()
		{
			BuildUp();
		}

		public void Init(CellSettings settings,Obstacle obs)
		{
			begin = obs.Begin;
			end = obs.End;
			sprite.sprite = settings.GetObstacleSprite(obs);
			
			SpawnFx(settings,obs);
		}

		private void SpawnFx(CellSettings settings,Obstacle obs)
		{
			var fxGo = settings.GetObstacleFX(obs);
			if (fxGo)
			{
				fx = gameObjectPool.Get<ParticleSystem>(fxGo.name, transform);
			}
		}

		public bool IsViewForObstacle(Obstacle obs)
		{
			return begin == obs.Begin && end == obs.End;
        }

		public void Hit()
		{
			sprite.gameObject.SetActive(false);
			if (fx)
			{
				fx.PlayAutoSwitching(this);
			}
		}
	}
}
