/*
 * Plays a dialogue cutscene one line at a time. StartCutscene stores the data, the interaction
 * transform and the interactable, then zooms the camera, locks player input and shows line zero.
 * While inCutscene is set, each "Interact" press seen in Update either advances one line or, after
 * the last line, calls EndCutscene. EndCutscene re-enables the interactable, hides the dialogue,
 * returns the camera to the player at its default zoom and restores input.
 */
using UnityEngine;

public enum CutsceneCameraTarget { Player, Interaction }

public class CutsceneManager : MonoBehaviour
{
    public static CutsceneManager Instance;

    [Header("Reference")]
    [SerializeField] DialogueBox dialogueBox;
    [SerializeField] PlayerController playerController;
    [SerializeField] CameraController cameraController;

    [Header("Cutscene")]
    [SerializeField] float lensSize;
    Transform currentInteractionTransform = null;
    CutsceneData currentCutsceneData = null;
    IInteractable currentInteractable = null;
    bool inCutscene = false;
    int currentCutsceneIndex = 0;

    public void StartCutscene(CutsceneData cutsceneData, Transform interactionTransform, IInteractable interactable)
    {
        currentCutsceneData = cutsceneData;
        // With null data nothing starts: input, camera and inCutscene are left as they were.
        if (currentCutsceneData == null) return;
        currentInteractionTransform = interactionTransform;
        currentInteractable = interactable;
        cameraController.ChangeLensSize(lensSize);
        playerController.DisablePlayerInput();
        ShowCutsceneStuff();
        inCutscene = true;
    }

    public void EndCutscene()
    {
        // Requires the interactable passed to StartCutscene, which is how an NPC gets its collider
        // back after its cutscene.
        currentInteractable.EnableInteract();
        currentCutsceneData = null;
        currentInteractionTransform = null;
        currentInteractable = null;
        currentCutsceneIndex = 0;
        dialogueBox.HideDialogueText();
        cameraController.ChangeCameraTarget(playerController.transform);
        cameraController.ResetLensSize();
        playerController.EnablePlayerInput();
        inCutscene = false;
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            return;
        }

        if (Instance != this)
        {
            Destroy(this);
        }
    }

    void Update()
    {
        if (inCutscene)
        {
            CutsceneChecker();
        }
    }

    void CutsceneChecker()
    {
        if (Input.GetButtonDown("Interact"))
        {
            // Advances only while another line remains. With three lines, presses move the index
            // from 0 to 1 and then to 2, and the press on index 2 ends the cutscene.
            if (currentCutsceneIndex < currentCutsceneData.dialogue.Count - 1)
            {
                currentCutsceneIndex += 1;
                ShowCutsceneStuff();
            }
            else
            {
                EndCutscene();
            }
        }
    }

    void ShowCutsceneStuff()
    {
        // The same index reads speakerName, dialogue and cameraTargets, so all three lists need at
        // least as many entries as dialogue.
        dialogueBox.ShowDialogueText(currentCutsceneData.speakerName[currentCutsceneIndex], currentCutsceneData.dialogue[currentCutsceneIndex]);
        switch (currentCutsceneData.cameraTargets[currentCutsceneIndex])
        {
            case CutsceneCameraTarget.Player:
                cameraController.ChangeCameraTarget(playerController.transform);
                break;
            case CutsceneCameraTarget.Interaction:
                cameraController.ChangeCameraTarget(currentInteractionTransform);
                break;
        }
    }
}
