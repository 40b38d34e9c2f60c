/*
 * A button-mash minigame panel. InitializeMinigame spawns one key tile for each of the first
 * totalButtons key codes, optionally highlights one random key, resets the progress bar and
 * enables input after beginDelay. Each accepted press adds progress and bumps and shakes the
 * mandrake image. In random mode only the highlighted key counts, and the highlight may jump to
 * another key by chance. Reaching maxProgress flies the mandrake upward and runs EndTimer, which
 * reports the result at once and closes the minigame after endDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SimpleButtonMashMinigame : MonoBehaviour, IMinigame
{
    [Header("UI")]
    [SerializeField] RectTransform mandrakeRectTransform;
    [SerializeField] Slider progressSlider;
    [SerializeField] Transform keyboardButtonPanel;
    [SerializeField] GameObject keyboardButtonPrefab;
    [SerializeField] float mandrakePosMoveAmount;

    [Header("Minigame Main")]
    [SerializeField] List<KeyCode> keyCodeButtons;
    /// <summary>
    /// Clamped to between 1 and 4 in Awake, which runs during Instantiate and so before
    /// InitializeMinigame. keyCodeButtons needs at least this many entries.
    /// </summary>
    [SerializeField] int totalButtons;
    [SerializeField] float beginDelay;
    [SerializeField] float maxProgress;
    [SerializeField] float addedProgress;
    [SerializeField] float subtractedProgress;
    [SerializeField] float endDelay;
    MinigameManager minigameManager;

    [Header("Minigame RNG")]
    [SerializeField] bool changeButtonRandomly;
    /// <summary>
    /// A percentage compared with Random.Range(0, 100) after each correct press, so 25 moves the
    /// highlight on roughly one press in four.
    /// </summary>
    [SerializeField] float changeChance;
    List<KeyboardButton> keyboardButtonList = new List<KeyboardButton>();
    /// <summary>
    /// Mirrors the spawned tiles, so index i here matches tile i in keyboardButtonList.
    /// </summary>
    List<KeyCode> keyCodeButtonList = new List<KeyCode>();
    KeyCode selectedRandomButton;

    float currentProgress = 0f;
    bool isEnabled = false;
    bool isSuccess = false;

    public void InitializeMinigame(MinigameManager _minigameManager)
    {
        minigameManager = _minigameManager;
        for (int i = 0; i < totalButtons; i++)
        {
            GameObject buttonPanel = Instantiate(keyboardButtonPrefab);
            buttonPanel.transform.SetParent(keyboardButtonPanel);
            buttonPanel.transform.localScale = Vector3.one;
            buttonPanel.GetComponent<KeyboardButton>().InitializeKeyboardButton(keyCodeButtons[i].ToString());
            keyCodeButtonList.Add(keyCodeButtons[i]);
            keyboardButtonList.Add(buttonPanel.GetComponent<KeyboardButton>());
        }

        if (changeButtonRandomly)
        {
            // The integer Random.Range excludes its upper bound, so with 3 tiles this picks 0, 1
            // or 2.
            int randomButtonIndex = Random.Range(0, keyCodeButtonList.Count);
            for (int i = 0; i < keyCodeButtonList.Count; i++)
            {
                if (i != randomButtonIndex)
                {
                    keyboardButtonList[i].UnselectKeyboardButton();
                }
                else
                {
                    keyboardButtonList[i].SelectKeyboardButton();
                    selectedRandomButton = keyCodeButtons[i];
                }
            }
        }

        currentProgress = 0f;
        progressSlider.maxValue = maxProgress;
        progressSlider.value = currentProgress;
        StartCoroutine(BeginTimer());
    }

    void Awake()
    {
        if (totalButtons <= 0)
        {
            totalButtons = 1;
        }
        else if(totalButtons > 4)
        {
            totalButtons = 4;
        }
    }

    void Update()
    {
        if (isEnabled)
        {
            ButtonMashChecker();
        }
    }

    void ButtonMashChecker()
    {
        if (Input.anyKeyDown)
        {
            if (!changeButtonRandomly)
            {
                // The loop is bounded by the spawned tile count, so only the first totalButtons
                // key codes count. One frame adds progress only once, even if several listed keys
                // went down.
                for (int i = 0; i < keyboardButtonList.Count; i++)
                {
                    if (Input.GetKeyDown(keyCodeButtons[i]))
                    {
                        currentProgress += addedProgress;
                        progressSlider.value = currentProgress;
                        mandrakeRectTransform.anchoredPosition += new Vector2(0f, mandrakePosMoveAmount);
                        mandrakeRectTransform.DOShakeAnchorPos(0.1f, 25f, 50, 90f, true, false, ShakeRandomnessMode.Harmonic);
                        break;
                    }
                }
            }
            else
            {
                if (Input.GetKeyDown(selectedRandomButton))
                {
                    currentProgress += addedProgress;
                    progressSlider.value = currentProgress;
                    mandrakeRectTransform.anchoredPosition += new Vector2(0f, mandrakePosMoveAmount);
                    mandrakeRectTransform.DOShakeAnchorPos(0.1f, 25f, 50, 90f, true, false, ShakeRandomnessMode.Harmonic);

                    // Requires two or more keys, because with a single key the reroll loop below
                    // could never find a different one.
                    if (keyCodeButtonList.Count > 1 && Random.Range(0f, 100f) <= changeChance)
                    {
                        KeyCode selectedKey = keyCodeButtonList[Random.Range(0, keyCodeButtonList.Count)];
                        // Rerolls until the key differs from the current one, so a change always
                        // moves the highlight, and with two keys it always lands on the other.
                        while(selectedKey == selectedRandomButton)
                        {
                            selectedKey = keyCodeButtonList[Random.Range(0, keyCodeButtonList.Count)];
                        }
                        selectedRandomButton = selectedKey;

                        for (int i = 0; i < keyCodeButtonList.Count; i++)
                        {
                            if(keyCodeButtonList[i] == selectedRandomButton)
                            {
                                keyboardButtonList[i].SelectKeyboardButton();
                            }
                            else
                            {
                                keyboardButtonList[i].UnselectKeyboardButton();
                            }
                        }
                    }
                }
            }

            // Checked on any key press, including wrong keys. With maxProgress 10 and
            // addedProgress 1, the tenth accepted press succeeds.
            if(currentProgress >= maxProgress)
            {
                isSuccess = true;
                // Clearing isEnabled stops Update from reading input, so EndTimer starts only
                // once.
                isEnabled = false;
                mandrakeRectTransform.DOAnchorPos3DY(1080f, endDelay / 2f).SetEase(Ease.OutCirc);
                StartCoroutine(EndTimer());
            }
        }
    }

    IEnumerator BeginTimer()
    {
        // Presses during beginDelay are ignored because isEnabled is still false.
        yield return new WaitForSeconds(beginDelay);
        isEnabled = true;
    }

    IEnumerator EndTimer()
    {
        // Success is reported immediately so the player animation and score update play during the
        // wait, and restoration follows after endDelay.
        minigameManager.EndMinigame(isSuccess);
        yield return new WaitForSeconds(endDelay);
        minigameManager.EndMinigameForReal();
    }
}
