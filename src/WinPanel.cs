/*
 * Toggles the win image, which Awake hides so it stays off until ShowWinPanel is called.
 */
using UnityEngine;

public class WinPanel : MonoBehaviour
{
    [SerializeField] GameObject winImage;

    public void ShowWinPanel()
    {
        winImage.SetActive(true);
    }

    public void HideWinPanel()
    {
        winImage.SetActive(false);
    }

    void Awake()
    {
        HideWinPanel();
    }
}
