/*
 * Drives a blocker's cell visuals from a Match3.Blocker. Init picks an animator state from the
 * blocker's Value, preferring the chip variant when the blocker holds a chip, and caches the FX
 * entries for that value. The Animator is switched on only around animation work and disabled
 * again after a delay, unless showIdle is set. Awake snapshots which child sprites start active
 * and where the active ones sit, and Reset replays that snapshot whenever the object enters or
 * leaves the pool. Damage prefers a per-value "Hit" particle and falls back to every child
 * particle system.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Discord;
using ValroNex.Extensions;

namespace ValroNex.Match3.View.Cell
{
	using GameObjectPooling;
	
	public class BlockerComponent : BaseMonoBehaviour, CellComponent, PooledObject, CellAnimHandler
	{
        private Animator animator;
	    private SpriteRenderer[] activeSprites;
	    /// <summary>
	    /// Local positions of activeSprites, at the same index, taken in Awake so Reset can put
	    /// moved sprites back.
	    /// </summary>
	    private Vector3[] activeSpritesLocs;
        private SpriteRenderer[] inactiveSprites;
        private ParticleSystem[] particles;
        private LightOut[] lightOuts;

	    [SerializeField]
	    private CellAnimState[] chiplessStates;
        [SerializeField]
        private CellAnimState[] chipStates;

        [SerializeField]
        private List<CellFXState> fxStates;

        [SerializeField]
        private bool showIdle = false;

        private bool hasChip = false;
        /// <summary>
        /// Null until Init runs and possibly empty afterwards; PlayFxByLevel falls back to the
        /// generic particles in both cases.
        /// </summary>
        private List<CellFXState> currentFxStates;

        private void Awake()
	    {
            animator = GetComponentInChildren<Animator>();

	        // Passing true includes inactive children, so sprites hidden in the prefab are found
	        // and grouped rather than skipped.
	        var sprites = GetComponentsInChildren<SpriteRenderer>(true);
	        var activeIndices = new List<int>();
            var inactiveIndices = new List<int>();
	        for (int i = 0; i < sprites.Length; i++)
	        {
	            // Grouping uses each sprite's own activeSelf at Awake; e.g. children A active, B
	            // inactive, C active give activeSprites [A, C] and inactiveSprites [B], the layout
	            // Reset restores.
	            var isActive = sprites[i].gameObject.activeSelf;
	            if (isActive) activeIndices.Add(i);
                else inactiveIndices.Add(i);
	        }

	        activeSprites = new SpriteRenderer[activeIndices.Count];
	        activeSpritesLocs = new Vector3[activeIndices.Count];
	        for (int i = 0; i < activeIndices.Count; i++)
	        {
	            activeSprites[i] = sprites[activeIndices[i]];
                activeSpritesLocs[i] = activeSprites[i].transform.localPosition;
	        }
	        inactiveSprites = new SpriteRenderer[inactiveIndices.Count];
            for (int i = 0; i < inactiveIndices.Count; i++)
            {
                inactiveSprites[i] = sprites[inactiveIndices[i]];
            }

            particles = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; i++)
            {
                // Particles start hidden; PlayParticle is the path that shows them.
                particles[i].gameObject.SetActive(false);
            }

            lightOuts = GetComponentsInChildren<LightOut>(true);
        }

	    public void Init(Match3.Blocker blocker)
	    {
            hasChip = blocker.HasChip;
            // The animator may have been left disabled by an earlier TurnOffAnim, so it is enabled
            // before parameters are set and the state is played.
            TurnOnAnim();
	        animator.SetBool("Chip", hasChip);
            CellAnimState animState = null;
	        // Example: a chip-holding blocker with Value 2 and no Value 2 entry in chipStates
	        // falls through to the Value 2 entry of chiplessStates; only if both miss does the
	        // Check below report it.
	        if (hasChip) animState = chipStates.FirstOrDefault(x => x.Value == blocker.Value);
            if (animState == null) animState = chiplessStates.FirstOrDefault(x => x.Value == blocker.Value);
	        Check.NotNull(animState, "Can't initialize blocker {0}", blocker);
            Check.False(string.IsNullOrEmpty(animState.State), "Empty state for blocker {0}", blocker);
            animator.Play(animState.State);
	        if (!showIdle) TurnOffAnim(0.1f);

            currentFxStates = fxStates.FindAll(x => x.Value == blocker.Value);
        }

        

        public void Initialize(Match3.Cell cell)
		{
		}

	    public void Deinitialize()
	    {
	    }

		public void ShowHint()
		{
            TurnOnAnim();
            // The animator stays enabled while the hint is shown; HideHint disables it right after
            // clearing the flag, without a delay.
            animator.SetBool("Hint", true);
		}

        public void HideHint()
        {
            animator.SetBool("Hint", false);
            TurnOffAnim();
        }

        public void OnGetFromObjectPool()
		{
			// Reset runs on both pool transitions, so a blocker is restored on reuse as well as on
			// return.
			Reset();
		}

		public void OnPutIntoObjectPool()
		{
			Reset();
		}

		private void Reset()
		{
            TurnOnAnim();
            // Rebind returns the animator to its default state, dropping parameters and the pose
            // left by earlier Play calls or triggers.
            animator.Rebind();

            var zeroQuat = Quaternion.Euler(Vector3.zero);
		    for (int i = 0; i < activeSprites.Length; i++)
		    {
		        activeSprites[i].color = Color.white;
                // Sprites active in the prefab are re-enabled and moved back to their Awake
                // positions, undoing hiding or movement done by animations.
                activeSprites[i].gameObject.SetActive(true);
                activeSprites[i].transform.localPosition = activeSpritesLocs[i];
                activeSprites[i].transform.localRotation = zeroQuat;
		        activeSprites[i].transform.localScale = Vector3.one;
		    }
            for (int i = 0; i < inactiveSprites.Length; i++)
		    {
                inactiveSprites[i].color = Color.white;
                // Sprites hidden in the prefab are hidden again, with colour, rotation and scale
                // reset.
                inactiveSprites[i].gameObject.SetActive(false);
                inactiveSprites[i].transform.localRotation = zeroQuat;
                inactiveSprites[i].transform.localScale = Vector3.one;
            }
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Stop();
                particles[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < lightOuts.Length; i++)
		    {
		        lightOuts[i].ResetValue();
		    }
        }

        public void Spawn()
        {
            animator.SetTrigger("Spawn");
            for (var i = 0; i < particles.Length; i++)
            {
                PlayParticle(particles[i], 1);
            }
        }

        public void Damage(float time)
	    {
            TurnOnAnim();
            animator.SetTrigger("Hit");
            // If a "Hit" entry exists for this blocker's Value, only its particle plays; otherwise
            // the lambda plays every child particle with the same time.
            PlayFxByLevel("Hit", time, () =>
            {
                for (var i = 0; i < particles.Length; i++)
                {
                    PlayParticle(particles[i], time);
                }
            });
            // The animator stays on for time seconds so the Hit trigger can play out before it is
            // disabled.
            TurnOffAnim(time);
	    }

        private void PlayFxByLevel(string type, float time, System.Action onFailed)
	    {
            if (currentFxStates != null)
            {
                // When several entries share a Type, only the first is used.
                var currentFxState = currentFxStates.Find(x => x.Type.Equals(type));
                if (currentFxState != null)
                {
                    PlayParticle(currentFxState.Particle, time);
                    return;
                }
            }
            onFailed();
	    }

	    private void PlayParticle(ParticleSystem fx, float time)
	    {
	        fx.PlaySwitching(this, time, null, null);
	    }

        public void Destroy()
        {
        }

        public void UpdateBlocker(Match3.Cell cell)
	    {
            if (cell.Blocker.Value == 0)
            {
                Destroy();
            }
        }

        private void TurnOnAnim()
        {
            animator.enabled = true;
        }

        private void TurnOffAnim()
        {
            animator.enabled = false;
        }

        private void TurnOffAnim(float delay)
        {
            DoAfterDelay(delay, TurnOffAnim);
        }
    }

	[System.Serializable]
    public class CellAnimState
	{
        [SerializeField]
	    private int value;
        public int Value
        {
            get { return value; }
        }

        [SerializeField]
        private string state;
        public string State
        {
            get { return state; }
        }
    }

    [System.Serializable]
    public class CellFXState
    {
        [SerializeField]
        private string type;
        public string Type
        {
            get { return type; }
        }

        [SerializeField]
        private int value;
        public int Value
        {
            get { return value; }
        }

        [SerializeField]
        private ParticleSystem particle;
        public ParticleSystem Particle
        {
            get { return particle; }
        }
    }
}
