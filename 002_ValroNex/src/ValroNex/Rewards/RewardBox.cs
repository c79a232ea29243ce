/*
 * Turns a reward name and count from the settings into a RewardBox whose Execute pays it out.
 * GetRewardBox tries the name in a fixed order: diamonds, then BoosterType, then Resource, falling
 * back to an empty box that pays nothing. Each paying box calls Core.BuildUp on itself inside
 * Execute, just before it uses its [Dependency] field, then gives Count to the user controller,
 * booster inventory or barn.
 */
using System;
using Discord;
using ValroNex.Inventories;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.User;
using ValroNex.Wishes;
using UnityDI;

namespace ValroNex.Match3.Settings
{
    /// <summary>A reward given as a box: some diamonds, boosters or barn resources, or nothing.</summary>
    public abstract class RewardBox
    {
        protected RewardBox(string name, int count)
        {
            Name = name;
            Count = count;
        }

        public string Name { get; private set; }
        public int Count { get; private set; }

        /// <summary>Pays the box's content to the player; location names the source for the reports.</summary>
        public abstract void Execute(string location);
    }

    /// <summary>Makes reward boxes from the names used in the settings: "Diamonds", a booster type or a resource.</summary>
    public class RewardBoxFactory
    {
        public const string Diamonds = "Diamonds";

        /// <summary>
        /// A new EmptyBox on every read, with an empty name and Count 0.
        /// </summary>
        public static RewardBox NoneReward
        {
            get { return new EmptyBox(); }
        }

        public RewardBox GetRewardBox(string name, int count)
        {
            // A null or empty name, or a count of 0 or below, always gives an empty box.
            if (string.IsNullOrEmpty(name) || count <= 0)
            {
                return NoneReward;
            }
            if (name.Equals(Diamonds, StringComparison.OrdinalIgnoreCase))
            {
                return new DiamondsBox(name, count);
            }
            BoosterType booster;
            // Case-insensitive. Enum.TryParse also accepts numeric text, so "3" becomes
            // BoosterType 3 and never reaches the Resource check, and a name valid in both enums
            // is taken as a booster.
            if (Enum.TryParse(name, true, out booster))
            {
                return new BoosterBox(name, count, booster);
            }
            Resource resource;
            if (Enum.TryParse(name, true, out resource))
            {
                return new ResourceBox(name, count, resource);
            }
            // An unknown name is logged and pays nothing rather than throwing.
            Log.Warning("Unknown reward box {0}", name);
            return NoneReward;
        }

        private class EmptyBox : RewardBox
        {
            public EmptyBox() : base(string.Empty, 0)
            {
            }

            public override void Execute(string location)
            {
            }
        }

        private class DiamondsBox : RewardBox
        {
            [Dependency] protected UserController userController;

            public DiamondsBox(string name, int count) : base(name, count)
            {
            }

            public override void Execute(string location)
            {
                Core.BuildUp(this);
                userController.AddDiamonds(Count, location);
            }
        }

        private class BoosterBox : RewardBox
        {
            [Dependency] protected BoosterInventary boosterInventary;

            private readonly BoosterType booster;

            public BoosterBox(string name, int count, BoosterType booster) : base(name, count)
            {
                this.booster = booster;
            }

            public override void Execute(string location)
            {
                Core.BuildUp(this);
                boosterInventary.AddBooster(booster, Count, location);
            }
        }

        private class ResourceBox : RewardBox
        {
            [Dependency] protected ResourceInventoryController barn;

            private readonly Resource resource;

            public ResourceBox(string name, int count, Resource resource) : base(name, count)
            {
                this.resource = resource;
            }

            public override void Execute(string location)
            {
                Core.BuildUp(this);
                // Unlike the other boxes, the barn add takes no location.
                barn.Add(resource, Count);
            }
        }
    }
}
