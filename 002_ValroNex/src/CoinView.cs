/*
 * Configures a falling reward pickup. FallTo records the pickup's type, value and callbacks, shows
 * only the child object for that type, and restarts the animator from its Start state. The pickup
 * is placed at the emission point plus a random ground offset chosen by OffsetType, then rotated,
 * scaled and given an animation State index. Coin, experience, diamond, reward box and six booster
 * types each have their own serialized object.
 */
using System;
using UnityEngine;
using ValroNex.Farm.MapObjects;
using Random = UnityEngine.Random;

public class CoinView : ResourceView
{
	[SerializeField] GameObject CoinObject;
	[SerializeField] GameObject ExpaObject;
	[SerializeField] GameObject DiamondObject;
	[SerializeField] GameObject RewardBoxObject;
	[SerializeField] GameObject BoosterDeleteChipsObject;
	[SerializeField] GameObject BoosterSwapChipsObject;
	[SerializeField] GameObject BoosterColorBombObject;
	[SerializeField] GameObject BoosterThreeLinesObject;
	[SerializeField] GameObject BoosterThreeBombObject;
	[SerializeField] GameObject BoosterThreeColorBombObject;

	public CoinType CurCoinType {get{return curCoinType;}}
	
	[SerializeField] CoinType curCoinType = CoinType.Coin;

    /// <summary>
    /// These numeric values are not read in the shown code; only the switch in FallTo reads
    /// OffsetType, and None leaves the offset at zero.
    /// </summary>
    public enum OffsetType
    {
	    None = 0,
        Small = 10,
        Middle = 15,
        Big = 20
    }

	public enum CoinType
	{
		Coin=0,
		Expa=1,
		Diamonds=2,
		RewardBox=3,		
		
		Booster_DeleteChips = 20, //Ластик
		Booster_SwapShips = 21, //Обмен местами чипов
		Booster_ColorBomb = 22, //Цветовая бомба
		Booster_ThreeLines = 23, //3 линии
		Booster_ThreeBomb = 24, //3 бомбы
		Booster_ThreeColorBomb = 25, //3 цветовые бомбы
		

	}
	
	public void FallTo(CoinType coinType, int value, Vector3 emissionPosition, Vector3 rotation, Action pickUp, float scaleFactor = 1f, OffsetType offset = OffsetType.Small, int animIndex = 0, Action onCompleteJumping = null)
	{
		this.value = value;
		curCoinType = coinType;

		// A value outside the ten named types leaves curObject as it was, and the SetActive calls
		// below then hide every object.
		switch(coinType)
		{
			case CoinType.Coin: curObject = CoinObject; break;
			case CoinType.Expa: curObject = ExpaObject; break;
			case CoinType.Diamonds: curObject = DiamondObject; break;
			case CoinType.RewardBox: curObject = RewardBoxObject; break;
			case CoinType.Booster_DeleteChips: curObject = BoosterDeleteChipsObject; break;
			case CoinType.Booster_SwapShips: curObject = BoosterSwapChipsObject; break;
			case CoinType.Booster_ColorBomb: curObject = BoosterColorBombObject; break;
			case CoinType.Booster_ThreeLines: curObject = BoosterThreeLinesObject; break;
			case CoinType.Booster_ThreeBomb: curObject = BoosterThreeBombObject; break;
			case CoinType.Booster_ThreeColorBomb: curObject = BoosterThreeColorBombObject; break;
		}
		
		CoinObject.SetActive(coinType == CoinType.Coin);
		ExpaObject.SetActive(coinType == CoinType.Expa);
		DiamondObject.SetActive(coinType == CoinType.Diamonds);
        RewardBoxObject.SetActive(coinType == CoinType.RewardBox);
		BoosterDeleteChipsObject.SetActive(coinType == CoinType.Booster_DeleteChips);
		BoosterSwapChipsObject.SetActive(coinType == CoinType.Booster_SwapShips);
		BoosterColorBombObject.SetActive(coinType == CoinType.Booster_ColorBomb);
		BoosterThreeLinesObject.SetActive(coinType == CoinType.Booster_ThreeLines);
		BoosterThreeBombObject.SetActive(coinType == CoinType.Booster_ThreeBomb);
		BoosterThreeColorBombObject.SetActive(coinType == CoinType.Booster_ThreeColorBomb);

		// Stopping coroutines and then disabling, enabling and rebinding the animator clears what
		// a previous call left running, so each call starts from the animator's default state.
		StopAllCoroutines();
		isReady = true;
		this.pickUp = pickUp;
		this.onCompleteJumping = onCompleteJumping;
		animator.enabled = false;
		animator.enabled  = true;
		animator.Rebind();

	    var offsetX = 0f;
	    var offsetZ = 0f;
	    switch (offset)
	    {
	        case OffsetType.Small:
	            offsetX = Random.Range(-1f, 1f);
	            offsetZ = Random.Range(-1f, 1f);
	            break;
	        case OffsetType.Middle:
	            offsetX = Random.Range(-3f, 3f);
	            offsetZ = Random.Range(-3f, 3f);
	            break;
            case OffsetType.Big:
                // Big is asymmetric: X stays within [-1, -0.5] and Z within [-1, 5.5], which
                // shifts the pickup mostly toward positive Z.
                offsetX = Random.Range(-1f, -.5f);
                offsetZ = Random.Range(-1f, 5.5f);
                break;
        }
		var localEulerAngles = rotation;
		transform.position = emissionPosition + new Vector3(offsetX, 0f, offsetZ);
		transform.eulerAngles = localEulerAngles;
		// This multiplies the current scale, so two calls with factor 2 leave the pickup at four
		// times its starting size.
		transform.localScale = transform.localScale * scaleFactor;		
        animator.Play("Start");
        // An animIndex of 0 picks a random State from 1 to 3, since int Range excludes its upper
        // bound.
        animator.SetInteger("State", animIndex != 0 ? animIndex: Random.Range(1, 4));
    }

}
