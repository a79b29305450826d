// Stand-in for SpriteStudio5 Player for Unity's Script_SpriteStudio_DrawManagerView: the component
// that draws the animations below it through the MeshFilter and MeshRenderer of its own object.
// Nothing is drawn here, so it only marks that object; ZennoVik sets the sorting layer and order on
// the Renderer beside it.
using UnityEngine;

public class Script_SpriteStudio_DrawManagerView : MonoBehaviour
{
}
