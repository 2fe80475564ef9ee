/*
 * A GameElement subtype that adds no members of its own.
 */
using UnityEngine;

public class GameContainer : GameElement
{
}
