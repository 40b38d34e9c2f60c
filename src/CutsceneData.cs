/*
 * Describes one cutscene as parallel lists, one entry per line, holding the dialogue text, the
 * speaker name and the camera target.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/CutsceneData")]
public class CutsceneData : ScriptableObject
{
    public string cutsceneName;
    public List<string> dialogue;
    public List<string> speakerName;
    public List<CutsceneCameraTarget> cameraTargets;
}
