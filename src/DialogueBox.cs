/*
 * Shows or hides a dialogue panel. An empty speaker name hides the name panel, and any other name
 * is shown above the text. Awake hides the panel so it starts closed.
 */
using UnityEngine;
using TMPro;

public class DialogueBox : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] GameObject textPanel;
    [SerializeField] GameObject speakerNamePanel;
    [SerializeField] TextMeshProUGUI dialogueText;
    [SerializeField] TextMeshProUGUI speakerNameText;

    public void ShowDialogueText(string speakerName, string dialogue)
    {
        textPanel.SetActive(true);

        if(speakerName == "")
        {
            speakerNamePanel.SetActive(false);
        }
        else
        {
            speakerNamePanel.SetActive(true);
            speakerNameText.text = speakerName;
        }

        dialogueText.text = dialogue;
    }

    public void HideDialogueText()
    {
        textPanel.SetActive(false);
    }

    void Awake()
    {
        HideDialogueText();
    }
}
