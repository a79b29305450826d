// Stand-in for NGUI's UITexture: a widget showing a whole texture. No drawing: it keeps its texture,
// material and shader; its texture is the one set, or else its material's main texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField]
    Texture mTexture;

    [SerializeField]
    Material mMat;

    [SerializeField]
    Shader mShader;

    public Texture mainTexture
    {
        get
        {
            if (mTexture != null)
            {
                return mTexture;
            }
            return mMat != null ? mMat.mainTexture : null;
        }
        set { mTexture = value; }
    }

    public override Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }

    public Shader shader
    {
        get
        {
            if (mShader != null)
            {
                return mShader;
            }
            return mMat != null ? mMat.shader : null;
        }
        set { mShader = value; }
    }
}
