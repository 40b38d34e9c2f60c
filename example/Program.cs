// The example host: builds the garden scene, runs the engine stand-in's frame loop on keys typed on
// standard input, and prints what the screen shows, at the start and then the lines that changed.
// A line: key names as KeyCode spells them, then optionally how many frames to hold them (1 if none),
// after which all are let go for one frame; a number alone waits that many frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

Scene scene = Scene.Build();
var shown = new Dictionary<string, string>();
Show();
for (string line; (line = Console.ReadLine()) != null;)
{
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    List<string> words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
    if (words.Count == 0 || words[0].StartsWith("#")) continue;
    int frames = 1;
    if (int.TryParse(words[^1], out int count))
    {
        frames = count;
        words.RemoveAt(words.Count - 1);
    }
    string unknown = words.FirstOrDefault(word => !Enum.TryParse(word, out KeyCode key) || !Enum.IsDefined(key));
    if (unknown != null)
    {
        Console.WriteLine($"no key named {unknown}; line skipped");
        continue;
    }
    scene.Hold(frames, words.Select(Enum.Parse<KeyCode>).ToArray());
    Show();
}

void Show()
{
    var changed = scene.Screen().Where(part => !shown.TryGetValue(part.Key, out string was) || was != part.Value).ToList();
    foreach (var part in changed)
    {
        Console.WriteLine($"{part.Key}: {part.Value}");
        shown[part.Key] = part.Value;
    }
    if (changed.Count == 0) Console.WriteLine("(nothing changed)");
}
