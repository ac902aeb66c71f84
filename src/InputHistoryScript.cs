/*
 * Records each frame's pressed lanes with a timestamp, counts new presses per lane, and tracks
 * which lanes are held along with the charge note being stretched for each. A press is counted
 * only when the lane is not in the held set, so the count depends on the held set as it stood
 * before this frame's keys are applied. The held set is filled through AddInputtingNoteInfo, and
 * ApplyInputting trims it to the latest frame's keys. The stored history is later queried by time
 * range to rebuild notes, and walked around a sample to measure how long a lane stayed pressed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputHistoryScript : MonoBehaviour
{
    private List<InputHistory> inputHistory = new List<InputHistory>();

    // lane番号をkeyにした入力回数のMap
    private Dictionary<Lane, int> inputCounts = new Dictionary<Lane, int>();

    // 今鍵盤が押されている状態で、まだ鍵盤から指が離れてない note の状態
    private Dictionary<Lane, InputtingNoteInfo> inputtingNotes = new Dictionary<Lane, InputtingNoteInfo>();

    void Start()
    {
        // Every lane starts at zero, so GetInputCount and the increment in AddInputHistory find a
        // key for each lane in AvailableLane.LANES.
        AvailableLane.LANES.ForEach(lane => inputCounts[lane] = 0);
    }

    // 履歴に鍵盤状態(レーン)を追加
    public void AddInputHistory(float time, List<Lane> inputKeys)
    {
        // 前回から今回の入力の状態を調べて、新たに押された鍵盤ならば、押された回数をインクリメントさせる
        AvailableLane.LANES
            .ForEach(lane =>
            {
                if (inputKeys.Contains(lane) && !IsInputting(lane))
                {
                    inputCounts[lane]++;
                }
            });
        // The caller's list is stored as given, and GetHistoryList hands the same list back for
        // redrawing.
        inputHistory.Add(new InputHistory { time = time, lanes = inputKeys });
    }

    // 今回の押された鍵盤以外は今押されているものではないので、記録から消す
    public void ApplyInputting(List<Lane> inputKeys)
    {
        // 入力中のレーンから、今回のフレームで入力されたレーン以外を判定（今回の方のリストに含まれないレーンがあるかどうかを判定）
        var released = inputtingNotes.Keys.Where(laneName => !inputKeys.Contains(laneName)).ToList();
        foreach (var key in released)
        {
            inputtingNotes.Remove(key);
        }
    }

    // 指定したレーンが入力中かどうか
    public bool IsInputting(Lane lane)
    {
        return inputtingNotes.ContainsKey(lane);
    }

    // 入力中のnote情報を削除
    public void ClearInputting()
    {
        inputtingNotes.Clear();
    }

    // 指定したレーンの入力中のnote情報を返す
    public InputtingNoteInfo GetInputtingNoteInfo(Lane lane)
    {
        // The dictionary indexer throws when the lane is not held, so callers check IsInputting
        // first.
        return inputtingNotes[lane];
    }

    // 今から押そうとしているnote情報を追加
    public void AddInputtingNoteInfo(Lane lane, InputtingNoteInfo info)
    {
        // Dictionary.Add throws if the lane is already held, so a lane can carry only one pending
        // charge note.
        inputtingNotes.Add(lane, info);
    }

    public int GetInputCount(Lane lane)
    {
        return inputCounts[lane];
    }

    // 指定したレーンの入力を開始した時間を返す
    public float GetInputStartTime(float target, Lane lane)
    {
        // The sample is found by exact float equality. With no match, FindIndex gives -1, the loop
        // never runs and the result stays positive infinity. With samples at 1.0, 1.1 and 1.2 all
        // holding the lane and target 1.2, the walk goes back and returns 1.0.
        int currentIndex = inputHistory.FindIndex(h => h.time == target);
        float t = float.PositiveInfinity;
        for (int i = currentIndex; i >= 0; i--)
        {

            if (!inputHistory[i].lanes.Contains(lane))
            {
                break;
            }

            t = inputHistory[i].time;
        }

        return t;
    }

    // 指定したレーンの入力を終了した時間を返す
    public float GetInputEndTime(float target, Lane lane)
    {
        int currentIndex = inputHistory.FindIndex(h => h.time == target);
        // Stays 0 when the target sample lacks the lane. With samples at 2.0, 2.1 and 2.2 holding
        // the lane and 2.3 not, target 2.0 returns 2.2.
        float t = 0;
        for (int i = currentIndex; i < inputHistory.Count(); i++)
        {

            if (!inputHistory[i].lanes.Contains(lane))
            {
                break;
            }
            t = inputHistory[i].time;
        }

        return t;
    }

    /// <summary>
    /// 時間のリストを返す
    /// </summary>
    /// <param name="start">開始時間</param>
    /// <param name="end">終了時間</param>
    /// <returns>開始時間と終了時間の間にある入力履歴</returns>
    public List<InputHistory> GetHistoryList(float start, float end)
    {
        // Both bounds are inclusive, and the entries come back in the order they were recorded.
        return inputHistory.Where(history => history.time >= start && history.time <= end)
            .ToList();
    }
}

/// <summary>
/// Charge-note state for a held lane: the press time and the note whose scale grows while the lane
/// stays down.
/// </summary>
public class InputtingNoteInfo
{
    public float startSeconds { get; set; }
    public GameObject note { get; set; }
    public Vector3 initialScale { get; set; }
    public Vector3 initialPosition { get; set; }
}
