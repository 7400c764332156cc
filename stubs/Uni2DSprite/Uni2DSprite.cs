// Stand-in for Uni2D's Uni2DSprite: the sprite component a drawable carries in the editor; ContourDrawable only disables it.
using UnityEngine;

public class Uni2DSprite : MonoBehaviour
{
}
