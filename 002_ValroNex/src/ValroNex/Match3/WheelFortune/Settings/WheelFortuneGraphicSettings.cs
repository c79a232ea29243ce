/*
 * Graphic settings for the wheel: element sprites, animation timings, rotation speeds, a blur
 * density and a reward punch strength, all set in the inspector. GetElement returns the first
 * element of a type and throws when none is set. Elements exposes the same array read-only once
 * the asset has been enabled.
 */
namespace ValroNex.Match3.WheelFortune.Settings
{
    using System;
	using UnityEngine;
	using Info;
	using Utils;
	using Discord;

	[CreateAssetMenu(fileName = "WheelFortuneGraphicSettings", menuName = "ValroNex/Match3/WheelFortuneGraphicSettings", order = 1)]
	[InjectableAsset(InjectableScope.Level, "View/WheelFortuneGraphicSettings", AssetBundle = "match3/base")]
	public class WheelFortuneGraphicSettings : BaseScriptableObject
	{
		[SerializeField]
		private WheelFortuneElement[] elements;

		[SerializeField]
		public WheelFortuneAnimations animations;

		[SerializeField]
		public WheelFortuneRotationSettings rotation;

		[SerializeField]
		public float blurDensity;

		[SerializeField]
		public float rewardPunchStrenght;

		public ReadOnlyArray<WheelFortuneElement> Elements {
			get;private set;
		}

		public WheelFortuneElement GetElement(WheelFortuneElementType type)
		{
			foreach (var element in elements)
			{
				if (element.Type == type)
				{
					return element;
				}
			}
            throw new Exception("Can not find settings of the element's fortune '" + type.ToString() + "'");
		}

		/// <summary>
		/// Unity calls OnEnable when the scriptable object loads, so Elements stays null until then
		/// and is rebuilt from the serialized array each time.
		/// </summary>
		private void OnEnable()
		{
			Elements = ReadOnlyArray<WheelFortuneElement>.Create(elements);
		}
	}
	
	/// <summary>
	/// Five animation values held as private serialized floats, with read-only properties for other
	/// code.
	/// </summary>
	[System.Serializable]
	public class WheelFortuneAnimations
	{
		[SerializeField]
		private float apperance;

		[SerializeField]
		private float blur;

		[SerializeField]
		private float wheelHideDelay;

		[SerializeField]
		private float highlightReward;

		[SerializeField]
		private float reward;

		public float Apperance {
			get {
				return apperance;
			}
		}

		public float Blur {
			get {
				return blur;
			}
		}

		public float WheelHideDelay {
			get {
				return wheelHideDelay;
			}
		}

		public float HighlightReward {
			get {
				return highlightReward;
			}
		}

		public float Reward {
			get {
				return reward;
			}
		}
	}

	/// <summary>
	/// Rotation values for the wheel. The Range attribute limits the three speeds to 0 to 360, but
	/// it clamps only what the inspector field accepts.
	/// </summary>
	[System.Serializable]
	public class WheelFortuneRotationSettings
	{
		[SerializeField]
		private float accelerationTime;

		[SerializeField]
		private float decelerationTime;

		[SerializeField]
		[Range (0, 360)] 
		private float rotationSpeed;

        [SerializeField]
        [Range(0, 360)]
        private float rotationSpeedInactive;

        [SerializeField]
        [Range (0, 360)] 
		private float minSpeed;

		public float AccelerationTime {
			get {
                return accelerationTime;
			}
		}

        public float DecelerationTime
        {
            get
            {
                return decelerationTime;
            }
        }

        public float RotationSpeed
        {
            get
            {
                return rotationSpeed;
            }
        }

        public float RotationSpeedInactive
        {
            get
            {
                return rotationSpeedInactive;
            }
        }

        public float MinSpeed {
            get {
				return minSpeed;
			}
		}
	}
}
