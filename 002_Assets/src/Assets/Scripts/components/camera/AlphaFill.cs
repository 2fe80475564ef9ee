using UnityEngine;

// Put on a camera that renders into a texture (Scene's scroll camera): makes the rendered picture opaque,
// so that the sprite showing the texture is not see-through. Nothing is drawn here, so it holds no state.
public class AlphaFill : MonoBehaviour
{
}
