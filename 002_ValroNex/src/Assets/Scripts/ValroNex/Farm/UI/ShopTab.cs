/*
 * Wraps a ListView for one shop tab, passing the fill action and values straight to it, and tracks
 * at most one dragged ShopItem. A drag start is recorded only when no drag is in progress; ending
 * a recorded drag clears it and raises OnDragEnded exactly once.
 */
using ValroNex.Farm.Shop;
using ValroNex.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace ValroNex.Farm.UI
{
	public class ShopTab : BaseMonoBehaviour
	{
		#region Serialization

		[UnityEngine.SerializeField]
		private ListView listView;

		#endregion

		#region Properties
        
		public ListView ListView
		{
			get
			{ 
				return this.listView;
			}
		}

		#endregion

		#region dragAndDrop

		protected ShopItem currentDraggingItem;
        
        /// <summary>
        /// The empty default handler lets the event be raised without subscribers.
        /// </summary>
        public event Action OnDragEnded = () => { };

        #endregion

        #region MonoBehaviour methods

        public void Awake()
		{
			this.BuildUp();
		}

		#endregion

		public void SetFillAction(Action<object, ListElement> action)
        {
            ListView.SetFillAction(action);
        }

        public void SetValues(List<object> values)
        {
            ListView.SetValues(values);
        }

        /// <summary>
        /// Ignores null items and any start that arrives while another drag is recorded, so the
        /// first item stays current until the drag ends.
        /// </summary>
        public virtual void OnElementDragStarted(ShopItem item, PointerEventData evtData)
        {
            if (item != null && this.currentDraggingItem == null)
            {
                this.currentDraggingItem = item;
            }
        }

        /// <summary>
        /// Does nothing when no drag is recorded, so repeated end calls don't raise OnDragEnded
        /// twice.
        /// </summary>
        protected virtual void OnElementDragEnded()
		{
			if (this.currentDraggingItem != null)
			{
				this.currentDraggingItem = null;
				this.OnDragEnded();
			}
		}
	}
}
