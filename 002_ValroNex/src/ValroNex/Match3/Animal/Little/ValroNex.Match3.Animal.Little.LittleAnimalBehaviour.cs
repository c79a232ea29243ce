/*
 * Pooled little animal that fronts LittleAnimalAnimator. Shovel, SwapChips and DropColorBomb
 * forward to the animator and also snap the rotation to the transform options stored under the
 * same key in LittleAnimalSettings. Child bones found by name act as sockets for attached objects
 * and step effects. Rotation and scale cached in Awake are restored when the object goes back to
 * the pool. For the passive booster, the animal is placed beside the drop point and then tweened
 * along it.
 */
using DG.Tweening;

using Discord;

using ValroNex.GameObjectPooling;

using UnityDI;

using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public class LittleAnimalBehaviour : BaseMonoBehaviour, LittleAnimal, PooledObject
	{
		[Dependency]
		private Reference<LittleAnimalSettings> settingsRef;
		[GetComponent(ComponentLocation.Self)]
		private LittleAnimalAnimator animalAnimator;
		[GetComponentInChildren(ChildName = "bn_attach_Bone")]
		private Transform mainSocket;
		[GetComponentInChildren(ChildName = "bn_attach_Step_Particle")]
		private Transform stepParticleSocket;
		[GetComponentInChildren(ChildName = "bn_pelvis")]
		private Transform root;
		
		private Vector3 rotation;
		private Vector3 scale;
		private GameObject attachedObject;

		private LittleAnimalSettings settings => settingsRef.Value;
		
		private void Awake()
		{
			BuildUp();
			CacheInitialTransform();
		}
		
		public GameObject GameObject => gameObject;
		public GameObject RootObject => root.gameObject;
		
		public void SetPosition(Vector3 position)
		{
			CachedTransform.position = position;
		}
		
		public void Shovel(bool isRight)
		{
			animalAnimator.Shovel(isRight);
			
			var transformOptions = settings.GetTransformOptions("shovel");
			transform.rotation = transformOptions.TargetQuaternion;
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
		}
		
		public void Hide()
		{
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// stay is Unity's worldPositionStays. True keeps the object's world pose; false keeps its
		/// local values, so it snaps relative to the socket.
		/// </summary>
		public void Attach(GameObject objectToAttach, bool stay)
		{
			objectToAttach.transform.SetParent(mainSocket, stay);
		}
		
		public void SwapChips(bool isRight)
		{
			animalAnimator.SwapChips(isRight);
			
			var transformOptions = settings.GetTransformOptions("swapChips");
			transform.rotation = transformOptions.TargetQuaternion;
		}
		
		public void Dig()
		{
			animalAnimator.Dig();
		}
		
		public void DropColorBomb(bool isRight)
		{
			animalAnimator.DropColorBomb(isRight);
			
			var transformOptions = settings.GetTransformOptions("dropColorBomb");
			transform.rotation = transformOptions.TargetQuaternion;
		}
		
		public void SpawnPassiveBooster(Vector3 position, float time)
		{
			animalAnimator.SpawnPassiveBooster();
			ProcessPassiveBoosterSpawn(position, time);
		}
		
		public void OnGetFromObjectPool()
		{
		}

		public void OnPutIntoObjectPool()
		{
			RestoreInitialTransform();
		}
		
		private void CacheInitialTransform()
		{
			rotation = CachedTransform.rotation.eulerAngles;
			scale = CachedTransform.localScale;
		}
		
		private void RestoreInitialTransform()
		{
			CachedTransform.rotation = Quaternion.Euler(rotation);
			CachedTransform.localScale = scale;
		}

		/// <summary>
		/// Example: position.x = 2 gives direction -1 and the "passiveBoosterLeft" options. With
		/// DropOffset [3, 1] and StepSize 0.5, the start x is 2 - 1.5 = 0.5 and the end x is 2 -
		/// 0.5 = 1.5. Each point is then shifted by +PuppyOffset, and z comes from the options'
		/// TargetPosition. An x of exactly 0 counts as direction 1. DropOffset needs at least two
		/// entries.
		/// </summary>
		private void ProcessPassiveBoosterSpawn(Vector3 position, float time)
		{
			var direction = position.x > 0 ? -1 : 1;

			var key = direction > 0 ? 
				"passiveBoosterRight" : 
				"passiveBoosterLeft";

			var transformOptions = settings.GetTransformOptions(key);
			
			var initialPosition = transformOptions.TargetPosition;
			position.z = initialPosition.z;
			
			var positionFirst = position;
			var positionSecond = position;
			positionFirst.x += settings.DropOffset[0] * direction * settings.StepSize;
			positionSecond.x += settings.DropOffset[1] * direction * settings.StepSize;

			positionFirst -= direction * settings.PuppyOffset;
			positionSecond -= direction * settings.PuppyOffset;

			CachedTransform.position = positionFirst;
			CachedTransform.rotation = transformOptions.TargetQuaternion;
			
			CachedTransform.DOMove(positionSecond, time).SetEase(Ease.Linear);
		}

		public void DropPassiveBooster()
		{
			animalAnimator.DropPassiveBooster();
		}
		
		public void AttachStepFX(GameObject fx)
		{
			fx.transform.SetParent(stepParticleSocket, false);
		}
		
		public void Interaction(int index)
		{
			animalAnimator.Interaction(index);
		}
	}
}
