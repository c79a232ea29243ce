/*
 * Turns match-3 events expressed in grid cells into queued field animations. Each method converts
 * Point cells to positions through the FieldGrid. It takes a duration from settings, usually
 * passed through the caller's AddDelays delegate, and constructs one animation object. It then
 * hands that object to the shared FieldAnimationQueue with PushTrought, PushNotCount or
 * AddInstantly, and returns the animation's Events so the caller can chain on its progress. The
 * queue and grid are fixed at construction and shared by every animation built here. chipSettings
 * is injected and read only for bonus effect colors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Discord;
using DG.Tweening;
using ValroNex.Match3.View.Field.Animations;
using ValroNex.AnimationQueue;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.View.Field
{
  public class FieldAnimationsFactory: AnimationsFactory
  {
    /// <summary>
    /// Read only by the two AOE explosion methods, which look up an effect color per chip type.
    /// </summary>
    [UnityDI.Dependency]
    protected Reference<ChipSettings> chipSettings;

    private FieldGrid grid;
    private FieldAnimationQueue queue;

    /// <summary>
    /// Every animation is created with this same queue and enqueued into it, so the factory and its
    /// animations must share one queue instance.
    /// </summary>
    public FieldAnimationsFactory(FieldAnimationQueue queue, FieldGrid grid) {
      this.grid = grid;
      this.queue = queue;
    }

    /// <summary>
    /// Passes the given bonus chip through unchanged, while the vertical, box and other explosions
    /// build a plain chip from a ChipType with no bonus.
    /// </summary>
    internal AnimationQueueEvents HorizontalExplosion(Point position, BaseChip bonus, AddDelays addDelays) {
      // addDelays receives the base duration from settings and its result is what the animation
      // actually runs with, letting callers stagger animations.
      var animation = new Horizontal(queue, grid.FieldToLocal(position), bonus, addDelays(settings.LineBonus));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents VerticalExplosion(Point position, ChipType type, AddDelays addDelays) {
      var animation = new Vertical(queue, grid.FieldToLocal(position), new BaseChip(type, ChipBonusType.None), addDelays(settings.LineBonus));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents BoxWithSeekersExplosion(Point position, ChipType type, AddDelays addDelays) {
      var animation = new BoxWithSeekers(queue, grid.FieldToLocal(position), new BaseChip(type, ChipBonusType.None), addDelays(settings.BoxWithSeekers));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents ActivateColorBomb(Point from, Point to, AddDelays addDelays) {
      var animation = new ColorBombTrail(queue, grid.FieldToLocal(from), grid.FieldToLocal(to), addDelays(settings.ColorBombTentacle));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// Starts the trail from the midpoint of two cells. For example, if the cells map to local
    /// (1,0,0) and (3,0,0), the trail origin is (2,0,0).
    /// </summary>
    internal AnimationQueueEvents ActivateColorBomb(Point pointOne, Point pointTwo, Point to, AddDelays addDelays) {
      var animation = new ColorBombTrail(queue, (grid.FieldToLocal(pointOne) + grid.FieldToLocal(pointTwo)) / 2, grid.FieldToLocal(to), addDelays(settings.ColorBombTentacle));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// The duration comes from the caller rather than from settings; it is wrapped in a
    /// RuntimeDuration before addDelays is applied.
    /// </summary>
    internal AnimationQueueEvents ColorBombSplash(Point pointOne, Point pointTwo, float duration, AddDelays addDelays) {
      var runtime = new RuntimeDuration(duration);
      var animation = new ColorBombSplash(queue, (grid.FieldToLocal(pointOne) + grid.FieldToLocal(pointTwo)) / 2, addDelays(runtime));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents AOEStage1Explosion(Point position, ChipType type, AddDelays addDelays) {
      // The color is chosen by chip type from the chip settings, so the effect matches the
      // exploded chip's color.
      var animation = new AOEStage1Explosion(queue, grid.FieldToLocal(position), chipSettings.Value.GetBonusFxColor(type), addDelays(settings.BombBonus));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents AOEStage2Explosion(Point position, ChipType type, AddDelays addDelays) {
      var animation = new AOEStage2Explosion(queue, grid.FieldToLocal(position), chipSettings.Value.GetBonusFxColor(type), addDelays(settings.BombActivatedBonus));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents CombinationColorBombAndColorBomb(Point explosionPoint, Point combinationPoint, AddDelays addDelays) {
      var animation = new CombinationColorBombAndColorBomb(queue, grid.FieldToLocal(explosionPoint), grid.FieldToLocal(combinationPoint), addDelays(settings.CombinationColorBombAndColorBomb));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents TwoColorBombsDogMove(Point explosionPoint, Point combinationPoint, AddDelays addDelays) {
      // This midpoint uses world coordinates, unlike the combination animations above, which use
      // FieldToLocal.
      var position = (grid.FieldToWorld(explosionPoint) + grid.FieldToWorld(combinationPoint)) / 2;
      var animation = new TwoColorBombDogAnimation(queue, position, addDelays(settings.DogTwoColorBombs));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents CombinationAOEAndLine(Point position, BaseChip bombChip, AddDelays addDelays) {
      var animation = new CombinationAOEAndLine(queue, grid.FieldToLocal(position), bombChip, addDelays(settings.CombinationBombAndLine));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// Goal-collection animations start from a world position and fly to target. They are enqueued
    /// with PushNotCount rather than PushTrought.
    /// </summary>
    internal AnimationQueueEvents ChipGoalCollected(Point position, Vector3 target, BaseChip chip, AddDelays addDelays) {
      var animation = new GoalChipCollected(queue, chip, grid.FieldToWorld(position), target, addDelays(settings.ChipGoalCollected));
      queue.PushNotCount(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents ChipGoalCollectedBetween(Point pointOne, Point pointTwo, Vector3 target, BaseChip chip, AddDelays addDelays) {
      // Same as ChipGoalCollected, but it starts halfway between two cells, for goals produced by
      // a two-chip combination.
      var animation = new GoalChipCollected(queue, chip, (grid.FieldToWorld(pointOne) + grid.FieldToWorld(pointTwo)) / 2, target, addDelays(settings.ChipGoalCollected));
      queue.PushNotCount(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents HiddenObjectCollected(PositionMechanics.HiddenObjects.HiddenObjectSettings hiddenObject, Vector3 target, AddDelays addDelay) {
      // The object's centre is the average of the world positions of its left-top and right-bottom
      // corner cells.
      var position = (grid.FieldToWorld(hiddenObject.LeftTopAngle) + grid.FieldToWorld(hiddenObject.RightBottomAngle)) / 2;
      var animation = new HiddenObjectCollected(queue, hiddenObject, position, target, addDelay(settings.HiddenObjectCollected));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents CoinCollected(Point position, Vector3 target, AddDelays addDelay) {
      // Reuses the ChipGoalCollected duration; coins have no duration entry of their own in this
      // factory.
      var animation = new CoinCollected(queue, grid.FieldToWorld(position), target, addDelay(settings.ChipGoalCollected));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents DropItemCollected(Point position, Vector3 end, AddDelays addDelay) {
      var animation = new DropItemCollected(queue, grid.FieldToWorld(position), end, addDelay(settings.DropItemCollected));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents ExtraResourceCollected(Point position, Vector3 target, AddDelays addDelay) {
      var animation = new ExtraResourceCollected(queue, grid.FieldToWorld(position), target, addDelay(settings.ExtraResourceCollected));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// Passing from twice makes the midpoint in SeekerCombo equal to from itself, so a single
    /// seeker launches from its own cell.
    /// </summary>
    internal AnimationQueueEvents Seeker(BaseChip chip, Point from, Point to, AddDelays addDelays) {
      return SeekerCombo(chip, from, from, to, addDelays);
    }

    internal AnimationQueueEvents SeekerCombo(BaseChip chip, Point seekerPosition, Point combinationPosition, Point targetPosition, AddDelays addDelays) {
      // For a combo, the seeker launches from between the seeker cell and the combination cell, in
      // local coordinates.
      var position = (grid.FieldToLocal(seekerPosition) + grid.FieldToLocal(combinationPosition)) / 2;
      var animation = new Animations.Seeker(queue, chip, position, grid.FieldToLocal(targetPosition), addDelays(settings.Seeker));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// Both endpoints stay in grid-local space; no world transform is applied here.
    /// </summary>
    internal AnimationQueueEvents MoveChip(BaseChip chip, Point from, Point to, AddDelays addDelay) {
      var untransformedFromPosition = grid.FieldToLocal(from);
      var untransformedToPosition = grid.FieldToLocal(to);
      var animation = new MoveChip(queue, chip, untransformedFromPosition, untransformedToPosition, addDelay(settings.MoveChip));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents CreateCombination(Point from, BaseChip fromChip, Point to, BaseChip toChip, AddDelays addDelays) {
      var animation = new CreateCombination(queue, grid.FieldToLocal(from), fromChip, grid.FieldToLocal(to), toChip, addDelays(settings.CreateCombination));
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents MovesChipCollected(Point from, Vector3 target, ChipType type, AddDelays addDelays) {
      var animation = new CollectMovesChip(queue, grid.FieldToWorld(from), target, type, addDelays(settings.MovesChipCollected));
      queue.PushNotCount(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents JumpOutField(BaseChip chip, Point position, AddDelays addDelays) {
      var animation = new JumpOutField(queue, chip, grid.FieldToLocal(position), addDelays(settings.JumpOutFromField));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// Shares the JumpOutFromField duration with JumpOutField.
    /// </summary>
    internal AnimationQueueEvents JumpScreen(BaseChip chip, Point position, AddDelays addDelays) {
      var animation = new JumpScreen(queue, chip, grid.FieldToLocal(position), addDelays(settings.JumpOutFromField));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// The booster animations here take no AddDelays; they run with the settings duration
    /// unchanged.
    /// </summary>
    internal AnimationQueueEvents ShovelDeleteChip(Point position, bool isRight) {
      var animation = new ShovelDeleteChipBooster(queue, grid.FieldToWorld(position), isRight, settings.ShovelDeleteChipBooster);
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents DiggingSwapChips(Point from, Point to, bool firstSide, bool secondSide) {
      var animation = new SwapChipsBooster(queue, grid.FieldToWorld(from), grid.FieldToWorld(to), firstSide, secondSide, settings.DiggingSwapChipsBooster);
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents DropColorBomb(Point position, bool isRight) {
      var animation = new DropColorBombBooster(queue, grid.FieldToWorld(position), isRight, settings.DropColorBombBooster);
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// Staggers one passive booster within a batch. With a spawn delay of 0.1, interaction 2,
    /// maxBonusCount 5 and a spawn full duration of 1.0, the start offset is 0.2 and the full
    /// duration is 1.5. fullDuration ignores interaction, so every booster in a batch with the same
    /// maxBonusCount reports the same total.
    /// </summary>
    internal AnimationQueueEvents SpawnPassiveBooster(BaseChip chip, Point position, int interaction, int maxBonusCount) {
      var durations = new RuntimeDuration(settings.PassiveBoosterSpawnDelay.Duration * interaction, settings.SpawnPassiveBooster.Durations, 0f);
      var fullDuration = settings.PassiveBoosterSpawnDelay.Duration * maxBonusCount + settings.SpawnPassiveBooster.FullDuration;
      var animation = new SpawnPassiveBooster(queue, chip, grid.FieldToWorld(position), interaction, fullDuration, durations);
      queue.PushTrought(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents FinalCascadeExplosion(Point position, AddDelays addDelays) {
      var animation = new FinalCascadeExplosion(queue, grid.FieldToWorld(position), addDelays(settings.FinalCascadeExplosion));
      queue.PushNotCount(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents CoinTrail(Vector3 origin, Vector3 target, AddDelays addDelays) {
      var animation = new Animations.CoinTrail(queue, origin, target, addDelays(settings.CoinTrail));
      queue.PushNotCount(animation);
      return animation.Events;
    }

    internal AnimationQueueEvents LevelComplete(AddDelays addDelays) {
      var animation = new LevelComplete(queue, addDelays(settings.LevelCompleteMessage));
      queue.PushTrought(animation);
      return animation.Events;
    }

    /// <summary>
    /// Works on an existing ObstacleView, so no grid conversion is needed.
    /// </summary>
    internal AnimationQueueEvents HitObstacle(ObstacleView obstacle, AddDelays delays) {
      var animation = new HitObstacle(queue, obstacle, delays(settings.ObstacleHit));
      queue.PushNotCount(animation);
      return animation.Events;
    }

    /// <summary>
    /// The lines are converted to plain view data first. onComplete is handed to the animation
    /// rather than wired through the returned events.
    /// </summary>
    internal AnimationQueueEvents TotalGravity(Line[] lines, Action onComplete) {
      var animation = new TotalGravity(queue, GenerateLineViews(lines), settings.TotalGravity, onComplete);
      queue.PushNotCount(animation);
      return animation.Events;
    }

    /// <summary>
    /// Maps each Line to a LineView and each node to its world position, with hasChip true unless
    /// the node is a hole. Line order and node order are kept, and an empty array gives an empty
    /// result.
    /// </summary>
    LineView[] GenerateLineViews(Line[] lines) {
      var views = new List<LineView>();
      foreach (var line in lines) {
        var lineView = new LineView();
        foreach (var node in line) {
          var nodeView = new LineNodeView() {
            position = grid.FieldToWorld(node.point),
            hasChip = node.isHole == false
          };
          lineView.Add(nodeView);
        }
        views.Add(lineView);
      }
      return views.ToArray();
    }

		/// <summary>
		/// The only public builder. It uses AddInstantly instead of pushing, and passes the
		/// position before the queue, unlike the other animations.
		/// </summary>
		public AnimationQueueEvents TriggeredExplosion(Point point) {
			var animation = new Animations.TriggeredExplosion(grid.FieldToWorld(point), queue, settings.TriggeredExplosion);
			queue.AddInstantly(animation);
			return animation.Events;
		}
	}
}
