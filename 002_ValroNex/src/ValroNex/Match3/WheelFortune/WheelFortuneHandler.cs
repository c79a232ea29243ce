/*
 * Runs one spin of the prize wheel and pays out its prize, and also reports sector images, angles,
 * spin prices and the cooldown. GetSpinResult drives a spin. It reads the current pattern, picks a
 * prize type by weighted roll from the chance table chosen by GetChanceType, then DropSector picks
 * a random sector of that type and pays the reward before the index is returned. Spin state, price
 * and timer live in the wheel controller, and this class only forwards to it. A single static
 * random generator is shared by every roll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.WheelFortune.Info;
using ValroNex.Match3.WheelFortune.Settings;
using ValroNex.User;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.WheelFortune
{
    /// <summary>
    /// One instance serves the whole app, so PatternType keeps its value between screens until
    /// someone changes it.
    /// </summary>
    [InjectableObject(InjectableScope.PerApp)]
    public class WheelFortuneHandler
    {
        [Dependency] protected WheelFortuneSettings settings;
        [Dependency] protected Reference<WheelFortuneChanceSettings> chanceSetting;
        [Dependency] protected Reference<WheelFortuneGraphicSettings> graphicSettings;
        [Dependency] protected Reference<WheelFortunePatternSettings> patternSetting;
        [Dependency] protected WheelFortuneController wheelFortune;
        [Dependency] protected UserController user;
        [Dependency] protected BoosterInventary boosterInventary;
        [Dependency] protected IMatch3Controller match3Controller;
        [Dependency] protected Reference<Match3GameController> match3GameController;

        /// <summary>
        /// New instances always start on the Standart pattern. Every pattern lookup below depends
        /// on PatternType.
        /// </summary>
        public WheelFortuneHandler() => this.PatternType = WheelFortunePatternType.Standart;

        public int Diamonds => settings.Diamonds;

        private WheelFortunePatternType patternType;
        public WheelFortunePatternType PatternType
        {
            get => patternType;
            set => patternType = value;
        }

        /// <summary>
        /// This generator is static, so every instance draws from the same sequence. It is seeded
        /// from the second-of-minute at first use.
        /// </summary>
        private static System.Random rnd = new System.Random(DateTime.Now.Second);

        // graphics

        public WheelFortunePattern GetPattern() => patternSetting.Value.GetPattern(PatternType);
        public Sprite[] GetSlotSprites()
        {
            var pattern = GetPattern();
            var elementSettings = graphicSettings.Value;
            var result = new Sprite[pattern.Elements.Length];
            for (var i = 0; i < result.Length; i++) result[i] = elementSettings.GetElement(pattern.Elements[i]).Sprite;            
            return result;
        }
        public Sprite GetSprite(WheelFortuneElementType type) => graphicSettings.Value.GetElement(type).Sprite;

        // chance

        public int GetChance(ChanceType chanceType, WheelFortuneElementType elementType) => chanceSetting.Value.GetElement(chanceType, elementType).Chance;

        // spin

        public void Spin() => wheelFortune.Spin();
        public void LaunchTimer() => wheelFortune.LaunchTimer();
        public bool CanSpin => wheelFortune.CanSpin;

        /// <summary>
        /// The pattern is fetched once and shared with DropSector, so the returned index and type
        /// refer to the same element array. Calling this pays the reward as a side effect.
        /// </summary>
        public void GetSpinResult(out int sectorIndex, out WheelFortuneElementType sectorType)
        {
            var pattern = this.GetPattern();
            var choice = this.GetChoiceElement(pattern.Elements);
            sectorIndex = this.DropSector(pattern, choice);
            sectorType = pattern.Elements[sectorIndex];
        }
        /// <summary>
        /// Lists every index whose element equals the chosen type and picks one at random. The
        /// choice always comes from this same pattern, so the list is never empty here. The reward
        /// is enrolled before the index goes back to the caller.
        /// </summary>
        protected int DropSector(WheelFortunePattern pattern, WheelFortuneElementType type)
        {
            var results = new List<int>();
            for (var i = 0; i < pattern.Elements.Length; i++) if (pattern.Elements[i] == type) results.Add(i);
            var result = results[rnd.Next(0, results.Count)];
            this.EnrollRewards(pattern.Elements[result]);
            return result;
        }
        /// <summary>
        /// Each distinct element counts once, whatever number of sectors it fills. Only the order
        /// of first appearance matters. totalChance starts at 1 so that Next(1, totalChance) rolls
        /// 1 to the sum of chances inclusive. For example, Lose 50, Move 30 and Heart 20 give a
        /// roll of 1–100. A roll of 50 picks Lose, 51 picks Move, and 100 picks Heart. If all
        /// chances are 0, Next(1, 1) returns 1 and the first element wins.
        /// </summary>
        private WheelFortuneElementType GetChoiceElement(WheelFortuneElementType[] elements)
        {
            var choiceElements = new List<WheelFortuneElementType>();
            var choiceChances = new List<int>();
            var choise = elements[0];
            var chanceType = this.GetChanceType();
            var totalChance = 1;
            var diceResult = 0;            
            for (var i = 0; i < elements.Length; i++)
            {
                if (!choiceElements.Contains(elements[i]))
                {
                    choiceElements.Add(elements[i]);
                    var chance = this.GetChance(chanceType, elements[i]);
                    choiceChances.Add(chance);
                    totalChance += chance;
                }
            }
            
            diceResult = rnd.Next(1, totalChance);
            var currentChance = 0;
            for (var i = 0; i < choiceChances.Count; i++)
            {
                currentChance += choiceChances[i];
                if (diceResult <= currentChance)
                {
                    choise = choiceElements[i];
                    break;
                }
            }

            return choise;
        }
        private ChanceType GetChanceType()
        {
            // The tutorial check comes first, so a player with no lives still gets tutorial odds
            // while the tutorial applies.
            if (chanceSetting.Value.ShouldProceedTutor(wheelFortune.GetSpinCount())) return ChanceType.Tutorial;
            if (match3Controller.Lives == 0) return ChanceType.NoLives;
            return ChanceType.Simple;
        }

        // buy

        public int GetSpinPrice() => this.wheelFortune.GetSpinPrice();        
        public bool CanBuySpin()
        {
            var price = this.wheelFortune.GetSpinPrice();
            // The comparison is strict, so with a price of 10 and exactly 10 diamonds buying is
            // refused.
            return price < user.Diamonds;
        }

        public void BuySpin(Action onComplete)
        {
            var price = this.wheelFortune.GetSpinPrice();
            // The spin is credited and onComplete runs only when the spend reports success. On
            // failure nothing happens and the callback is never invoked.
            this.user.SpendDiamonds(
                price, "wheelfortune",
                (success) => { if (success) { this.wheelFortune.OnBuySpin(); onComplete?.Invoke(); } },
                true
            );            
        }

        // rewards
        private void EnrollRewards(WheelFortuneElementType type)
        {
            // Lose and any type not listed give nothing. Diamond pays the fixed settings.Diamonds
            // amount.
            switch (type)
            {
                case WheelFortuneElementType.Lose:
                    break;
                case WheelFortuneElementType.Move:
                    this.match3GameController.Value.ApplyWheelFortuneBooster();
                    
                    break;                
                case WheelFortuneElementType.Heart:
                    this.match3Controller.RestoreLife();
                    break;
                case WheelFortuneElementType.Diamond:
                    this.user.AddDiamonds(this.Diamonds, "wheelfortune", null, true);
                    break;
            }
        }

        // view angle
        public float GetSectorAngle() => 360f / this.GetPattern().Elements.Length;
        public int GetSectorCount() => this.GetPattern().Elements.Length;

        // timer
        public TimeSpan GetRemainingTime() => wheelFortune.TimerTimeSpan();
        public string GetRemainingTimeToString()
        {
            var time = this.GetRemainingTime();
            // Only the Minutes and Seconds components are shown and hours are dropped, so 1:05:03
            // displays as "05:03".
            return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
        public float GetRemainingSeconds() => (float)this.GetRemainingTime().TotalSeconds;

        public void SaveWheelFortune() => wheelFortune.Save();
    }
}
