// Stand-in for SpriteStudio5 Player for Unity's part components Script_SpriteStudio_Triangle2 (a part
// drawn as two triangles) and Script_SpriteStudio_Triangle4 (four triangles around a centre). Each
// holds the part's animation data, which ZennoVik's Anime rewrites to change colour and alpha;
// SpriteStudioData stays null until the part has been given its data.
using UnityEngine;

public class Script_SpriteStudio_Triangle2 : MonoBehaviour
{
    public Library_SpriteStudio.AnimationData SpriteStudioData;
}

public class Script_SpriteStudio_Triangle4 : MonoBehaviour
{
    public Library_SpriteStudio.AnimationData SpriteStudioData;
}
