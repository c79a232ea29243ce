/*
 * Starts the referenced particle system whenever PlayFX is invoked.
 */
using UnityEngine;

public class FxPlayStart : MonoBehaviour
{
    [SerializeField] private ParticleSystem ps;

    void PlayFX()
    {
        ps.Play();
    }
}
