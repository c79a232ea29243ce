/*
 * Shows a crash tile. Init plays the Animator state whose entry matches the tile's Value, and
 * Damage fires the Hit trigger and the child emitter. Both switch the Animator off again after
 * delay seconds, and the emitter is hidden the same delay after its latest Play. Pool callbacks
 * rebind the Animator on reuse, and on return they re-enable the sprites and hide the emitter.
 */
using UnityEngine;
using System.Linq;
using Discord;

namespace ValroNex.Match3.View.Cell
{
	using GameObjectPooling;
	
	public class CrashTileComponent : BaseMonoBehaviour, CellComponent, PooledObject
	{
		private Animator animator;
        private ParticleSystem emitter;
        private SpriteRenderer[] sprites;
		[SerializeField]
		private CellAnimState[] states;
        private Coroutine destroyDelay;
        [SerializeField]
        private float delay;

        private void Awake()
        {
            // BuildUp runs before the components are cached.
            BuildUp();
            animator = GetComponentInChildren<Animator>();
            emitter = GetComponentInChildren<ParticleSystem>();
            // Without the includeInactive flag, only children active at Awake are collected, so
            // sprites hidden then are left out of the restore in OnPutIntoObjectPool.
            sprites = GetComponentsInChildren<SpriteRenderer>();
            emitter.gameObject.SetActive(false);
        }
		
        public void Initialize(Match3.Cell cell)
		{
		}

		public void Init(CrashTile tile)
		{
			var animState = states.FirstOrDefault(x => x.Value == tile.Value);
			Check.NotNull(animState, "Can't initialize crash tile with {0} tile", tile);
			Check.False(string.IsNullOrEmpty(animState.State), "Selected state name is null");
			TurnOnAnim();
			animator.Play(animState.State);
			TurnOffAnim(true);
		}

		public void Deinitialize()
		{
            Destroy();
		}

        public void Damage()
	    {
            TurnOnAnim();
            animator.SetTrigger("Hit");
            PlayEmitter();
            TurnOffAnim(true);
	    }

        public void UpdateTile(Match3.Cell cell)
	    {
	        if (cell.CrashTile.Value != 0) return;
            Destroy();
	    }

        private void Destroy() { }

        public void OnGetFromObjectPool()
		{
            animator.Rebind();
        }

		public void OnPutIntoObjectPool()
		{
            TurnOnAnim();
            for (var i = 0; i < sprites.Length; i++)
		    {
                sprites[i].gameObject.SetActive(true);
		        sprites[i].transform.localScale = Vector3.one;
                sprites[i].color = Color.white;
            }
            emitter.gameObject.SetActive(false);
        }

	    private void PlayEmitter()
	    {
	        emitter.gameObject.SetActive(true);
	        emitter.Play();
	        // Restarting the hide timer keeps the emitter visible for the full delay after the
	        // latest hit; with delay 1 and hits at 0 and 0.6 seconds, it hides at 1.6 rather than
	        // 1.0.
	        if (destroyDelay != null) StopCoroutine(destroyDelay);
	        destroyDelay = DoAfterDelay(delay, () => emitter.gameObject.SetActive(false));
	    }

        private void TurnOnAnim()
        {
            animator.enabled = true;
        }

        private void TurnOffAnim(bool delayed = false)
        {
            if (delayed)
            {
                // Uses the same delay field that times the emitter, so animation and emitter are
                // switched off together.
                DoAfterDelay(delay, () => animator.enabled = false);
            }
            else
            {
                animator.enabled = false;
            }
        }
	}
}
