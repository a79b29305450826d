// Stand-in for NGUI's UIAtlas, as a blank placeholder atlas (the game's atlas art is not here). An atlas
// answers every sprite name it is asked for with a blank sprite of PlaceholderSpriteSize pixels square,
// and from then on lists that name among its sprites. Its material and texture are a blank texture of
// one sprite's size. The loader gets atlases as prefabs (a GameObject carrying this component, from
// Resources or an asset bundle); such a GameObject with a fresh UIAtlas is all a placeholder atlas needs.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public const int PlaceholderSpriteSize = 128;

    readonly List<UISpriteData> sprites = new List<UISpriteData>();
    Material material;
    bool materialReleased;

    /// <summary>
    /// The atlas's material, made on first use; set to null to release it (it stays null then).
    /// </summary>
    public Material spriteMaterial
    {
        get
        {
            if (material == null && !materialReleased)
            {
                Texture2D blank = new Texture2D(PlaceholderSpriteSize, PlaceholderSpriteSize);
                blank.name = name;
                material = new Material(Shader.Find("Unlit/Transparent Colored"));
                material.name = name;
                material.mainTexture = blank;
            }
            return material;
        }
        set
        {
            material = value;
            materialReleased = value == null;
        }
    }

    public Texture texture
    {
        get
        {
            Material m = spriteMaterial;
            return m != null ? m.mainTexture : null;
        }
    }

    /// <summary>
    /// The sprite of that name: a blank placeholder sprite, added on the first request. Null for no name.
    /// </summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (UISpriteData s in sprites)
        {
            if (s.name == name)
            {
                return s;
            }
        }
        UISpriteData sprite = new UISpriteData();
        sprite.name = name;
        sprite.width = PlaceholderSpriteSize;
        sprite.height = PlaceholderSpriteSize;
        sprites.Add(sprite);
        return sprite;
    }

    /// <summary>
    /// The names of the atlas's sprites (those asked for so far).
    /// </summary>
    public List<string> GetListOfSprites()
    {
        List<string> names = new List<string>();
        foreach (UISpriteData s in sprites)
        {
            names.Add(s.name);
        }
        return names;
    }
}
