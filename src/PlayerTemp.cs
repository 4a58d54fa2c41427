/*
 * Moves a rigidbody player by velocity changes and applies its own gravity. It also keeps a noise
 * level that drops by one after each noiseLimitTimer seconds without a new increase. Both run
 * every physics step.
 */
using UnityEngine;

public class PlayerTemp : MonoBehaviour
{
    public float MaxNoiseLevel = 3;
    public float NoiseLevel;

    float moveSpeed = 10;
    float noiseLimitTimer = 10;

    float maxVelocityChange = 10;
    float gravity = 10;

    bool gameover = false;

    float timer;

    private Transform _playerTransform;
    private Rigidbody _rigidbody;

    void Start()
    {
        _playerTransform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody>();

        // Built-in gravity is off; the force in UpdateMovement replaces it.
        _rigidbody.useGravity = false;
        _rigidbody.freezeRotation = true;
    }

    void FixedUpdate()
    {
        UpdateMovement();
        UpdateNoiseLevels();
    }

    public void IncreaseNoiseLevel()
    {
        NoiseLevel++;
        timer = 0;

        print("Player Noise level increased to " + NoiseLevel + "!");

    }

    public void DecreaseNoiseLevel()
    {
        NoiseLevel--;
        print("Player Noise level decreased to " + NoiseLevel + "!");

    }

    private void UpdateMovement()
    {
        // Turns by the Horizontal axis value, in degrees per physics step.
        _playerTransform.Rotate(0, Input.GetAxis("Horizontal"), 0);
        Vector3 targetVelocity = new Vector3(0, 0, Input.GetAxis("Vertical"));
        targetVelocity = _playerTransform.TransformDirection(targetVelocity);
        targetVelocity *= moveSpeed;

        Vector3 velocity = _rigidbody.velocity;
        // Only X and Z are corrected, each clamped to ±maxVelocityChange. VelocityChange ignores
        // mass, so from rest with Vertical at 1 the needed 10 is reached in one step.
        Vector3 velocityChange = (targetVelocity - velocity);
        velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
        velocityChange.y = 0;
        velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
        _rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);

        // Scaling the force by mass gives an acceleration of gravity whatever the mass.
        _rigidbody.AddForce(new Vector3(0, -gravity * _rigidbody.mass, 0));
    }

    private void UpdateNoiseLevels()
    {
        if (NoiseLevel > MaxNoiseLevel)
        {
            gameover = true;
        }

        if (NoiseLevel > 0)
        {
            // Each increase resets timer, so with noiseLimitTimer 10 the level falls by one per 10
            // s of quiet.
            timer += Time.deltaTime;
            if (timer > noiseLimitTimer)
            {
                DecreaseNoiseLevel();
                timer = 0;
            }
        }
    }
}
