/*
 * When the game manager's carpet enters this trigger, hands it the hip and character to grab and
 * starts creepy music.
 */
using UnityEngine;

public class TriggerBox : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameManager.Instance.Carpet.gameObject)
        {
            GameManager.Instance.Carpet.GrabPerson(Hip, CharacterToGrab);
            GameManager.Instance.PlayCreepyMusic();
        }
    }

    public Transform Hip;
    public Transform CharacterToGrab;
}
