/*
 * Shows one reward icon chosen by type and flies it across the main canvas from a world position
 * to the matching HUD element, then returns the object to the pool. Init must run first: it
 * injects dependencies, stores the completion callback and records the type that MoveFrom later
 * uses to pick the target tag. MoveFrom projects both world points through the main camera to
 * screen points, converts those into canvas-local points, and tweens between them over one second.
 */
using System;
using DG.Tweening;
using ValroNex.GameObjectPooling;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.UI
{
    public class CoinScreenView : BaseMonoBehaviour
    {
#pragma warning disable 0649
        [Dependency] protected GameObjectPool objectPool;

        private bool _inited;

        [SerializeField] private GameObject coinObject;
        [SerializeField] private GameObject expaObject;
        [SerializeField] private GameObject diamondObject;
        
        
        [SerializeField] private GameObject boosterDeleteChipsObject;
        [SerializeField] private GameObject boosterSwapChipsObject;
        [SerializeField] private GameObject boosterColorBombObject;
        [SerializeField] private GameObject boosterThreeLinesObject;
        [SerializeField] private GameObject boosterThreeBombObject;
        [SerializeField] private GameObject boosterThreeColorBombObject;

#pragma warning restore 0649

        private CoinView.CoinType currentType;
        private Action onMoveComplete;

        public void Init(CoinView.CoinType coinType, Action onMoveComplete = null)
        {
            BuildUp();
            
            this.onMoveComplete = onMoveComplete;
            currentType = coinType;
            // Exactly one icon stays active, the one whose type equals coinType; a type outside
            // these nine leaves them all hidden.
            coinObject.SetActive(coinType == CoinView.CoinType.Coin);
            expaObject.SetActive(coinType == CoinView.CoinType.Expa);
            diamondObject.SetActive(coinType == CoinView.CoinType.Diamonds);
            
			boosterDeleteChipsObject.SetActive(coinType==CoinView.CoinType.Booster_DeleteChips);
			boosterSwapChipsObject.SetActive(coinType==CoinView.CoinType.Booster_SwapShips);
			boosterColorBombObject.SetActive(coinType==CoinView.CoinType.Booster_ColorBomb);
			boosterThreeLinesObject.SetActive(coinType==CoinView.CoinType.Booster_ThreeLines);
			boosterThreeBombObject.SetActive(coinType==CoinView.CoinType.Booster_ThreeBomb);
			boosterThreeColorBombObject.SetActive(coinType==CoinView.CoinType.Booster_ThreeColorBomb);
        }

        public void MoveFrom(Vector3 coin3DPos, Vector2 screenSpaceOffset)
        {
            var gameSize = CameraUtils.GetGameSize();

            // The canvas is looked up by tag on every call, and its RectTransform is the space
            // both points are converted into.
            var canvasObject = GameObject.FindGameObjectWithTag("MainCanvas");

			// Stays empty for a type without a case, which makes receiveObject null and sends the
			// icon to the fallback point below.
			string receiverObjectTag=string.Empty;
			switch(currentType){
				case CoinView.CoinType.Coin:
					receiverObjectTag="CoinsPanel"; break;
				case CoinView.CoinType.Expa:
					receiverObjectTag="ExpaPanel"; break;
				case CoinView.CoinType.Diamonds:
					receiverObjectTag="DiamondsPanel"; break;
				case CoinView.CoinType.Booster_DeleteChips:
				case CoinView.CoinType.Booster_SwapShips:
				case CoinView.CoinType.Booster_ColorBomb:
				case CoinView.CoinType.Booster_ThreeLines:
				case CoinView.CoinType.Booster_ThreeBomb:
				case CoinView.CoinType.Booster_ThreeColorBomb:
					// All six booster types share the single Match3Btn target.
					receiverObjectTag="Match3Btn"; break;
			}

            var receiveObject = receiverObjectTag == string.Empty ? null : GameObject.FindGameObjectWithTag(receiverObjectTag);

            var mainCamera = UnityEngine.Camera.main;
            var coinSpaceScreenPoint = mainCamera.WorldToScreenPoint(coin3DPos);
            // Without a receiver, the target is the screen point (gameSize.x, gameSize.y) taken
            // from CameraUtils.GetGameSize.
            var receiverSpaceScreenPoint = receiveObject != null ? mainCamera.WorldToScreenPoint(receiveObject.transform.position) : new Vector3(gameSize.x, gameSize.y, 0);

            var mainCanvasRectTransform = canvasObject.GetComponent<RectTransform>();
            var screenSpaceCanvas = canvasObject.transform.Find("CoinScreenParent");

            // Passing false keeps the object's local values instead of its world placement; scale
            // and rotation are then reset to identity explicitly.
            transform.SetParent(screenSpaceCanvas == null ? canvasObject.transform : screenSpaceCanvas, false);

            var pos = Vector2.zero;
            var localPos = Vector2.zero;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvasRectTransform, coinSpaceScreenPoint, mainCamera, out pos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvasRectTransform, receiverSpaceScreenPoint, mainCamera, out localPos);
            // The offset is added in canvas-local units after conversion, so (0, 20) lands the
            // icon 20 units above the receiver's point.
            localPos += screenSpaceOffset;

            var rect = GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
            rect.localPosition = pos;
            
            transform.localEulerAngles = Vector3.zero;
            // The optional callback runs before the object is put back into objectPool.
            transform.DOLocalMove(localPos, 1.0f).OnComplete(() =>
                {
                    if (onMoveComplete != null)
                        onMoveComplete();
                    objectPool.Put(gameObject);
                });
        }
    }
}
