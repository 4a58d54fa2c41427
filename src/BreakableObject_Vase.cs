/*
 * Breaks a vase once when it hits anything not tagged Carpet fast enough. The intact mesh is
 * hidden and the broken-mesh object shown, a sound plays, and one unit of noise goes to the
 * GameManager meter.
 */
using UnityEngine;

public class BreakableObject_Vase : MonoBehaviour
{
    /// <summary>
    /// Static, so one value applies to every vase; it is compared against this vase's own rigidbody
    /// speed, not the relative impact speed.
    /// </summary>
    public static float MinVelocityToBreak = 2f;
    public GameObject BrokenMesh;
    
    private MeshRenderer _defaultMesh;
    private Rigidbody _rigidbody;
    private AudioSource _audioSource;
    
    private bool _isBroken;

    void Awake()
    {
        _defaultMesh = GetComponent<MeshRenderer>();
        _rigidbody = GetComponent<Rigidbody>();
        _audioSource = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag != "Carpet" && !_isBroken)
        {
            if ( _rigidbody.velocity.magnitude >= MinVelocityToBreak)
            {
                _defaultMesh.enabled = false;
                BrokenMesh.SetActive(true);
                _audioSource.Play();
                GameManager.Instance.AddNoiseToMeter(1f);

                _isBroken = true;
            }
        }
    }
}
