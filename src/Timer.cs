using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turn countdown of one seat, shown in whole seconds. BoardManager.timers are indexed by local
/// seat, so the timer at index 0 belongs to this player and reports its end to BoardManager.
/// </summary>
public class Timer : MonoBehaviour
{
    public Text txtTime;

    private float remaining;
    private bool running = false;
    private bool paused = false;
    private float lastTickRealtime;

    public void StartTimer(float seconds)
    {
        gameObject.SetActive(true);
        remaining = seconds;
        running = true;
        paused = false;
        lastTickRealtime = Time.realtimeSinceStartup;
        ShowTime();
    }

    public void StopTimer()
    {
        running = false;
        paused = false;
    }

    public void PauseTimer(bool pause)
    {
        paused = pause;
    }

    /// <summary>
    /// Continues after the app was away: the real time passed since the last frame is taken off
    /// too, because the turn kept running on the server meanwhile.
    /// </summary>
    public void ResumeTime(float resumeRealtime)
    {
        if (running && resumeRealtime > lastTickRealtime)
        {
            remaining -= resumeRealtime - lastTickRealtime;
        }
        paused = false;
        lastTickRealtime = resumeRealtime;
    }

    void Update()
    {
        lastTickRealtime = Time.realtimeSinceStartup;
        if (!running || paused)
        {
            return;
        }

        remaining -= Time.deltaTime;
        ShowTime();
        if (remaining <= 0f)
        {
            running = false;
            if (IsLocalPlayerTimer())
            {
                BoardManager.instance.LocalPlayerTimerEnd();
            }
        }
    }

    private bool IsLocalPlayerTimer()
    {
        BoardManager board = BoardManager.instance;
        return board != null && board.timers != null && board.timers.Length > 0 && board.timers[0] == this;
    }

    private void ShowTime()
    {
        if (txtTime != null)
        {
            txtTime.text = ((int)Mathf.Ceil(remaining > 0f ? remaining : 0f)).ToString();
        }
    }
}
