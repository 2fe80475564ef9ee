/*
 * A Scene subtype that adds no members of its own.
 */
using UnityEngine;

public class QuestScene : Scene
{
}
