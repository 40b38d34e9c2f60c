using UnityEngine;

/// <summary>
/// The component on a minigame panel prefab that MinigameManager starts right after spawning it.
/// </summary>
public interface IMinigame
{
    void InitializeMinigame(MinigameManager _minigameManager);
}
