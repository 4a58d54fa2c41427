/*
 * Adds one unit of noise, and plays its sound if it has an AudioSource, whenever something tagged
 * Carpet collides with it.
 */
using UnityEngine;

public class HitableObject : MonoBehaviour
{
    private AudioSource _audioSource;

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Carpet"))
        {
            GameManager.Instance.AddNoiseToMeter(1f);
            if (_audioSource != null)
            {
                _audioSource.Play();
            }
        }
    }
}
