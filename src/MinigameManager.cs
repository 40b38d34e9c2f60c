/*
 * Runs minigames in two phases. StartMinigame replaces any current panel with a fresh one from the
 * entry whose name matches. It then locks the player, zooms and unconfines the camera, shows the
 * panel and starts the pull animation. The minigame reports back first through EndMinigame, which
 * on success awards a point and the mandrake sprite. It later calls EndMinigameForReal, which
 * restores the player, camera and panel and checks for a win.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinigameManager : MonoBehaviour
{
    public static MinigameManager Instance;

    [Header("Reference")]
    [SerializeField] PlayerController playerController;
    [SerializeField] CameraController cameraController;
    [SerializeField] Animator minigamePanelAnimator;
    [SerializeField] GameManager gameManager;

    [Header("Minigame")]
    [SerializeField] Transform panelBase;
    [SerializeField] float lensSize;
    [SerializeField] List<MinigameData> minigameDataList;
    Mandrake currentMandrake = null;
    GameObject currentMinigamePanel = null;
    Sprite currentMandrakeSprite;

    public void StartMinigame(string minigameName)
    {
        if (currentMinigamePanel != null)
            Destroy(currentMinigamePanel);
        // Destroy takes effect only at the end of the frame, so the reference is cleared here.
        currentMinigamePanel = null;

        // Linear search where the first entry with a matching name wins, so later entries with the
        // same name are never used.
        for (int i = 0; i < minigameDataList.Count; i++)
        {
            if (minigameDataList[i].minigameName == minigameName)
            {
                GameObject panel = Instantiate(minigameDataList[i].minigamePanelPrefab);
                panel.transform.SetParent(panelBase);
                panel.transform.localScale = Vector3.one;
                // Parented under panelBase at unit scale and zero anchored position. The prefab
                // must carry a RectTransform and an IMinigame component.
                panel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                // The minigame receives this manager so it can call EndMinigame and
                // EndMinigameForReal when it finishes.
                panel.GetComponent<IMinigame>().InitializeMinigame(this);
                currentMandrakeSprite = minigameDataList[i].mandrakeSprite;
                currentMinigamePanel = panel;
                break;
            }
        }

        // Guards the no-match case.
        if (currentMinigamePanel == null) return;

        playerController.StartMinigamePlayerSetup();
        cameraController.ChangeLensSize(lensSize);
        cameraController.DisableCameraConfiner();
        minigamePanelAnimator.SetTrigger("Show");

        if (currentMandrake != null)
            currentMandrake.PullingOnMandrake();
    }

    public void EndMinigame(bool isSuccess)
    {
        // A failed result does nothing here, and all restoration happens in EndMinigameForReal.
        if (isSuccess)
        {
            playerController.EndMinigamePlayerSetupSuccess(currentMandrakeSprite);
            gameManager.AddScore();
            if (currentMandrake != null)
                currentMandrake.DisableMandrake();
        }
    }

    public void EndMinigameForReal()
    {
        playerController.EndMinigamePlayerSetup();
        cameraController.ResetLensSize();
        cameraController.EnableCameraConfiner();
        minigamePanelAnimator.SetTrigger("Hide");
        gameManager.ScoreChecker();
    }

    public void SetCurrentMandrake(Mandrake mandrake)
    {
        currentMandrake = mandrake;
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
}
