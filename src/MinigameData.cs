/*
 * Asset pairing a minigame name with its panel prefab and the mandrake sprite awarded on success.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Minigame Data")]
public class MinigameData : ScriptableObject
{
    public Sprite mandrakeSprite;
    public string minigameName;
    public GameObject minigamePanelPrefab;
}
