/*
 * Trigger-based detector that tells the player what it can interact with. Entering an interactable
 * highlights it, unhighlights a different one that was highlighted before, and makes the new one
 * the player's current interactable. Leaving clears it only when it is the one most recently
 * entered, so exiting an older overlap does not drop a newer target.
 */
using UnityEngine;

public class PlayerInteractBox : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] PlayerController playerController;
    IInteractable previousInteractable = null;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<IInteractable>() != null)
        {
            IInteractable interactable = other.gameObject.GetComponent<IInteractable>();

            if(previousInteractable != null)
            {
                if(previousInteractable != interactable) previousInteractable.Unhighlight();
            }

            interactable.Highlight();
            previousInteractable = interactable;
            playerController.SetCurrentInteractable(interactable);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<IInteractable>() != null)
        {
            IInteractable interactable = other.gameObject.GetComponent<IInteractable>();

            if (previousInteractable == interactable)
            {
                previousInteractable.Unhighlight();
                playerController.RemoveCurrentInteractable();
            }
        }
    }
}
