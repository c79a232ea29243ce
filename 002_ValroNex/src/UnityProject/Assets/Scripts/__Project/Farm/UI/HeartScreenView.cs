/*
 * Flies a heart UI element from a point in the 3D world to the panel tagged "LivePanel", then runs
 * an optional callback and returns the object to the pool. Init must be called before MoveFrom,
 * because it runs BuildUp and stores the callback that the tween's completion uses. MoveFrom moves
 * the object under the main canvas, converts both ends into canvas space and tweens between them
 * for one second.
 */
using System;
using UnityDI;
using UnityEngine;
using DG.Tweening;
using ValroNex.GameObjectPooling;
using Discord;

namespace ValroNex.Farm.UI
{
    public class HeartScreenView : BaseMonoBehaviour
    {

        [Dependency]
        protected GameObjectPool objectPool;

        bool _inited = false;
        [SerializeField]
        private GameObject heartObject;

        private Action onMoveComplete;

        public void Init(Action onMoveComplete = null)
        {
            BuildUp();
            this.onMoveComplete = onMoveComplete;
            heartObject.SetActive(true);
        }

        public void MoveFrom(Vector3 pos3D, float offsetX = 0)
        {
            var gameSize = CameraUtils.GetGameSize();
            GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
            string uiUpperAreaTag = "LivePanel";
            var uiUpperArea = uiUpperAreaTag != string.Empty ? GameObject.FindGameObjectWithTag(uiUpperAreaTag) : null;

            var cam = UnityEngine.Camera.main;

            Vector3 moveToObjectPos = cam.WorldToScreenPoint(pos3D);
            // If no object has the "LivePanel" tag, the heart flies to the screen point made from
            // the game size's x and y.
            Vector3 endPos = uiUpperArea != null ? cam.WorldToScreenPoint(uiUpperArea.transform.position) : new Vector3(gameSize.x, gameSize.y, 0);
            RectTransform canvasRectTransform = mainCanvas.GetComponent<RectTransform>();

            var coinsScreenParent = mainCanvas.transform.Find("CoinScreenParent");
            // Passing false keeps the local values, so the local position set below is read in the
            // new parent's space. The heart goes under "CoinScreenParent" when the canvas has that
            // child, and straight under the canvas otherwise.
            transform.SetParent(!coinsScreenParent ? mainCanvas.transform : coinsScreenParent, false);

            Vector2 startAnchor = Vector2.zero;
            Vector2 endAnchor = Vector2.zero;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, moveToObjectPos, cam, out startAnchor);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, endPos, cam, out endAnchor);

            // Only the destination is shifted. With offsetX 20, the heart lands 20 canvas units to
            // the right of the panel.
            endAnchor += new Vector2(offsetX, 0);


            RectTransform rt = GetComponent<RectTransform>();
            // Scale and rotation are reset so that an object reused from the pool starts from a
            // known state.
            rt.localScale = Vector3.one;

            rt.localPosition = startAnchor;

            transform.localEulerAngles = Vector3.zero;
            // The callback runs first, and only then does the object go back to objectPool, once
            // the one-second move has finished.
            transform.DOLocalMove(endAnchor, 1).OnComplete(() => { if (onMoveComplete != null) onMoveComplete(); objectPool.Put(gameObject);});
        }
    }
}
