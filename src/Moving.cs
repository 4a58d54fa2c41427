/*
 * Moves a rigidbody head with a chain of bone transforms trailing behind it. Start collects the
 * bones and their starting poses, then tweens to a start point. Update runs MoveFront when front
 * is set, and AchterKant otherwise. MoveFront steers with the horizontal axis, with an optional
 * pulsing speed, and has the camera follow. PosTest shifts the stored poses down the chain once
 * the head has moved far enough.
 */
using System.Collections.Generic;
using UnityEngine;

public class Moving : MonoBehaviour
{
    public Rigidbody RB3D;
    public float speed = 10f;
    public float turnSpeed = 50f;
    public float updateSpeed = 1f;
    public float bonesSpeed = 0.5f;

    public bool UseSinMovement;

    public float MoveSinAmplitude = 4;
    public float MoveSinSpeed = 4;

    public float CameraLerp = 0.2f;

    public Vector3 CameraOffset = new Vector3(0, 8, 8);

    public Transform PositionToTweenAtStart;

    public Transform BonesParent;

    public Camera PlayerCamera;
    
    Vector3 movement;
    Vector3 rotation;

    public bool goBack;
    public bool front;

    /// <summary>
    /// bones, pos and rot are parallel lists: pos[i] and rot[i] hold the pose that bones[i] is
    /// given.
    /// </summary>
    public List<Transform> bones;
    public List<Vector3> pos;
    public List<Quaternion> rot;

    private float _rotationAngle;
    private float _moveSinAngle;
    private bool _isTweening;

    // Start is called before the first frame update
    void Start()
    {
        RB3D = GetComponent<Rigidbody>();
        var ar = BonesParent.GetComponentsInChildren<Transform>();
        // Starts at 1 because GetComponentsInChildren lists BonesParent itself first; after the
        // reverse, the last-listed descendant sits at index 0.
        for (int i = 1; i < ar.Length; i++)
        {
            bones.Add(ar[i]);
        }
        bones.Reverse();
        

        for (int i = 0; i < bones.Count; i++)
        {
            pos.Add(bones[i].position);
            rot.Add(bones[i].rotation);
        }

        _isTweening = true;
        LeanTween.move(gameObject, PositionToTweenAtStart.position, 1).setOnComplete(OnTweenComplete);
    }

    // Update is called once per frame
    void Update()
    {
        if (front)
        {
            MoveFront();
        }
        else
        {
            AchterKant();
        }

    }

    void Voorkant()
    {
        movement = new Vector3(0, -Input.GetAxisRaw("Vertical"), 0);
        rotation = new Vector3(0, 0, -Input.GetAxisRaw("Horizontal"));

        if (!goBack)
        {
            transform.Translate(movement * speed * Time.deltaTime);
            transform.Rotate(rotation * turnSpeed * Time.deltaTime);
        }

        if (Input.GetButtonDown("Jump"))
        {
            RB3D.isKinematic = false;
            goBack = true;
        }
    }

    /// <summary>
    /// Once Jump sets goBack, the object keeps translating along its local up axis every frame.
    /// </summary>
    void AchterKant()
    {
        if(transform.localPosition.z > -7)
        {
            print("lets end this");
        }
        else
        {
            print("lets not");
        }
        if (Input.GetButtonDown("Jump"))
        {
            RB3D.isKinematic = true;
            goBack = true;
        }

        if (goBack)
        {
            transform.Translate(Vector3.up * speed * Time.deltaTime);
        }
    }

    void Voorkant1()
    {
        movement = transform.up * -Input.GetAxisRaw("Vertical");
        rotation = new Vector3(0, 0, -Input.GetAxisRaw("Horizontal"));
        

        if (!goBack)
        {
            var speedVector = movement * speed * Time.deltaTime;
            RB3D.velocity = new Vector3(speedVector.x, RB3D.velocity.y, speedVector.z);
            transform.Rotate(rotation * turnSpeed * Time.deltaTime);
        }

        if (Input.GetButtonDown("Jump"))
        {
            RB3D.isKinematic = false;
            goBack = true;
        }

        PosTest();
    }

    void MoveFront()
    {
        _rotationAngle += Input.GetAxisRaw("Horizontal") * turnSpeed * Time.deltaTime;
        _moveSinAngle += Time.deltaTime;
        transform.rotation = Quaternion.Euler(90, 180 + _rotationAngle * Mathf.Rad2Deg, 0);

        if (!_isTweening)
        {
            // MoveSinAmplitude * |sin(t * MoveSinSpeed)| pulses between 0 and the amplitude. With
            // 4 and 4, movement peaks at 4 times speed every pi/4, about 0.79 s.
            float multiplier = UseSinMovement ? MoveSinAmplitude * Mathf.Abs(Mathf.Sin(_moveSinAngle * MoveSinSpeed)) : 1;

            // Only X and Z are set; Y is kept so gravity still applies.
            RB3D.velocity = new Vector3(multiplier * Mathf.Sin(_rotationAngle) * speed, RB3D.velocity.y, multiplier * Mathf.Cos(_rotationAngle) * speed);

            var magnitude = new Vector2(CameraOffset.x, CameraOffset.z).magnitude;
            var forward = new Vector3(Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad) * magnitude, CameraOffset.y, Mathf.Cos(transform.eulerAngles.y * Mathf.Deg2Rad) * magnitude);

            PlayerCamera.transform.position = Vector3.Lerp(PlayerCamera.transform.position, transform.position + forward, CameraLerp * Time.deltaTime * 60);
            var newRot = Quaternion.Euler(135, transform.eulerAngles.y, -180);
            PlayerCamera.transform.rotation = Quaternion.Lerp(PlayerCamera.transform.rotation, newRot, CameraLerp * Time.deltaTime * 60);
        }

        PosTest();
    }

    void PosTest()
    {
        // Pins bones[1] and slot 0 to the head every frame; this needs at least three bones.
        bones[1].position = pos[0] = transform.position;
        bones[1].rotation = rot[0] = transform.rotation;
        // When the head is more than updateSpeed from pos[2], a midpoint between bones[2] and the
        // head is inserted at index 2 and the last slot is dropped. The lists keep their length,
        // and each bone from 3 on takes the earlier pose of the bone before it. Example: with
        // updateSpeed 1, a gap of 1.2 triggers one shift.
        if (Vector3.Distance(bones[1].position, pos[2]) > updateSpeed)
        {
            pos.Insert(2, Vector3.Lerp(bones[2].position, bones[1].position, 0.5f));
            pos.RemoveAt(pos.Count - 1);
            rot.Insert(2, bones[1].rotation);
            rot.RemoveAt(rot.Count - 1);
            for (int i = 2; i < bones.Count; i++)
            {
                bones[i].position = pos[i];
                bones[i].rotation = rot[i];
            }
        }
    }

    public void GrabPerson(Transform person)
    {
        _isTweening = true;
        person.gameObject.GetComponent<AudioSource>().Play();
        RB3D.velocity = Vector3.zero;
        // LeanTween moves toward the person's Transform, taking 0.2 s when deltaTime is 1/60;
        // OnTweenComplete then lets MoveFront set velocity again.
        LeanTween.move(gameObject, person, 0.2f * Time.deltaTime * 60).setOnComplete(OnTweenComplete);
    }

    void OnTweenComplete()
    {
        _isTweening = false;
    }
}
