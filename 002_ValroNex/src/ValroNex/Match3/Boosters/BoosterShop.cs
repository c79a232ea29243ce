/*
 * Globally injected service. Pack data and prices come from the shop settings, and sprites come
 * from the graphic settings, both read through Reference.Value on every call. A purchase spends
 * the pack's price through UserController under a source tag, adds each booster entry of the pack
 * to the inventory with source "shop", and then runs the caller's callback.
 */
using System;
using Discord;
using UnityDI;
using UnityEngine;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.Settings;
using ValroNex.Match3.Boosters.UI;
using ValroNex.UI;
using ValroNex.User;

namespace ValroNex.Match3.Boosters
{
    // Sells booster packs for diamonds: a pack's window, its price, and the purchase into the stock.
    [InjectableObject(InjectableScope.Global)]
    public class BoosterShop
    {
        /// <summary>
        /// Name under which uiManager opens the buy dialog.
        /// </summary>
        public const string BuyWindowName = "BoosterPackBuyWindow";

        [Dependency]
        protected Reference<BoosterShopSettings> settings;
        [Dependency]
        protected Reference<BoosterGraphicSettings> graphicSettings;
        [Dependency]
        protected BoosterInventary inventary;
        [Dependency]
        protected UserController user;
        [Dependency]
        protected UiManager uiManager;

        public int UnlockLevel { get { return settings.Value.UnlockLevel; } }

        public BoosterPack GetBoosterPack(BoosterPackType type)
        {
            return settings.Value.GetBoosterPack(type);
        }

        public BoosterPack[] GetBoosterPackList()
        {
            return settings.Value.GetBoosterSimplePackList();
        }

        public BoosterPackType GetBoosterPackType(BoosterType type)
        {
            return settings.Value.GetBoosterSimplePackType(type);
        }

        public int GetPrice(BoosterPackType type)
        {
            return GetBoosterPack(type).Price;
        }

        public Sprite GetBoosterSprite(BoosterType type)
        {
            return graphicSettings.Value.GetBoosterSprite(type);
        }

        public Sprite GetBoosterPackSprite(BoosterPackType type)
        {
            return graphicSettings.Value.GetBoosterPackSprite(type);
        }

        // Opens the pack's window; its submit buys the pack, and onBought runs once the pack is in stock.
        public void ShowBoosterPackBuyWindow(BoosterPackType type, Action onBought)
        {
            var window = uiManager.ShowDialogWindow(BuyWindowName);
            window.GetBehaviour<BoosterPackBuyWindow>().ShowWindow(type);
            // A failed purchase leaves the window open and does not call onBought.
            window.SetOnSubmitCallback(() => Buy(type, () =>
            {
                window.Close();
                if (onBought != null)
                {
                    onBought();
                }
            }));
        }

        // Spends the price (the mini bank opens when diamonds are short) and adds the pack's boosters.
        public void Buy(BoosterPackType type, Action onBought)
        {
            var pack = GetBoosterPack(type);
            // The source tag is the lowercased pack type name, such as "booster_pack_moves" for
            // Moves.
            user.SpendDiamonds(pack.Price, "booster_pack_" + type.ToString().ToLower(), success =>
            {
                if (!success)
                {
                    // On failure nothing is added and the caller is not told, unlike
                    // BoosterController.BuyMovesBooster, which reports false.
                    return;
                }
                foreach (var booster in pack.Boosters)
                {
                    inventary.AddBooster(booster.Type, booster.Count, "shop");
                }
                if (onBought != null)
                {
                    onBought();
                }
            });
        }
    }
}
