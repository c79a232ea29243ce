/*
 * Drives the barrier visual on a chip. Init picks the Animator state that matches the barrier's
 * value, Hit fires the "Hit" trigger and plays the child particles, and the fall methods set the
 * "Fall" bool. Particles and LightOut children are collected once in Awake. Reset rebinds the
 * Animator, stops and hides the particles and resets the LightOuts, and it runs both when the
 * object is taken from the pool and when it is put back.
 */
using System.Linq;
using ValroNex.Extensions;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.View.Cell;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class BaseBarrierComponent : BaseMonoBehaviour, BarrierComponent, PooledObject
    {
        [Dependency] protected GameObjectPool objectPool;
        [GetComponentInChildren] protected Animator animator;
        [SerializeField] protected CellAnimState[] states;
        private ParticleSystem[] particles;

        private LightOut[] lightOuts;

        private void Awake()
        {
            BuildUp();
            // Without includeInactive, children whose objects are inactive at Awake are left out
            // of both arrays, so Reset and Hit never reach them.
            particles = GetComponentsInChildren<ParticleSystem>();
            lightOuts = GetComponentsInChildren<LightOut>();

            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].gameObject.SetActive(false);
            }
        }

        public void Init(Barrier barrier)
        {
            // The first state whose Value equals the barrier's is used. With no match, the
            // Animator stays in whatever state it is already in.
            CellAnimState state = states.FirstOrDefault(x => x.Value == barrier.Value);

            if (state != null)
            {
                animator.Play(state.State);
            }
        }


        public void OnGetFromObjectPool()
        {
            Reset();
        }

        public void OnPutIntoObjectPool()
        {
            Reset();
        }

        public void Reset()
        {
            animator.Rebind();

            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].Stop();
                particles[i].gameObject.SetActive(false);
            }


            for (int i = 0; i < lightOuts.Length; ++i)
            {
                lightOuts[i].ResetValue();
            }
        }

        public void Hit(Barrier newBarrier)
        {
            animator.SetTrigger("Hit");
            
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].PlayAutoSwitching(this);
            }
        }

        public void StartFall()
        {
            animator.SetBool("Fall", true);
        }

        public void FinishFall()
        {
            animator.SetBool("Fall", false);
        }

        GameObject BarrierComponent.gameObject
        {
            get { return base.gameObject; }
        }
    }
}
