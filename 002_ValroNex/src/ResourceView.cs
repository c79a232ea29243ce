/*
 * Animated, pooled pickup view whose position, input handler and bounds come from curObject when
 * it is set. Start resolves dependencies and hashes the Jump1 to Jump4 states. Exiting any of
 * those states fires onCompleteJumping and the CompleteJumping event. Entering any reported state
 * returns the object to the pool and calls pickUp.
 */
using System;
using ValroNex.GameObjectPooling;

using UnityDI;
using UnityEngine;
using System.Collections;

using System.Linq;

public class ResourceView : ValroNex.BaseMonoBehaviour, StateReporter.IStateEnterHandler, StateReporter.IStateExitHandler
{
	[Dependency]
	protected GameObjectPool objectPool;

	public Vector3 Position
	{
		get
		{
			return curObject != null ? curObject.transform.position :  transform.position;
		}
	}

	public CoinInputHandler Input
	{
		get
		{
			return curObject != null ? curObject.GetComponent<CoinInputHandler>() : null;
		}
	}

	[SerializeField]
	protected Animator animator;

	[SerializeField]
	protected ParticleSystem[] particles;

	protected GameObject curObject;
	protected int value;
	public int Value
	{
		get
		{
			return value;
		}
	}

	protected int[] JumpingStatesHashes;
	public event Action CompleteJumping = ()=> {};
	public void Start()
	{
		BuildUp();

		SetHashes();
	}

	 void SetHashes()
	{
		// Slots 0 to 3 hold the hashes of Jump1 to Jump4.
		JumpingStatesHashes = new int[4];

		for(int i = 1; i < 5; i++)
		{
			JumpingStatesHashes[i - 1] = Animator.StringToHash("Jump" + i);
		}
	}

	public Bounds GetBounds()
	{
		if(curObject == null)
		{
			// Without an object or a renderer, a default Bounds with zero center and size is
			// returned.
			return new Bounds();
		}

		Renderer renderer = curObject.GetComponent<Renderer>();

		if(renderer == null)
		{
			return new Bounds();
		}

		return renderer.bounds;
	}

	protected bool isReady = false;
	protected Action pickUp;
	protected Action onCompleteJumping;

	public void RunPickAnimation()
	{
		// One-shot: isReady is cleared, so later calls do nothing until it is set again; the
		// Collect trigger fires after the frame ends.
		if(isReady)
		{
			isReady = false;
			StartCoroutine(PickAnim());
		}
	}

	IEnumerator PickAnim()
	{
		yield return new WaitForEndOfFrame();

        animator.SetTrigger("Collect");

	}

	public void PlayEffect(int effectIndex)
	{
		// Indices past the end are ignored; curObject must be set, since the effect is moved to
		// its position.
		if(particles != null && particles.Length > effectIndex)
		{
			if(particles[effectIndex] != null)
			{
				ParticleSystem ps = particles[effectIndex];
				ps.transform.position = curObject.transform.position;
				ps.Play(true);
			}
		}
	}

	#region StateReporter.IStateEnterHandler implementation
	public void OnStateEntered (int nameHash)
	{
		// Ignores nameHash: any state entry puts this game object back in the pool before pickUp
		// runs.
		objectPool.Put(gameObject);

		if(pickUp != null)
			pickUp();
	}
	#endregion
	#region StateReporter.IStateExitHandler implementation
	public void OnStateExited (int nameHash)
	{
		if(JumpingStatesHashes.Contains(nameHash))
		{
			if(onCompleteJumping != null)
				onCompleteJumping();

			CompleteJumping();
		}
	}
	#endregion
}
