/*
 * Turns Unity pointer clicks and drags into field grid cells and raises them as events. Each
 * pointer position goes from raycast screen position to a main-camera world point, then through
 * the grid's WorldToField. DragStart is Point.Default when idle and, during a drag, holds the last
 * reported cell. A click is forwarded only while no drag is in progress. Awake must run BuildUp
 * before Grid is read.
 */
using UnityEngine.EventSystems;
using System;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using UnityEngine;
using Discord;

namespace ValroNex.Match3.View
{
	public class Match3InputHandler : BaseMonoBehaviour, InputHandler, IPointerClickHandler,
		IDragHandler, IBeginDragHandler, IEndDragHandler
	{
		[Dependency] protected Reference<ViewController> fieldViewController;

		protected FieldGrid Grid => fieldViewController.Value.FieldGrid;

		public event Action<Point> OnScreenClicked, OnScreenDragStarted, OnScreenDragFinished, OnScreenDrag;

		private Point DragStart { get; set; }
		/// <summary>
		/// Point.Default is the idle sentinel, so dragging is inferred from DragStart alone.
		/// </summary>
		private bool IsDragging => DragStart != Point.Default;

		private void Awake()
		{
			this.DragStart = Point.Default;
			BuildUp();
			CommandHandlers.RegisterCommandHandlers(this);
		}

		private void OnDestroy()
		{
			CommandHandlers.UnregisterCommandHandlers(this);
		}

		#region Interface

		public void OnPointerClick(PointerEventData eventData)
		{
			if(!IsDragging)
			{
				Point fieldPosition = GetFieldPosition(eventData);
				OnScreenClicked(fieldPosition);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			DragStart = GetFieldPosition(eventData);
			OnScreenDragStarted(DragStart);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// Cleared before the end event, so a click that follows the drag is no longer
			// suppressed.
			DragStart = Point.Default;
			Point dragEnd = GetFieldPosition(eventData);
			OnScreenDragFinished(dragEnd);
		}

		public void OnDrag(PointerEventData eventData)
		{
			Point screenPosition = GetFieldPosition(eventData);
			// DragStart now tracks the latest cell, so OnScreenDrag fires only on entering a new
			// cell: moving from (2,3) to another spot inside (2,3) raises nothing, while reaching
			// (2,4) raises it once.
			if(DragStart != screenPosition)
			{
				DragStart = screenPosition;
				this.OnScreenDrag(screenPosition);
			}
		}

		#endregion Interface

		#region Helpers

		private Point GetFieldPosition(PointerEventData eventData)
		{
			var screenPos = eventData.pointerCurrentRaycast.screenPosition;
			// The Vector3 result is implicitly narrowed to Vector2, dropping z.
			Vector2 world = Camera.main.ScreenToWorldPoint(screenPos);
			return Grid.WorldToField(world);
		}

		#endregion Helpers
	}
}
