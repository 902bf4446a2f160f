using UnityEngine;

/// <summary>
/// Scorebook frame of the quest result. QuestResultScene keeps a reference to it but never shows
/// it, so it has no behaviour of its own.
/// </summary>
public class QuestResultScorebook : MonoBehaviour
{
}
