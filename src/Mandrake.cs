/*
 * An interactable plant that launches a named minigame. Interact snaps the player to playerPivot,
 * registers this mandrake with the minigame manager, starts the minigame and hides the interact
 * icon. It also turns its own collider into a trigger so the player can overlap it, and the
 * collider turns solid again once the player leaves. On success the manager calls DisableMandrake,
 * which plays the success animation and switches the collider off.
 */
using UnityEngine;

public class Mandrake : MonoBehaviour, IInteractable
{
    [Header("Reference")]
    [SerializeField] Animator selfAnimator;
    [SerializeField] SpriteRenderer selfSpriteRenderer;
    [SerializeField] Collider2D selfCollider2D;
    [SerializeField] Transform playerPivot;
    [SerializeField] Transform interactIconPivot;

    [Header("Minigame")]
    [SerializeField] string minigameName;

    public void Highlight()
    {
        if (InteractIcon.Instance != null) InteractIcon.Instance.SetCurrentTarget(interactIconPivot);
    }

    public void Unhighlight()
    {
        if (InteractIcon.Instance != null) InteractIcon.Instance.RemoveCurrentTarget();
    }

    public void Interact()
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.Teleport(playerPivot.position);
            PlayerController.Instance.RemoveCurrentInteractable();
        }

        if (MinigameManager.Instance != null)
        {
            // Must come before StartMinigame, which uses the stored mandrake to call
            // PullingOnMandrake.
            MinigameManager.Instance.SetCurrentMandrake(this);
            MinigameManager.Instance.StartMinigame(minigameName);
        }

        if (InteractIcon.Instance != null)
            InteractIcon.Instance.RemoveCurrentTarget();

        selfCollider2D.isTrigger = true;
    }

    public void DisableInteract()
    {
        selfCollider2D.enabled = false;
    }

    public void EnableInteract()
    {
        selfCollider2D.enabled = true;
    }

    public void PullingOnMandrake()
    {
        selfAnimator.SetTrigger("Pull");
        selfSpriteRenderer.sortingOrder = 1;
    }

    public void DisableMandrake()
    {
        selfAnimator.SetTrigger("Pull Success");
        DisableInteract();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<PlayerController>() != null)
        {
            selfCollider2D.isTrigger = false;
        }
    }
}
