using UnityEngine;

/// <summary>
/// Top bar of the game screen. Its buttons call BoardManager (chat, change table, leave) and the
/// settings panel directly, so it keeps no state of its own.
/// </summary>
public class UIGameTopBar : MonoBehaviour
{
}
