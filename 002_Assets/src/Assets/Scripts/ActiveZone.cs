using UnityEngine;

// An invisible clickable zone of a scene (portals, scroll zones, dialog click zones); its collider gives its shape.
public class ActiveZone : GameElement
{
}
