using UnityEngine;

// A game scene of the quest: the base of the level scripts (Script_scene_pairs, Script_scene_story, ...).
public class QuestScene : Scene
{
}
