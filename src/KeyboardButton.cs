/*
 * A labelled key tile for the minigame. Awake captures the image color set in the prefab as the
 * selected color, and selecting or unselecting switches the image between that color and the
 * serialized unselected color.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class KeyboardButton : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] Image buttonImage;
    [SerializeField] TextMeshProUGUI buttonText;
    [SerializeField] Color unselectedButtonColor;
    Color selectedButtonColor;

    public void InitializeKeyboardButton(string buttonName)
    {
        buttonText.text = buttonName;
    }

    public void SelectKeyboardButton()
    {
        buttonImage.color = selectedButtonColor;
    }

    public void UnselectKeyboardButton()
    {
        buttonImage.color = unselectedButtonColor;
    }

    void Awake()
    {
        selectedButtonColor = buttonImage.color;
    }
}
