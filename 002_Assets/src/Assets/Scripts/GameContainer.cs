using UnityEngine;

// An element that only groups other elements (a panel of a scene), shown and hidden as a whole.
public class GameContainer : GameElement
{
}
