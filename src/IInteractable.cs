/*
 * Contract for objects the player can highlight, interact with, and switch interaction on or off.
 */
using UnityEngine;

public interface IInteractable
{
    void Highlight();
    void Unhighlight();
    void Interact();
    void DisableInteract();
    void EnableInteract();
}
