/*
 * Destroys its own object once its particle system's duration has elapsed, counted from Start.
 */
using UnityEngine;

public class ParticleDestroyer : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, GetComponent<ParticleSystem>().duration);
    }
}
