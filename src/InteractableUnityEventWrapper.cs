/*
 * Adapts IInteractable to UnityEvents wired in the inspector. Highlight, unhighlight and interact
 * each invoke their own event. Enabling or disabling interaction toggles the object's collider,
 * which the player's trigger box needs to detect it.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractableUnityEventWrapper : MonoBehaviour, IInteractable
{
    [Header("Reference")]
    [SerializeField] Collider2D selfCollider2D;

    public UnityEvent OnHighlight;
    public UnityEvent OnUnhighlight;
    public UnityEvent OnInteract;

    public void Highlight()
    {
        OnHighlight.Invoke();
    }

    public void Unhighlight()
    {
        OnUnhighlight.Invoke();
    }

    public void Interact()
    {
        OnInteract.Invoke();
    }

    public void DisableInteract()
    {
        selfCollider2D.enabled = false;
    }

    public void EnableInteract()
    {
        selfCollider2D.enabled = true;
    }
}
