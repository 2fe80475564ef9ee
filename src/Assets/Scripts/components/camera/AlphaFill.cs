using UnityEngine;

// Makes a render-texture camera's picture opaque; nothing is drawn here, so it is empty.
public class AlphaFill : MonoBehaviour
{
}
