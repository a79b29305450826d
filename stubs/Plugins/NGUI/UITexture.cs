// Stand-in for NGUI's UITexture: a widget showing a whole texture. No drawing: it keeps its texture,
// material and shader; its texture is the one set, or else its material's main texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    Texture ownTexture;

    public Texture mainTexture
    {
        get
        {
            if (ownTexture != null)
            {
                return ownTexture;
            }
            return material != null ? material.mainTexture : null;
        }
        set { ownTexture = value; }
    }

    public Material material { get; set; }

    public Shader shader { get; set; }
}
