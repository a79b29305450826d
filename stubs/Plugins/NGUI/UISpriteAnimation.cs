// Stand-in for NGUI's UISpriteAnimation: plays the sprites of the UISprite's atlas whose names start with
// namePrefix (in name order) on the UISprite of the same object, framesPerSecond frames a second, looping
// or stopping on the last frame. The frame list is taken again when the prefix or the atlas changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField]
    int mFPS = 30;

    [SerializeField]
    string mPrefix = "";

    [SerializeField]
    bool mLoop = true;

    readonly List<string> mSpriteNames = new List<string>();
    UIAtlas builtFor;
    int mIndex;
    float mDelta;
    bool mActive = true;

    public int framesPerSecond
    {
        get { return mFPS; }
        set { mFPS = value; }
    }

    public string namePrefix
    {
        get { return mPrefix; }
        set
        {
            if (mPrefix != value)
            {
                mPrefix = value;
                RebuildSpriteList();
            }
        }
    }

    public bool loop
    {
        get { return mLoop; }
        set { mLoop = value; }
    }

    void Update()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null || sprite.atlas == null)
        {
            return;
        }
        if (sprite.atlas != builtFor || mSpriteNames.Count == 0)
        {
            RebuildSpriteList();
        }
        if (!mActive || mFPS <= 0 || mSpriteNames.Count == 0)
        {
            return;
        }

        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        if (mDelta < rate)
        {
            return;
        }
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (mIndex + 1 >= mSpriteNames.Count)
            {
                if (!mLoop)
                {
                    mActive = false;
                    break;
                }
                mIndex = 0;
            }
            else
            {
                mIndex++;
            }
        }
        if (sprite.spriteName != mSpriteNames[mIndex])
        {
            sprite.spriteName = mSpriteNames[mIndex];
            sprite.MakePixelPerfect();
        }
    }

    void RebuildSpriteList()
    {
        mSpriteNames.Clear();
        mIndex = -1;
        mDelta = 0f;
        mActive = true;
        UISprite sprite = GetComponent<UISprite>();
        builtFor = sprite != null ? sprite.atlas : null;
        if (builtFor == null)
        {
            return;
        }
        foreach (string name in builtFor.GetListOfSprites())
        {
            if (name.StartsWith(mPrefix ?? "", StringComparison.Ordinal))
            {
                mSpriteNames.Add(name);
            }
        }
        mSpriteNames.Sort(StringComparer.Ordinal);
        // Playing goes on from the frame the sprite shows now, or starts at the first frame.
        mIndex = mSpriteNames.IndexOf(sprite.spriteName);
    }
}
