/*
 * Holds the wheel patterns set in the inspector. GetPattern scans them in order, returns the first
 * with the requested type, and throws with the type in its message when none matches. Patterns
 * wraps the same array read-only and is built in OnEnable, so it is null until Unity enables the
 * asset.
 */
namespace ValroNex.Match3.WheelFortune.Settings
{
    using System;
    using UnityEngine;
    using ValroNex.Match3.WheelFortune.Info;
    using ValroNex.Utils;
	using Discord;

	[CreateAssetMenu(fileName = "WheelFortunePatternSettings", menuName = "ValroNex/Match3/WheelFortunePatternSettings", order = 1)]
	[InjectableAsset(InjectableScope.Level, "GameDesign/WheelFortunePatternSettings", AssetBundle = "match3/base")]
	public class WheelFortunePatternSettings : BaseScriptableObject
    {
        [SerializeField]
        private WheelFortunePattern[] patterns;

        public ReadOnlyArray<WheelFortunePattern> Patterns { get; private set; }

        public WheelFortunePattern GetPattern(WheelFortunePatternType type)
        {
            foreach (var pattern in patterns)
            {
                if (pattern.Type == type)
                {
                    return pattern;
                }
            }
            throw new Exception("Can not find settings of the pattern's fortune '" + type.ToString() + "'");
        }

        private void OnEnable()
        {
            Patterns = ReadOnlyArray<WheelFortunePattern>.Create(patterns);
        }
    }
}
