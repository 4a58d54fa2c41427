/*
 * Drives the player carpet and the trail it leaves. After an opening tween it steers with the
 * horizontal axis, records a CarpetPoint each physics step, and has CarpetRenderer rebuild the
 * strip from that list. GrabPerson tweens onto a person, then DragBack parents them and switches
 * to a rewind that walks back along the recorded points, deleting them, until none are left and
 * the game ends. The flags _isTweening and _isDraggingBack choose which of the three FixedUpdate
 * branches runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Carpet : MonoBehaviour
{
    public CarpetRenderer Renderer;
    public Camera PlayerCamera;
    public Vector3 CameraOffset;
    public Transform PositionToTweenAtStart;
    
    public float MovementSpeed = 20;
    public float TurnSpeed = 4;
    
    public float CameraLerp = 0.1f;
    
    private Rigidbody _rigidbody;
    private Collider _collider;

    private float _rotationAngle;

    private List<CarpetPoint> points = new List<CarpetPoint>();
    private bool _isTweening;

    private bool _isDraggingBack;

    private Transform _personToGrab;

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _collider = GetComponent<Collider>();

        // Two identical seed points give the renderer one filled quad before any movement: two
        // points make four vertices and one quad.
        points.Add(new CarpetPoint(transform.position, transform.eulerAngles));
        points.Add(new CarpetPoint(transform.position, transform.eulerAngles));

        _isTweening = true;
        LeanTween.move(gameObject, PositionToTweenAtStart.position, 1).setOnComplete(OnTweenComplete);
    }

    private void OnTweenComplete()
    {
        _isTweening = false;
    }

    void FixedUpdate()
    {
        _rotationAngle += Input.GetAxisRaw("Horizontal") * TurnSpeed * Time.deltaTime;
        transform.rotation = Quaternion.Euler(90, 180 + _rotationAngle * Mathf.Rad2Deg, 0);

        if (!_isTweening && !_isDraggingBack)
        {
            // Y is kept from the rigidbody so gravity still acts; inside FixedUpdate,
            // Time.deltaTime is the fixed step.
            _rigidbody.velocity = new Vector3(Mathf.Sin(_rotationAngle) * MovementSpeed * Time.deltaTime, _rigidbody.velocity.y, Mathf.Cos(_rotationAngle) * MovementSpeed * Time.deltaTime);

            // Stores 90 degrees plus the yaw so the renderer's sideways offset lies across the
            // direction of travel, which gives the strip its width.
            points.Add(new CarpetPoint(transform.position, new Vector3(0, 90 + transform.eulerAngles.y, 0)));
            Renderer.GenerateCarpet(points);

            UpdateCameraPosition();
        }
        else if (_isTweening)
        {
            points.Add(new CarpetPoint(transform.position, new Vector3(0, 90 + transform.eulerAngles.y, 0)));
            Renderer.GenerateCarpet(points);
        }
        else
        {
            if (points.Count > 0)
            {
                // Rewind: snap to the newest remaining point and carry the grabbed person's first
                // child with it, then pop up to three points per step. Example: 7 points become 4,
                // then 1; the next step removes the last one and hits the empty case, which ends
                // the game.
                transform.position = points[points.Count - 1].Position;
                transform.eulerAngles = points[points.Count - 1].EulerAngles;
                _personToGrab.GetChild(0).position = transform.position;

                for (int i = 0; i < 3; i++)
                {
                    if (points.Count > 0)
                    {
                        points.RemoveAt(points.Count - 1);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                        GameManager.Instance.GameOver("Congratz! You now have a family!");
                        break;
                    }
                }

                Renderer.GenerateCarpet(points);

                UpdateCameraPosition();
            }
            else
            {
                gameObject.SetActive(false);
                GameManager.Instance.GameOver("Congratz! You now have a family!");
            }
        } 
    }

    void UpdateCameraPosition()
    {
        // Keeps the horizontal length of CameraOffset, turns it to the carpet's current yaw, and
        // uses CameraOffset.y as the height.
        var magnitude = new Vector2(CameraOffset.x, CameraOffset.z).magnitude;
        var forward = new Vector3(Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad) * magnitude, CameraOffset.y, Mathf.Cos(transform.eulerAngles.y * Mathf.Deg2Rad) * magnitude);

        // The factor CameraLerp * deltaTime * 60 equals CameraLerp at 60 steps per second, so 0.1
        // closes a tenth of the remaining gap each step.
        PlayerCamera.transform.position = Vector3.Lerp(PlayerCamera.transform.position, transform.position + forward, CameraLerp * Time.deltaTime * 60);
        var newRot = Quaternion.Euler(135, transform.eulerAngles.y, -180);
        PlayerCamera.transform.rotation = Quaternion.Lerp(PlayerCamera.transform.rotation, newRot, CameraLerp * Time.deltaTime * 60);
    }

    public void GrabPerson(Transform rootBoneTransform, Transform character)
    {
        // Stops the countdown, the body's motion and the collider so physics does not push back
        // during the tween; 0.2 * deltaTime * 60 is 0.2 s when deltaTime is 1/60.
        _isTweening = true;
        GameManager.Instance.IsTiming = false;
        _personToGrab = rootBoneTransform;
        character.GetComponent<AudioSource>().Play();
        _rigidbody.velocity = Vector3.zero;
        _collider.enabled = false;

        LeanTween.move(gameObject, rootBoneTransform, 0.2f * Time.deltaTime * 60).setOnComplete(() => 
        {
            DragBack();
        });

        character.gameObject.layer = 10;
        foreach (var t in character.GetComponentsInChildren<Transform>())
        {
            t.gameObject.layer = 10;
        }
    }

    void DragBack()
    {
        // Parenting makes the person follow the carpet during the rewind; the two flags send
        // FixedUpdate into the rewind branch.
        _personToGrab.parent = transform;
        _isTweening = false;
        _isDraggingBack = true;
    }
}
