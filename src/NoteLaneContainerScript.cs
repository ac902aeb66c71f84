/*
 * Builds the row of note lanes for the chosen play side, scrolls the row with playback time, and
 * draws a note plus a stretchable charge note for each recorded key press. Awake fills the
 * per-lane table of prefabs and widths. Start creates the lanes and separators, then lays them
 * out, and FixedUpdate lays them out again whenever the parent's world scale changes. Vertical
 * positions are time multiplied by highSpeed, which is rederived from greenNum each step, so the
 * notes and the scroll offset share one scale. Seeking clears the notes and the held state, then
 * replays the history through DrawInputs, which uses InputHistoryScript's held set to tell a new
 * press from a continuing one.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoteLaneContainerScript : MonoBehaviour
{
    /// <summary>
    /// Subtracted from a lane's ratio-scaled width in CalcNoteScale, so the note's x scale relative
    /// to its lane is 1 - 0.1 / laneScaleX: 0.9 for white keys, about 0.871 for black keys and
    /// about 0.94 for scratch.
    /// </summary>
    private static readonly float NOTE_SCALE_OFFSET_X = 0.1f;
    /// <summary>
    /// The same subtraction for charge notes in CalcChargeNoteScale, giving 1 - 0.2 / laneScaleX,
    /// which is 0.8 for a white key.
    /// </summary>
    private static readonly float CHARGE_NOTE_SCALE_OFFSET_X = 0.2f;

    private static readonly float SCROLL_OFFSET_Y = 0.5f;
    /// <summary>
    /// BASE_SCALE_Y and BASE_HEIGHT are the reference values in CalcNoteScale's height formula.
    /// Note height rises as the content panel height or the container's world y scale falls below
    /// them.
    /// </summary>
    private static readonly float BASE_SCALE_Y = 8.18f;
    private static readonly float BASE_HEIGHT = 592;

    /// <summary>
    /// Unscaled lane widths. For 1P the summed widths are 1.68 + 4 × 1.0 + 3 × 0.773 = 7.999,
    /// because SCRATCH2 adds no lane of its own.
    /// </summary>
    private float SCRATCH_LANE_SCALE_X = 1.68f;
    private float WHITE_KEY_LANE_SCALE_X = 1.0f;
    private float BLACK_KEY_LANE_SCALE_X = 0.773f;

    public float baseHighSpeed = 20;

    /// <summary>
    /// 緑数字
    /// </summary>
    private int greenNum = 250;

    /// <summary>
    /// 高速度(レーンの移動量(distance) / 秒)
    /// </summary>
    public float highSpeed = 5f;

    public GameObject whiteNote;
    public GameObject whiteChargeNote;
    public GameObject blackNote;
    public GameObject blackChargeNote;
    public GameObject scratch1Note;
    public GameObject scratch1ChargeNote;
    public GameObject scratch2Note;
    public GameObject scratch2ChargeNote;
    public GameObject noteLane;
    public GameObject laneSeparatorPanel;
    public GameObject laneSeparator;

    public GameObject noteOutline;
    public GameObject noteOutline2;
    public GameObject noteOutlinePanel;

    /// <summary>
    /// Must be a key of PLAYSIDE_LANES ("1P" or "2P"), or the lookups in AddLanes and
    /// ResetLanePosition throw.
    /// </summary>
    public string playSide = "1P";

    /// <summary>
    /// AddLanes scales the lanes with this starting value. ResetLanePosition then replaces it with
    /// 1 / lanesWidthSum and rescales from each lane's initialScale.
    /// </summary>
    public float widthRatio = 0.6f;

    /// <summary>
    /// Base factor in the note height; with a 592-high content panel and a container world y scale
    /// of 8.18, the note's y scale is exactly 0.01.
    /// </summary>
    private float heightRatio = 0.01f;


    private float viewportTop;
    private float viewportBottom;

    /// <summary>
    /// When true, FixedUpdate sets the container's y from the playback time. Pause clears it so
    /// ScrollToTime can position the row by hand.
    /// </summary>
    private bool isAutoScroll = true;

    /// <summary>
    /// プレイサイドのよってレーンの並び順を定義する
    /// </summary>
    public static readonly Dictionary<string, Lane[]> PLAYSIDE_LANES = new Dictionary<string, Lane[]>
        {
            {"1P", new Lane[]{Lane.SCRATCH1, Lane.SCRATCH2, Lane.KEY1, Lane.KEY2, Lane.KEY3, Lane.KEY4, Lane.KEY5, Lane.KEY6, Lane.KEY7} },
            {"2P", new Lane[]{Lane.KEY1, Lane.KEY2, Lane.KEY3, Lane.KEY4, Lane.KEY5, Lane.KEY6, Lane.KEY7,  Lane.SCRATCH1, Lane.SCRATCH2,} },
        };

    /// <summary>
    /// Key名をkeyにしたレーン情報をまとめたdic
    /// </summary>
    private Dictionary<Lane, LaneNoteInfo> keyLane;
    /// <summary>
    /// The parent's world scale at the last layout; FixedUpdate compares against it to detect a
    /// resize.
    /// </summary>
    private Vector3 prevParentScale;
    private Vector3 prevViewportLeftTop;

    private TimeKeeperScript timeKeeperScript;
    private InputHistoryScript inputHistoryScript;

    /// <summary>
    /// 最初のレーンの左端に置く区切り線
    /// </summary>
    private GameObject firstSeparator;

    /// <summary>
    /// 鍵盤が短時間で押された時に chargeNote を表示しない
    /// </summary>
    public float minKeyInputtingSeconds = 0.10f;

    /// <summary>
    /// スクラッチが短時間で押された時に chargeNote を表示しない
    /// </summary>
    public float minScratchInputtingSeconds = 0.25f;

    /// <summary>
    /// レーンを透明にするかどうかを判定する
    /// </summary>
    bool isTransparent;


    /// <summary>
    /// Cached in Awake and handed to every note, which converts world positions to screen positions
    /// with it.
    /// </summary>
    Camera mainCamera;

    /// <summary>
    /// Sum of the unscaled widths of the created lanes, built up once in AddLanes.
    /// ResetLanePosition turns it into widthRatio, so the scaled widths add up to 1.
    /// </summary>
    float lanesWidthSum = 0;

    /// <summary>
    /// 各レーンの情報をDicに詰める
    /// </summary>
    void Awake()
    {

        // Built in Awake rather than as a field initializer because the entries read instance
        // prefab fields, which a field initializer cannot reference. SCRATCH2 is marked
        // isSameAsPrevLane, so it draws its own prefabs into SCRATCH1's lane object.
        keyLane = new Dictionary<Lane, LaneNoteInfo>
            {
                {
                    Lane.SCRATCH1, new LaneNoteInfo
                    {
                        laneScaleX = SCRATCH_LANE_SCALE_X,
                        notePrefab = scratch1Note,
                        chargeNotePrefab = scratch1ChargeNote,
                        outlinePrefab = noteOutline
                    }
                },
                {
                    Lane.SCRATCH2, new LaneNoteInfo
                    {
                        laneScaleX = SCRATCH_LANE_SCALE_X,
                        notePrefab = scratch2Note,
                        chargeNotePrefab = scratch2ChargeNote,
                        outlinePrefab = noteOutline2,
                        isSameAsPrevLane = true,
                    }
                },
                {
                    Lane.KEY1, new LaneNoteInfo
                    {
                        laneScaleX = WHITE_KEY_LANE_SCALE_X,
                        notePrefab = whiteNote,
                        chargeNotePrefab = whiteChargeNote,
                        outlinePrefab = noteOutline2
                    }
                },
                {
                    Lane.KEY2, new LaneNoteInfo
                    {
                        laneScaleX = BLACK_KEY_LANE_SCALE_X,
                        notePrefab = blackNote,
                        chargeNotePrefab = blackChargeNote,
                        outlinePrefab = noteOutline
                    }
                },
                {
                    Lane.KEY3, new LaneNoteInfo
                    {
                        laneScaleX = WHITE_KEY_LANE_SCALE_X,
                        notePrefab = whiteNote,
                        chargeNotePrefab = whiteChargeNote,
                        outlinePrefab = noteOutline2
                    }
                },
                {
                    Lane.KEY4, new LaneNoteInfo
                    {
                        laneScaleX = BLACK_KEY_LANE_SCALE_X,
                        notePrefab = blackNote,
                        chargeNotePrefab = blackChargeNote,
                        outlinePrefab = noteOutline
                    }
                },
                {
                    Lane.KEY5, new LaneNoteInfo
                    {
                        laneScaleX = WHITE_KEY_LANE_SCALE_X,
                        notePrefab = whiteNote,
                        chargeNotePrefab = whiteChargeNote,
                        outlinePrefab = noteOutline2
                    }
                },
                {
                    Lane.KEY6, new LaneNoteInfo
                    {
                        laneScaleX = BLACK_KEY_LANE_SCALE_X,
                        notePrefab = blackNote,
                        chargeNotePrefab = blackChargeNote,
                        outlinePrefab = noteOutline
                    }
                },
                {
                    Lane.KEY7, new LaneNoteInfo
                    {
                        laneScaleX = WHITE_KEY_LANE_SCALE_X,
                        notePrefab = whiteNote,
                        chargeNotePrefab = whiteChargeNote,
                        outlinePrefab = noteOutline2
                    }
                },
            };
        // Camera.main is looked up once here and reused for all conversions and notes.
        mainCamera = Camera.main;
    }

    void Start()
    {

        // 各スクリプトインスタンス
        timeKeeperScript = FindObjectOfType<TimeKeeperScript>();
        // Both scripts are looked up by type, so one instance of each must be in the scene before
        // Start runs.
        inputHistoryScript = FindObjectOfType<InputHistoryScript>();

        // ビューポートの上下部分
        Vector3 viewportLeftTop = GetViewportLeftTop();
        // The y values of the top-left and bottom-right viewport corners are stored negated.
        viewportTop = -viewportLeftTop.y;
        Vector3 viewportRightBottom = GetViewportRightBottom();
        viewportBottom = -viewportRightBottom.y;

        // Lanes must exist before the parent scale is recorded and before ResetLanePosition
        // positions them.
        AddLanes();

        // Recording the parent scale here keeps the first FixedUpdate from relaying the lanes
        // unless the scale actually changed.
        prevParentScale = gameObject.transform.parent.lossyScale;

        // 再生開始する時に　 highspeed を SetGreenNum で再計算
        CalcHighSpeed();

        // The first separator must exist before ResetLanePosition, which moves it to the
        // container's left edge.
        AddFirstSeparator();

        // Laneの再配置
        ResetLanePosition();
    }

    /// <summary>
    /// 各レーンを並び順に従って追加していく
    /// 
    /// </summary>
    void AddLanes()
    {
        // Holds the last entry that got its own lane object. A shared entry copies that lane, so
        // in every play-side order SCRATCH2 must come directly after SCRATCH1; an order starting
        // with a shared entry would dereference null.
        LaneNoteInfo prev = null;
        // プレイサイドによって読み込むレーンの順番を変更する
        foreach (Lane key in PLAYSIDE_LANES[playSide])
        {
            // Lineの情報
            LaneNoteInfo current = keyLane[key];

            // プレファーブからゲームオブジェクトを生成
            if (current.isSameAsPrevLane)
            {
                // No new lane, width or separator is made, so the shared lane counts once in
                // lanesWidthSum and in the layout.
                current.lane = prev.lane;
            }
            else
            {
                // The lane is created at its unscaled width; that width is kept as initialScale so
                // later layouts can rescale it without compounding.
                GameObject lane = AddLane(current.laneScaleX);

                // 読み込んだオブジェクトの大きさを保存しておく
                current.initialScale = lane.transform.localScale;

                // レーン全体の横幅に加算する
                lanesWidthSum += current.initialScale.x;

                // This uses the starting widthRatio, because the normalised ratio is only computed
                // later in ResetLanePosition.
                lane.transform.localScale = CalcLaneScale(lane.transform.localScale);

                // parentオブジェクトをセットする
                lane.transform.parent = gameObject.transform;

                // keyLaneにLane情報をまとめておく
                current.lane = lane;

                // Each real lane gets one separator, placed at its right edge during layout.
                current.separator = CreateLaneSeparator();


                // 処理の最後にだけ記録
                prev = current;
            }
        }
    }

    /// <summary>
    /// ノートのレーンを作る
    /// </summary>
    /// <param name="scaleX"></param>
    /// <returns></returns>
    private GameObject AddLane(float scaleX)
    {
        // A fresh copy of the lane prefab; AddLanes parents it under this container.
        GameObject lane = Instantiate(noteLane);

        // Initialize the new lane here
        lane.transform.localScale = new Vector3(scaleX, lane.transform.localScale.y);

        return lane;
    }

    /// <summary>
    /// 最初の区切り線を作る
    /// </summary>
    private void AddFirstSeparator()
    {
        firstSeparator = CreateLaneSeparator();
    }

    /// <summary>
    /// Laneを細いバーで区切る色線を作る
    /// </summary>
    /// <returns></returns>
    private GameObject CreateLaneSeparator()
    {
        // Separators are parented to the UI panel, unlike the lanes, so they are positioned in
        // screen coordinates through anchoredPosition.
        return Instantiate(laneSeparator, laneSeparatorPanel.transform);
    }

    /// <summary>
    /// 再配置
    /// </summary>
    public void ResetLanePosition()
    {
        // レーン全体の横幅の比率を求める
        widthRatio = 1.0f / lanesWidthSum;

        // コンテナの位置を中心に合わせて移動させる
        Vector3 localPosition = gameObject.transform.localPosition;
        // The scaled lane widths add up to 1, so anchoring the row at -0.5 centres it, spanning
        // -0.5 to 0.5 in the parent's space.
        gameObject.transform.localPosition = new Vector3(-0.5f, localPosition.y, localPosition.z);

        // プレイサイドのレーンを順に挿入する
        float fixIndex = 0.0f;
        // Lanes are laid out in the current play side's order, so SetPlaySide can reorder the
        // existing lane objects without rebuilding them.
        foreach (Lane key in PLAYSIDE_LANES[playSide])
        {
            // Lineの情報
            LaneNoteInfo laneInfo = keyLane[key];
            if (laneInfo.isSameAsPrevLane)
            {
                // A shared lane was already placed with its owner and must not move the running
                // offset.
                continue;
            }
            // レーンをずらして横一列に並べる
            laneInfo.lane.transform.localPosition = new Vector3(fixIndex, 0);
            laneInfo.lane.transform.localScale = CalcLaneScale(laneInfo.initialScale);
            // After the offset moves on, the separator is set to the screen x of the lane's local
            // point (1, 0).
            fixIndex += laneInfo.lane.transform.localScale.x;

            // 区切り線を移動させる

            laneInfo.separator.GetComponent<RectTransform>().anchoredPosition = ToLanePosition(laneInfo.lane.transform.TransformPoint(Vector3.right).x);
        }

        // firstNoteSeparatorの位置も調整する
        firstSeparator.GetComponent<RectTransform>().anchoredPosition = ToLanePosition(gameObject.transform.TransformPoint(Vector3.zero).x);
    }

    /// <summary>
    /// ワールド座標のxをスクリーン座標のxに変換する
    /// </summary>
    /// <returns></returns>
    private Vector3 ToLanePosition(float worldX)
    {
        // Only the screen x is kept; y and z are zero because the separator's vertical placement
        // comes from its anchor.
        return new Vector3(mainCamera.WorldToScreenPoint(new Vector3(worldX, 0)).x, 0, 0);
    }

    /// <summary>
    /// Left-topのワールド座標を取得
    /// </summary>
    /// <returns></returns>
    private Vector3 GetViewportLeftTop()
    {
        return mainCamera.ViewportToWorldPoint(new Vector3(0, 1, 0));
    }

    /// <summary>
    /// Right-bottomのワールド座標を取得
    /// </summary>
    private Vector3 GetViewportRightBottom()
    {
        return mainCamera.ViewportToWorldPoint(new Vector3(1, 0, 0));
    }

    void FixedUpdate()
    {
        // 幅が変更にせれた場合をチェック
        Vector3 parentScale = gameObject.transform.parent.lossyScale;
        // Any change in the parent's world scale changes where lanes land on screen, so the whole
        // layout and the separators are recomputed.
        if (parentScale != prevParentScale)
        {
            // 初期化
            prevParentScale = parentScale;

            // noteContainerの位置と大きさを修正
            ResetLanePosition();
        }

        // 再生開始する時に　 highspeed を SetGreenNum で再計算
        CalcHighSpeed();
        // The container moves down by seconds × highSpeed: 10 s at greenNum 250 gives y = -24.
        if (isAutoScroll)
        {

            // 秒数と高速度の掛け算でオフセットを求める
            float posY = timeKeeperScript.secondsFromStart * highSpeed;

            Vector3 localPosition = gameObject.transform.localPosition;
            gameObject.transform.localPosition = new Vector3(localPosition.x, -posY, localPosition.z);
        }
    }

    // 再生開始時や押下ボタンのgreenNumを変更した時に highspeed を再計算
    void CalcHighSpeed()
    {
        // 600 / 250 = 2.4. greenNum 0 gives positive infinity, because the division is in float.
        highSpeed = 600f / greenNum;
    }

    /// <summary>
    /// 指定した時間に合わせてnoteContainerのy座標を移動させ、その前後のノートを再描写する
    /// </summary>
    /// <param name="end">指定の時間(区間の終点)</param>
    /// <param name="pauseSeconds">一時停止している時間</param>
    /// <returns>0以下だったら0、pauseSecondsより大きかったらpauseSecondsを返す</returns>
    public float ScrollToTime(float end, float pauseSeconds)
    {
        // 画面に表示される時間幅を計算する
        float secondAccuracy = greenNum / 600f;
        // The visible span is greenNum / 600 seconds, the time needed to scroll one local unit:
        // about 0.417 s at greenNum 250. Notes are redrawn 10% of that span beyond each end.
        float start = end - secondAccuracy;
        float offset = secondAccuracy * 0.1f;

        // Moving start back by the same amount as end keeps the span. With a 0.417 s span, end 5
        // and pause 4: start becomes 4.583 - 1 = 3.583 and end becomes 4.
        if (end > pauseSeconds)
        {
            // 終点が一時停止よりも後だったら終点の位置に寄せる
            start -= end - pauseSeconds;
            end = pauseSeconds;
        }
        // Only end is clamped at zero; start may stay negative, which simply matches no history
        // entries.
        if (end < 0)
        {
            end = 0;
        }

        // 時間と高速度で、シークの座標を求める
        var y = -end * highSpeed;

        Vector3 localPosition = gameObject.transform.localPosition;

        // The y scroll is set the same way FixedUpdate does it, from the clamped end, so the drawn
        // notes line up with an auto-scrolled frame.
        gameObject.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);

        // 前後に少しずらしてノートを描写する
        ReDrawInputs(start - offset, end + offset);
        // The clamped end is returned so the caller can sync its own time to the position actually
        // shown.
        return end;
    }

    /// <summary>
    /// 再度ノートを描写する
    ///
    /// NOTE: シークした時の動作
    /// </summary>
    public void ReDrawInputs(float start, float end)
    {
        // ノートをすべて削除
        RemoveAllNotes();

        // 押し中ノーツをすべて削除
        inputHistoryScript.ClearInputting();
        // The held state is cleared first, so replaying starts from nothing held and the first
        // sample of each lane in the range becomes a new note.
        inputHistoryScript.GetHistoryList(start, end)
            .ForEach(history => DrawInputs(history.time, history.lanes));
    }

    /// <summary>
    /// 受け取った実行時間と鍵盤の情報から描画する
    /// </summary>
    /// <param name="time"></param>
    /// <param name="keys"></param>
    public void DrawInputs(float time, List<Lane> keys)
    {
        // Each key is either a continuation of a held lane, which stretches its charge note, or a
        // fresh press, which places a note and marks the lane held.
        keys.ForEach(lane =>
        {
            if (inputHistoryScript.IsInputting(lane))
            {
                // 押されている状態
                ApplyInputtingNote(lane, time);
            }
            else
            {
                // 初めて押された状態
                AddNote(lane, time);
            }
        });

        // 今回の押された鍵盤以外は今押されているものではないので、記録から消す
        inputHistoryScript.ApplyInputting(keys);
    }

    /// <summary>
    /// 押している状態にして、ChargeNoteを拡張させる
    /// </summary>
    void ApplyInputtingNote(Lane lane, float time)
    {
        // This cannot throw here, because DrawInputs calls it only for lanes IsInputting reports
        // as held.
        InputtingNoteInfo inputtingNoteInfo = inputHistoryScript.GetInputtingNoteInfo(lane);
        float seconds = time - inputtingNoteInfo.startSeconds;

        // 鍵盤の時で最小入力時間よりも小さい場合は
        // スクラッチの時で最小入力時間よりも小さい場合は
        if ((!AvailableLane.IsScratch(lane) && seconds < minKeyInputtingSeconds) ||
                        ((AvailableLane.IsScratch(lane) && seconds < minScratchInputtingSeconds)))
        {
            // Short presses leave the charge note at its initial scale. A key held 0.05 s against
            // the 0.10 s default is not stretched.
            return;
        }

        // Unity's == reports a destroyed object as null, so a charge note destroyed after leaving
        // the screen is skipped.
        if (inputtingNoteInfo.note == null)
        {
            return;
        }

        // 経過時間と高速度からChargeNoteのy方向の長さを計算
        Vector3 scale = CalcChargeNoteScale(keyLane[lane].lane.transform.localScale, inputtingNoteInfo.startSeconds, time);

        // The new scale is computed from the press start each time rather than added to the old
        // one, so repeated samples of the same hold do not accumulate.
        inputtingNoteInfo.note.transform.localScale = scale;
    }

    public void AddNote(Lane key, float time)
    {
        GameObject lane = keyLane[key].lane;

        // The normal note and the charge note are placed at the same position; only the charge
        // note is later stretched by ApplyInputtingNote.
        GameObject note = AddNote(key, keyLane[key].notePrefab, lane, time);

        GameObject chargeNote = AddNote(key, keyLane[key].chargeNotePrefab, lane, time);

        GameObject outlinePrefab = keyLane[key].outlinePrefab;

        NoteScript noteScript = note.GetComponent<NoteScript>();
        noteScript.time = time;
        noteScript.key = key;
        noteScript.outline = CreateOutline(note, outlinePrefab);
        noteScript.mainCamera = mainCamera;

        ChargeNoteScript chargeNoteScript = chargeNote.GetComponent<ChargeNoteScript>();
        chargeNoteScript.time = time;
        chargeNoteScript.key = key;
        chargeNoteScript.outline = CreateOutline(chargeNote, outlinePrefab);
        // 上に伸ばしていく場合基準である note(丸部分)の長さをスクリーン座標に変換して求める
        Vector3 worldZero = mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        // Adding the world point of the screen origin before converting back turns the note's
        // world size into a screen-pixel height.
        chargeNoteScript.noteHeight = mainCamera.WorldToScreenPoint(note.transform.lossyScale + worldZero).y;
        chargeNoteScript.mainCamera = mainCamera;

        // 今から押そうとしているnote情報を NoteInfo に保存
        InputtingNoteInfo inputtingNoteInfo = new InputtingNoteInfo
        {
            startSeconds = time,
            note = chargeNote,
            initialScale = chargeNote.transform.localScale,
            initialPosition = chargeNote.transform.localPosition,
        };
        // DrawInputs calls this only when the lane is not held, so the Add in InputHistoryScript
        // finds no existing key.
        inputHistoryScript.AddInputtingNoteInfo(key, inputtingNoteInfo);
    }

    private GameObject AddNote(Lane key, GameObject prefab, GameObject lane, float time)
    {
        // x 0.5 places the note in the middle of the lane, and y uses the same time × highSpeed
        // product that drives the scroll.
        GameObject note = Instantiate(prefab, lane.transform);
        note.transform.localScale = CalcNoteScale(keyLane[key].lane.transform.localScale);
        note.transform.localPosition = new Vector3(0.5f, time * highSpeed, 0);


        // 透明にする場合の処理
        if (isTransparent)
        {
            // Transparency is applied only when a note is created, so changing SetTransparent
            // leaves notes already drawn unchanged.
            note.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        }

        return note;
    }


    /// <summary>
    /// NoteにアウトラインとなるNoteを追加
    /// Editorで設定するとScaleがおかしくなるので、コードから設定する
    /// </summary>
    /// <param name="note"></param>
    private GameObject CreateOutline(GameObject note, GameObject outlinePrefab)
    {
        // The outline sits under the UI panel rather than the note; NoteScript moves and sizes it
        // each frame.
        return Instantiate(outlinePrefab, noteOutlinePanel.transform);
    }

    /// <summary>
    /// ChargeNoteの長さを返す
    /// </summary>
    /// <param name="laneScale"></param>
    /// <param name="startSeconds"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    private Vector3 CalcChargeNoteScale(Vector3 laneScale, float startSeconds, float time)
    {
        // default　スクラッチレーンとその他のレーンの差分を矯正
        float scaleX = (laneScale.x - CHARGE_NOTE_SCALE_OFFSET_X * widthRatio) / laneScale.x;

        // Length grows linearly with hold time: 0.5 s at highSpeed 2.4 gives a y scale of 1.2.
        float scaleY = (time - startSeconds) * highSpeed;
        return new Vector3(scaleX, scaleY);
    }

    /// <summary>
    /// Lane のサイズを横幅の比率に合わせて計算する
    /// </summary>
    /// <param name="scale"></param>
    /// <returns></returns>
    private Vector3 CalcLaneScale(Vector3 scale)
    {
        // 鍵盤数に応じて
        return new Vector3(scale.x * widthRatio, scale.y);
    }

    /// <summary>
    /// Lane レーン の大きさに対して、Note の大きさを決める
    /// </summary>
    /// <param name="laneScale"></param>
    /// <returns></returns>
    private Vector3 CalcNoteScale(Vector3 laneScale)
    {
        // 入力ボタンを想定した オフセット値
        // default(大体0.9くらい)
        float scaleX = (laneScale.x - NOTE_SCALE_OFFSET_X * widthRatio) / laneScale.x;
        // The panel is found by name on every note creation; the note's height uses the panel's
        // current sizeDelta.
        Vector2 contentSize = GameObject.Find("ContentPanel").GetComponent<RectTransform>().sizeDelta;

        // With a 592-high content panel and a container world y scale of 8.18, both ratios are 1
        // and scaleY is 0.01; halving the panel height doubles it.
        float scaleY = heightRatio * (BASE_HEIGHT / contentSize.y) * (BASE_SCALE_Y / gameObject.transform.lossyScale.y);
        return new Vector3(scaleX, scaleY);
    }

    public void SetPlaySide(string newPlaySide)
    {
        // An unchanged side returns early. Otherwise the existing lanes and separators are only
        // reordered, because ResetLanePosition reads the new order.
        if (newPlaySide == playSide)
        {
            return;
        }

        // 値の再割り当て
        playSide = newPlaySide;

        // 配置を修正する
        ResetLanePosition();
    }

    public void Pause()
    {
        if (!isAutoScroll)
        {
            return;
        }
        // Pausing only stops the automatic scroll; the notes stay where they are.
        isAutoScroll = false;
    }

    public void Play()
    {
        if (isAutoScroll)
        {
            return;
        }
        // Turning auto-scroll back on clears the notes drawn by hand while paused.
        isAutoScroll = true;

        // NOTE: 手動で停止中に押したノーツを消す
        RemoveAllNotes();
    }

    public void RemoveAllNotes()
    {
        // lane毎のループ
        foreach (Transform lane in gameObject.transform)
        {
            // notes毎のループ
            foreach (Transform note in lane)
            {
                // 削除
                Destroy(note.gameObject);
            }
        }

        // outline毎のループ
        foreach (Transform outline in noteOutlinePanel.transform)
        {
            // 削除
            Destroy(outline.gameObject);
        }
    }

    public void SetGreenNum(int greenNum)
    {
        // The new value takes effect at the next FixedUpdate through CalcHighSpeed; notes already
        // placed keep their old positions until they are redrawn.
        this.greenNum = greenNum;
    }

    public void SetTransparent(bool isTransparent)
    {
        this.isTransparent = isTransparent;
    }

    public void SetMinKeyInputtingSeconds(float seconds)
    {
        // ApplyInputtingNote reads this on every sample, so the change applies to holds already in
        // progress.
        minKeyInputtingSeconds = seconds;
    }

    public void SetMinScratchInputtingSeconds(float seconds)
    {
        minScratchInputtingSeconds = seconds;
    }
}

/// <summary>
/// レーン毎にどんなnoteを動作おさせるのか
/// </summary>
class LaneNoteInfo
{
    /// <summary>
    /// True only for an entry that reuses the previous entry's lane object instead of getting its
    /// own.
    /// </summary>
    public bool isSameAsPrevLane = false;
    public GameObject lane { get; set; }
    public GameObject separator { get; set; }
    public float laneScaleX { get; set; }
    /// <summary>
    /// The lane's scale before widthRatio is applied, so every layout rescales from the same base.
    /// </summary>
    public Vector3 initialScale;
    public GameObject notePrefab { get; set; }
    public GameObject chargeNotePrefab { get; set; }
    public GameObject outlinePrefab { get; set; }

}
