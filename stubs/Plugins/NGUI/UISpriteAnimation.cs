// Stand-in for NGUI's UISpriteAnimation: plays the sprites of the UISprite's atlas whose names start with
// namePrefix (in name order) on the UISprite of the same object, framesPerSecond frames a second, looping
// or stopping on the last frame. The frame list is taken again when the prefix or the atlas changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    readonly List<string> frames = new List<string>();
    string prefix;
    UIAtlas builtFor;
    int index;
    float sinceFrame;
    bool playing = true;

    public int framesPerSecond { get; set; }

    public string namePrefix
    {
        get { return prefix; }
        set
        {
            if (prefix != value)
            {
                prefix = value;
                RebuildSpriteList();
            }
        }
    }

    // Looping unless told otherwise: the project's obsolete SpriteAnimation component never sets it.
    public bool loop { get; set; } = true;

    void Update()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null || sprite.atlas == null)
        {
            return;
        }
        if (sprite.atlas != builtFor || frames.Count == 0)
        {
            RebuildSpriteList();
        }
        if (!playing || framesPerSecond <= 0 || frames.Count == 0)
        {
            return;
        }

        sinceFrame += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        if (sinceFrame < rate)
        {
            return;
        }
        while (sinceFrame >= rate)
        {
            sinceFrame -= rate;
            if (index + 1 >= frames.Count)
            {
                if (!loop)
                {
                    playing = false;
                    break;
                }
                index = 0;
            }
            else
            {
                index++;
            }
        }
        if (sprite.spriteName != frames[index])
        {
            sprite.spriteName = frames[index];
            sprite.MakePixelPerfect();
        }
    }

    void RebuildSpriteList()
    {
        frames.Clear();
        index = -1;
        sinceFrame = 0f;
        playing = true;
        UISprite sprite = GetComponent<UISprite>();
        builtFor = sprite != null ? sprite.atlas : null;
        if (builtFor == null)
        {
            return;
        }
        foreach (string name in builtFor.GetListOfSprites())
        {
            if (name.StartsWith(prefix ?? "", StringComparison.Ordinal))
            {
                frames.Add(name);
            }
        }
        frames.Sort(StringComparer.Ordinal);
        // Playing goes on from the frame the sprite shows now, or starts at the first frame.
        index = frames.IndexOf(sprite.spriteName);
    }
}
