/*
 * Interactable that starts a cutscene. Interact glides the player to playerPivot and hands its
 * data, its camera pivot and itself to the cutscene manager. It then hides the interact icon and
 * disables its collider. The cutscene manager calls EnableInteract when the cutscene ends, so the
 * NPC can be used again.
 */
using UnityEngine;

public class NPCCutsceneStarter : MonoBehaviour, IInteractable
{
    [Header("Reference")]
    [SerializeField] Collider2D selfCollider2D;
    [SerializeField] Transform interactIconPivot;
    [SerializeField] Transform playerPivot;
    [SerializeField] Transform cutsceneCameraPivot;

    [Header("Cutscene")]
    [SerializeField] CutsceneData cutsceneData;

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
            // Tweens the player over half a second rather than snapping instantly the way Mandrake
            // does.
            PlayerController.Instance.TeleportWithSmoothing(playerPivot.position);
            PlayerController.Instance.RemoveCurrentInteractable();
        }

        if (CutsceneManager.Instance != null)
        {
            CutsceneManager.Instance.StartCutscene(cutsceneData, cutsceneCameraPivot, this);
        }

        if (InteractIcon.Instance != null)
            InteractIcon.Instance.RemoveCurrentTarget();

        DisableInteract();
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
