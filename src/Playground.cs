/*
 * Runs one ball-shooting game from layout to game over. Start measures the camera frustum to place
 * the playing area, the room grid and the per-column spawn points, then either spawns one ball and
 * three rows of items or rebuilds a saved game. Update drives a state machine: Gathering waits
 * until every ball is idle and one has reached the centre; Pulling lets the player aim and release
 * to fire all balls in a chain from idleBallStart; Shooting waits until no ball is in flight, then
 * adds a row and tweens every item one row up. Balls leaving the field while shooting are tweened
 * back through the nearer corner. Score, turn, difficulty and dead-poly counters go out as
 * EventDispatcher string events, and all but score are saved through PlaygroundBasicData.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using ZalraFen;

using Random = UnityEngine.Random;
using System.Linq;

using garlavio.ad;

public class Playground : MonoBehaviour
{
    [Header("Objects")]
    public Camera cam;

    public PlaygroundEdgeController edgeController;
    public PlaygroundGuideController guideController;

    public GameObject extraLeft;
    public GameObject extraRight;

    public GameObject ballPrefab;
    public GameObject polyPrefab;
    public GameObject powerupPrefab;

    public Transform ballsParent;
    public Transform itemsParent;

    [Header("Config")]
    public GameConfig config;

    /// <summary>
    /// Raised only through AddScore and compared with GameData.HighestScore at game over.
    /// </summary>
    public int score { get; private set; }

    /// <summary>
    /// Starts at Init, the enum's first value, until Start sets Gathering; SaveData refuses to
    /// write in Init or Over.
    /// </summary>
    public State state { get; private set; }

    /// <summary>
    /// roomRect is where items live, playgroundRect shrunk by ball-size margins; spawnableRect is
    /// roomRect trimmed to exactly the column width.
    /// </summary>
    public Rect roomRect { get; private set; }
    public Rect spawnableRect { get; private set; }
    public Rect playgroundRect { get; private set; }

    public int roomCols { get; private set; }
    public int roomRows { get; private set; }
    public Vector2 cornerLeft { get; private set; }
    public Vector2 cornerRight { get; private set; }
    /// <summary>
    /// Size of one grid cell; polyFreeSize is the gap left in a cell around a poly.
    /// </summary>
    public Vector2 polySpaceSize { get; private set; }
    public Vector2 polyFreeSize { get; private set; }
    public float polySize { get; private set; }

    /// <summary>
    /// One point per column, two cells below the playground bottom, from which new items tween up
    /// to their row.
    /// </summary>
    public List<Vector2> spawnPoss { get; private set; }
    public Vector2 idleBallStart { get; private set; }

    public List<Ball> balls { get; private set; }
    public List<GameItem> items { get; private set; }
    public Ball FirstBall { get; private set; }

    public bool isContinue { get; private set; }

    public bool paused { get; private set; }
    public bool shotOnce { get; private set; }
    /// <summary>
    /// Set by BallHitCenter when an idle ball reaches the centre and cleared after every shot.
    /// </summary>
    public bool firstBallReady { get; private set; }
    /// <summary>
    /// Set by the callback of the last move-up tween, so a new Pulling phase waits until all items
    /// have settled.
    /// </summary>
    public bool waitingForFinishGathering { get; private set; }
    public float lastShotTime { get; private set; }
    public float prepauseTimeScale { get; private set; }

    /// <summary>
    /// Inclusive x to y range for new poly HP; IncreaseDifficulty adds config.incrementHitPoints to
    /// it.
    /// </summary>
    public Vector2Int polyHitPoint { get; private set; }

    public int turn { get; private set; }
    public int difficulty { get; private set; }
    public int deadPolys { get; private set; }

    /// <summary>
    /// Read from the prefab, falling back to 1 when it has no Ball component.
    /// </summary>
    public float BallSize
    {
        get
        {
            var ballScr = ballPrefab.GetComponent<Ball>();
            if (ballScr != null) return ballScr.size;
            return 1;
        }
    }
    /// <summary>
    /// The larger of the normal and big ball size, used for every layout margin in Init.
    /// </summary>
    public float MaxBallSize
    {
        get
        {
            var ballScr = ballPrefab.GetComponent<Ball>();
            if (ballScr != null) return Mathf.Max(ballScr.size, ballScr.bigSize);
            return 1;
        }
    }

    public BallResource SelectedBall { get { return BallResources.Instance.Selected; } }

    #region Save/Load
    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// GameOver clears the saved data, so the Over check keeps a later call from writing a finished
    /// game back.
    /// </summary>
    public void SaveData()
    {
        if (state != State.Over && state != State.Init)
        {
            print("Saved data");
            PlaygroundData.SaveData(this);
        }
    }
    #endregion

    #region Game Init
    /// <summary>
    /// Init must run first: the controllers, the spawns and LoadData all read the layout and the
    /// lists it creates.
    /// </summary>
    private void Start()
    {
        Application.targetFrameRate = 60;
        Init();

        edgeController.Init(cam, this);
        guideController.Init(this);

        FindObjectOfType<GameUI>().Reposition();

        var continueData = Universe.ContinueData;
        if(continueData == null)
        {
            // A new game starts with one idle ball and rows 0, 1 and 2 filled.
            SpawnBall();
            SpawnItemsInRow(0);
            SpawnItemsInRow(1);
            SpawnItemsInRow(2);
        }
        else
        {
            isContinue = true;
            LoadData(continueData);
        }

        state = State.Gathering;
    }

    /// <summary>
    /// Each restored ball is moved by up to one BallSize in a random direction after its data is
    /// applied; items are spawned at the origin and then given their saved data.
    /// </summary>
    void LoadData(PlaygroundData data)
    {
        print("Loaded data");
        data.playgroundBasicData.Load(this);
        foreach(var ballData in data.ballDatas)
        {
            var spawnedBall = SpawnBall();
            ballData.Load(spawnedBall);

            spawnedBall.transform.position += (Vector3)Random.insideUnitCircle * BallSize;
        }
        foreach(var polyData in data.polyDatas)
        {
            var spawnedPoly = SpawnPoly(Vector2.zero);
            polyData.Load(spawnedPoly);
        }
        foreach(var powerupData in data.powerupDatas)
        {
            var spawnedPowerup = SpawnPowerup(Vector2.zero);
            powerupData.Load(spawnedPowerup);
        }
    }

    private void Init()
    {
        if(cam == null)
        {
            cam = Camera.main;
        }

        var v = new Vector3[4];
        // Corners of the full viewport on the far clip plane; the rect below spans from v[0] to
        // v[2].
        cam.CalculateFrustumCorners(new Rect(0, 0, 1, 1), cam.farClipPlane, Camera.MonoOrStereoscopicEye.Mono, v);
        var upperLeft = v[0];
        var upperRight = v[1];

        var lowerRight = v[2];
        var lowerLeft = v[3];

        var playgroundWidth = lowerRight.y - lowerLeft.y;
        var playgroundHeight = lowerRight.x - upperRight.x;

        float maxBallSize = MaxBallSize;
        float roomHPaddingTop = 2;
        float roomHPaddingBot = 0.5f;
        float edgeOutsideHalf = edgeController.outsideEdge.LineWidth / 2;

        // (0, 0) based
        var pgRect = new Rect(upperLeft, lowerRight - upperLeft);
        // The top is raised by 2 units and the bottom pulled in by 0.5.
        pgRect.yMax += roomHPaddingTop;
        pgRect.yMin += roomHPaddingBot;
        pgRect = pgRect.Grown(new Vector2(edgeOutsideHalf, 0));
        playgroundRect = pgRect;

        var roomRectAvailable = new Rect(pgRect);
        // The room leaves 2.5 ball sizes at the bottom, and its top stops 1.5 ball sizes plus 0.75
        // below the frustum top, minus both ramp heights.
        roomRectAvailable.yMin += maxBallSize * 2.5f;
        roomRectAvailable.yMax = upperRight.y - maxBallSize * 1.5f - 0.75f - edgeController.rampShortHeight - edgeController.rampLongHeight;

        // Two ball sizes on each side stay free between the room and the playground edge.
        roomRectAvailable.xMin += maxBallSize * 2;
        roomRectAvailable.xMax -= maxBallSize * 2;

        roomRect = roomRectAvailable;

        // The extra objects sit at the room bottom, centred in the left and right side gaps,
        // scaled to 0.75 of the ball size.
        var extraY = roomRect.yMin;
        var extraX = (roomRect.xMin + playgroundRect.xMin) / 2;
        var extraXR = (roomRect.xMax + playgroundRect.xMax) / 2;
        extraLeft.transform.position = new Vector3(extraX, extraY);
        extraRight.transform.position = new Vector3(extraXR, extraY);

        extraLeft.transform.localScale = extraRight.transform.localScale = Vector3.one * maxBallSize*0.75f;

        // Midpoints of the side gaps, 0.625 ball sizes below the room, used as the first target in
        // SuckupBall.
        var cornerY = roomRect.yMin - maxBallSize * 0.625f;
        cornerLeft = new Vector2((playgroundRect.xMin + roomRect.xMin) / 2, cornerY);
        cornerRight = new Vector2((playgroundRect.xMax + roomRect.xMax) / 2, cornerY);

        // Compute spawnable poly area
        roomCols = config.roomCols;
        // Example: room width 10, padding 0.5 and 6 columns give a cell of (10 - 1) / 6 = 1.5; a
        // room height of 14 then gives floor(14 / 1.5) = 9 rows.
        var spaceSize = (roomRect.width - config.roomHorizontalPadding * 2f) / roomCols;
        roomRows = Mathf.FloorToInt(roomRect.height / spaceSize);

        polySize = spaceSize - config.roomGridSpacing;
        polySpaceSize = Vector2.one * spaceSize;
        polyFreeSize = polySpaceSize - new Vector2(polySize, polySize);

        // With the numbers above, 10 - 6 * 1.5 = 1, so 0.5 is trimmed from each side.
        var indentWidth = (roomRect.width - roomCols * spaceSize) / 2;
        var srect = new Rect(roomRect);
        srect.xMin += indentWidth;
        srect.xMax -= indentWidth;
        spawnableRect = srect;

        spawnPoss = new List<Vector2>();
        for (int i = 0; i < roomCols; i++)
        {
            // Column centres: with xMin 0 and a 1.5 cell, the points fall at x = 0.75, 2.25, 3.75
            // and so on.
            spawnPoss.Add(new Vector2(spawnableRect.xMin + polySpaceSize.x * (i + 0.5f), playgroundRect.yMin - polySpaceSize.y * 2));
        }
        idleBallStart = new Vector2(roomRect.center.x, roomRect.yMax - maxBallSize * 0.65f);

        items = new List<GameItem>();
        balls = new List<Ball>();

        polyHitPoint = config.startHitPoints;
    }

    /// <summary>
    /// The new ball joins balls, so the Gathering and Shooting checks wait for it like any other.
    /// </summary>
    public void SpawnMoreBall(Ball ball)
    {
        var b = SpawnBall(ball.transform.position, true);
        // Random.Range(int, int) excludes the max, so this picks -1, 0 or 1, meaning a tilt of
        // -30°, straight up or +30°.
        b.rb.velocity = Quaternion.Euler(0, 0, Random.Range(-1, 2) * 30) * Vector2.up * config.ballSpawnPower;
    }
    #endregion

    #region Objects
    /// <summary>
    /// Without a position the ball appears at x 0, halfway between the room top and the playground
    /// top; it takes the selected skin and is announced with BALL_SPAWNED.
    /// </summary>
    private Ball SpawnBall(Vector2? sp = null, bool shooting = false)
    {
        var spawnPos = sp.HasValue ? sp.Value : new Vector2(0, (roomRect.yMax + playgroundRect.yMax) / 2);

        var spawnedObject = GameObject.Instantiate(ballPrefab, ballsParent);
        spawnedObject.transform.position = spawnPos;

        var ball = spawnedObject.GetComponent<Ball>();

        ball.Playground = this;
        ball.Sprite = SelectedBall.sprite;
        ball.TrailColor = SelectedBall.trailColor;
        ball.ColorMain = SelectedBall.mainTint;
        ball.ColorSecondary = SelectedBall.secondTint;

        if (shooting)
        {
            ball.SetBallShot(false);
        }
        else
        {
            ball.SetBallIdle();
        }
        balls.Add(ball);
        EventDispatcher.Instance.Dispatch("BALL_SPAWNED", ball);

        return ball;
    }

    /// <summary>
    /// Balls in any state other than Shoot are left alone.
    /// </summary>
    public void BallHitOutside(Ball ball)
    {
        if(ball.state == Ball.State.Shoot)
        {
            SuckupBall(ball);
        }
    }

    /// <summary>
    /// Only an idle ball counts, so a shot ball passing the centre does not arm the next turn.
    /// </summary>
    public void BallHitCenter(Ball ball)
    {
        if(ball.state == Ball.State.Idle)
        {
            firstBallReady = true;
        }
    }

    /// <summary>
    /// A tween chain: 0.25 s to the nearer corner, compared by squared distance with ties going
    /// right; then SetBallSuck and 1 s up to the playground top; then 0.1 s sideways on unscaled
    /// time; then an impulse back into the room and the ball becomes idle.
    /// </summary>
    void SuckupBall(Ball ball)
    {
        ball.rb.velocity = Vector2.zero;

        var dl2 = ((Vector2)ball.transform.position - cornerLeft).sqrMagnitude;
        var dr2 = ((Vector2)ball.transform.position - cornerRight).sqrMagnitude;

        bool left = dl2 < dr2;
        Vector2 corner = left ? cornerLeft : cornerRight;
        ball.rb.DOMove(corner, 0.25f)
            .OnComplete(() =>
            {
                ball.SetBallSuck();
                ball.rb.DOMoveY(playgroundRect.yMax, 1f)
                        .OnComplete(() =>
                        {
                            float sx = left ? roomRect.xMin : roomRect.xMax;
                            // Example: room xMin -4, centre 0 gives sx = (-4 - 0) * 0.25 = -1, a
                            // quarter of the way to the side.
                            sx = (sx - roomRect.center.x) * 0.25f + roomRect.center.x;

                            ball.rb.DOMoveX(sx, 0.1f).SetUpdate(true)
                                .OnComplete(() =>
                                {
                                    float targetX = Random.Range(roomRect.xMin, roomRect.xMax);
                                    // The random x is squeezed into the middle half of the room:
                                    // with xMin -4 and xMax 4, a pick of 3 becomes 1.5.
                                    targetX = (targetX - roomRect.center.x) * 0.5f + roomRect.center.x;
                                    Vector2 target = new Vector2(targetX, roomRect.yMax);
                                    Vector2 moveDir = target - (Vector2)ball.transform.position;
                                    // The impulse is three times the offset, so a farther target
                                    // gets a stronger push.
                                    ball.rb.AddForce(moveDir * 3, ForceMode2D.Impulse);
                                    ball.SetBallIdle();

                                    Debug.DrawLine(ball.transform.position, target);
                                });
                        });

            });
    }
    #endregion

    #region Items & State
    /// <summary>
    /// Each item takes a distinct random column and tweens to the row; onComplete is handed to
    /// every item, so it runs once per item.
    /// </summary>
    private void SpawnItemsInRow(int row, bool immediate = false, Action onComplete = null)
    {
        var shouldPowerUp = false;

        var freeSpawnPoss = new List<Vector2>(spawnPoss);

        int count = config.GetPolySpawnCount();
        for (int i = 0; i < count; i++)
        {
            // Asking for more items than there are columns stops once every column is used.
            if (freeSpawnPoss.Count <= 0) break;

            var itemPos = freeSpawnPoss[Random.Range(0, freeSpawnPoss.Count)];
            freeSpawnPoss.Remove(itemPos);

            // With powerupChance 0.1, about one item in ten becomes a powerup.
            var canSpawnPoly = Random.value > config.powerupChance;
            if (config.powerupByTurn)
            {
                // Turn-based mode: on turns divisible by powerupEachTurn, only the first item of
                // the row is a powerup; on other turns every item is a poly. Turn 0 counts, so all
                // three opening rows get one.
                if (turn % config.powerupEachTurn == 0 && !shouldPowerUp)
                {
                    canSpawnPoly = false;
                }
                else
                {
                    canSpawnPoly = true;
                }
            }

            if (canSpawnPoly)
            {
                var poly = SpawnPoly(itemPos);
                MoveItemTo(poly, row, immediate ? 0 : 0.5f, onComplete: onComplete);
            }
            else // Spawn power up
            {
                var powerup = SpawnPowerup(itemPos);
                MoveItemTo(powerup, row, immediate ? 0 : 0.5f, onComplete: onComplete);

                shouldPowerUp = true;
            }
        }
    }

    /// <summary>
    /// The x shift stays inside the free gap: gap 0.2 and shifting 1 give a shift between -0.1 and
    /// 0.1.
    /// </summary>
    public Poly SpawnPoly(Vector2 spawnPos)
    {
        spawnPos.x += polyFreeSize.x * config.polyRandomShifting * Random.Range(-0.5f, 0.5f);

        var spawnedObject = GameObject.Instantiate(polyPrefab, itemsParent);
        spawnedObject.transform.position = spawnPos;

        var poly = spawnedObject.GetComponent<Poly>();

        poly.Playground = this;
        
        // A single roll picks the type: with bombChance 0.05 and starChance 0.1, 0.03 is a Bomb,
        // 0.12 a Star and 0.5 leaves the prefab's type.
        var chance = Random.value;
        if (chance <= config.bombChance + config.starChance)
        {
            if (chance <= config.bombChance)
            {
                poly.type = Poly.Type.Bomb;
            }
            else
            {
                poly.type = Poly.Type.Star;
            }
        }

        poly.Size = this.polySize;
        poly.Rotation = poly.type == Poly.Type.Normal ? Random.Range(0, 360) : 0;

        // Level stays -1 until MoveItemTo's tween finishes.
        poly.Level = -1;
        poly.MaxLevel = roomRows - 1;

        // Random.Range on ints excludes the maximum, so the + 1 makes polyHitPoint.y possible.
        poly.MaxHP = poly.HP = Random.Range(polyHitPoint.x, polyHitPoint.y + 1);
        if (poly.type == Poly.Type.Normal)
        {
            poly.SetRandomPointCount();
        }

        poly.OnSpawned();
        poly.UpdateAppearance();

        items.Add(poly);
        return poly;
    }

    public PowerUp SpawnPowerup(Vector2 spawnPos)
    {
        var spawnedObject = GameObject.Instantiate(powerupPrefab, itemsParent);
        spawnedObject.transform.position = spawnPos;

        var powerup = spawnedObject.GetComponent<PowerUp>();

        powerup.Playground = this;

        // Powerups are half a poly's size.
        powerup.Size = this.polySize * 0.5f;
        powerup.Level = -1;
        powerup.MaxLevel = roomRows - 1;

        powerup.OnSpawned();

        items.Add(powerup);
        return powerup;
    }

    /// <summary>
    /// The previous time scale is kept so unpausing restores a sped-up scale; a second call while
    /// paused is ignored.
    /// </summary>
    public void PauseGame()
    {
        if (!paused)
        {
            paused = true;
            prepauseTimeScale = Time.timeScale;
            Time.timeScale = 0;

            EventDispatcher.Instance.Dispatch("GAME_PAUSED", this);
        }
    }
    public void UnpauseGame()
    {
        if (paused)
        {
            paused = false;
            Time.timeScale = prepauseTimeScale;
        }
    }

    public float GetRowY(int row)
    {
        // Row centre: with 9 rows, row 0 sits 0.5/9 of the room height above yMin. The lerp is
        // unclamped, so rows past the top land above yMax.
        float normalized = (row + 0.5f) / roomRows;
        return Mathf.LerpUnclamped(roomRect.yMin, roomRect.yMax, normalized);
    }
    public void MoveItemTo(GameItem go, int level, float delay = 0, float time = 0.5f, Action onComplete = null)
    {
        // Level is only set when the tween finishes.
        go.transform.DOMoveY(GetRowY(level), time).SetDelay(delay)
            .OnComplete(() =>
            {
                go.Level = level;
                go.OnMovedToLevel();

                if (onComplete != null) onComplete();
            });
    }

    /// <summary>
    /// Items spawned just before this call still have Level -1, so they sort first and move to
    /// level 0.
    /// </summary>
    private void MoveAllItemsUp(Action onComplete = null)
    {
        // Items.Count is zero when the field is empty. The float division then gives infinity and
        // Min keeps the max value.
        float moveUpTime = Mathf.Min(config.moveUpEachTimeMax, config.moveUpTotalTime / items.Count);
        // Item i starts i * moveUpTime after the first. Only the last item in this ordering carries
        // the callback; all tweens are equal in length and it starts last, so it fires when the
        // whole step is done.
        var ordered = items.OrderBy(i => i.Level).ThenBy(i => i.transform.position.x).ToList();

        for (int i = 0; i < ordered.Count; i++)
        {
            var item = ordered[i];
            MoveItemTo(item, item.Level + 1, i * moveUpTime, onComplete: i == ordered.Count - 1 ? onComplete : null);
        }
    }
    #endregion

    #region Update
    void Update()
    {
        bool shouldHideGuide = false;

        if (state == State.Gathering)
        {
            // Wait for all balls to come down
            if (AllIdleBalls() && firstBallReady)
            {
                // The first gathering of a fresh or loaded game needs no move-up, so it goes on
                // when shotOnce is false.
                if (waitingForFinishGathering || !shotOnce)
                {
                    waitingForFinishGathering = false;

                    foreach (var ball in balls)
                    {
                        ball.ReadyBall();
                    }
                    state = State.Pulling;
                    // The turn advances, and the game is saved, only after a shot.
                    if (shotOnce) TurnUp();

                    if(config.increaseDifficultyByTurns)
                    {
                        // This runs when the phase starts, turn 0 included: with interval 5,
                        // difficulty rises on turns 0, 5, 10 and so on.
                        if(turn % config.increaseDifficultyInterval == 0)
                        {
                            IncreaseDifficulty();
                        }
                    }

                    EventDispatcher.Instance.Dispatch("GAME_STATE", state);
                }
            }
        }
        else if (state == State.Pulling)
        {
            // Chosen once per Pulling phase; physics is turned off while it glides to the launch
            // point.
            if (FirstBall == null)
            {
                FirstBall = GetFirstBall();
                if (FirstBall != null)
                {
                    FirstBall.AffectPhysics = false;
                    FirstBall.transform.DOMove(idleBallStart, 0.125f);
                }
            }

            // The ray's origin is taken as the pointer's world position.
            Vector2 mpos = GetMouseWorld(Input.mousePosition);

            if (FirstBall != null && IsShootablePosition(mpos) && InputUtils.PointerOverNothing())
            {
                if (Input.GetMouseButton(0))
                {
                    guideController.ShowGuide(mpos);
                    shouldHideGuide = true;
                }

                // Releasing always hides the guide, but a release while paused does not shoot.
                if (Input.GetMouseButtonUp(0))
                {
                    guideController.HideGuide();
                    if (!paused)
                    {
                        ShootBallsToward(mpos);
                        shotOnce = true;
                        lastShotTime = Time.time;
                        FirstBall = null;
                        firstBallReady = false;
                        state = State.Shooting;

                        EventDispatcher.Instance.Dispatch("GAME_STATE", state);
                    }
                }
            }
        }
        else if (state == State.Shooting)
        {
            // No ball is left in Shoot: the round ends with a new row at level 0, a one-row step
            // for all items and normal speed.
            if (!AnyActiveBalls())
            {
                SpawnItemsInRow(0, true);
                MoveAllItemsUp(() => { waitingForFinishGathering = true; });
                state = State.Gathering;

                AllowSpeedup(false);
                SpeedUp(false);

                EventDispatcher.Instance.Dispatch("GAME_STATE", state);
            }
            else
            {
                // After autoSpeedupWait seconds from the shot, the UI is told speed-up is allowed,
                // and a press keeps speedUpTimeScale until the round ends.
                if (Time.time - lastShotTime > config.autoSpeedupWait)
                {
                    AllowSpeedup(true);
                    // A press while paused, such as on the pause menu, leaves the paused time alone.
                    if (Input.GetMouseButtonDown(0) && !paused)
                    {
                        SpeedUp(true);
                    }
                }
            }
        }

        // The guide stays visible only on frames where the button is held over a valid aim point.
        if (!shouldHideGuide) guideController.HideGuide(1, false);
    }

    void AllowSpeedup(bool allow)
    {
        EventDispatcher.Instance.Dispatch("ALLOW_SPEEDUP", allow);
    }

    void SpeedUp(bool fast)
    {
        Time.timeScale = fast ? config.speedUpTimeScale : 1;
    }
    #endregion

    #region Getter
    /// <summary>
    /// The playground area with its top cut half a cell below the room top, so aim points above
    /// that line are rejected.
    /// </summary>
    private bool IsShootablePosition(Vector3 v)
    {
        var rect = new Rect(playgroundRect);
        rect.yMax = roomRect.yMax - polySpaceSize.y * 0.5f;

        return rect.Contains(v);
    }
    #endregion

    #region Events
    /// <summary>
    /// Score rises by the HP the hit removed.
    /// </summary>
    public void OnBallHitPoly(Ball ball, Poly poly, int hpDecrease)
    {
        AddScore(hpDecrease);
    }

    public void OnPolyTouchedMax()
    {
        GameOver();
    }

    /// <summary>
    /// In kill-based mode difficulty rises on every interval-th dead poly: with interval 10, on the
    /// 10th, 20th and so on.
    /// </summary>
    public void OnPolyDead(Poly poly)
    {
        deadPolys++;

        if(!config.increaseDifficultyByTurns)
        {
            if (deadPolys % config.increaseDifficultyInterval == 0)
            {
                IncreaseDifficulty();
            }
        }
    }
    #endregion

    #region Game cont'd
    /// <summary>
    /// Everything after the guard runs in the ad callback, whatever its result; saved data is
    /// cleared and the highscore event carries the old and new values.
    /// </summary>
    private void GameOver()
    {
        if (state != State.Over)
        {
			AdsMaster.ShowInterstitial(new InterstitialCallBack((ShowAdResult result) => {

				SpeedUp(false);
				PlaygroundData.ClearSavedData();

				state = State.Over;

				FirebaseLogger.EndLevel();
				FirebaseLogger.PostScore(score);

				EventDispatcher.Instance.Dispatch("GAME_OVER", this);

				if (score > GameData.HighestScore)
				{
					EventDispatcher.Instance.Dispatch("DATA_HIGHSCORE_NEW", new int[] { GameData.HighestScore, score });
					GameData.HighestScore = score;
				}

			}));
        }
    }

    /// <summary>
    /// The lowest idle ball, ties broken by distance to the launch point; null when no ball is
    /// idle.
    /// </summary>
    Ball GetFirstBall()
    {
        return balls
            .Where(b => b.state == Ball.State.Idle)
            .OrderBy(b => b.transform.position.y)
            .ThenBy(b => ((Vector2)b.transform.position - idleBallStart).sqrMagnitude)
            .FirstOrDefault();
    }

    void ShootBallsToward(Vector2 v)
    {
        if (balls.Count <= 0) return;

        // FirstBall is pulled out, then put back at the front so it launches first.
        var sortedBalls = balls
            .Except(new[] { FirstBall })
            .OrderBy(b => b.transform.position.y)
            .ThenBy(b => ((Vector2)b.transform.position - idleBallStart).sqrMagnitude)
            .ToList();

        // Every ball gets the same velocity: the direction to the target scaled to ballShootPower.
        var dir = v - idleBallStart;
        dir = dir.normalized * config.ballShootPower;

        float moveTime = 0.125f;

        // First ball
        if (FirstBall != null)
        {
            FirstBall.AffectPhysics = true;
            sortedBalls.Insert(0, FirstBall);
        }

        ShootEachBall(sortedBalls, 0, idleBallStart, moveTime, dir);
    }
    
    /// <summary>
    /// Recursive chain: each ball is marked shot, slides to startPos (the first at once, the rest
    /// over moveTime) and only then is launched and the next one started; three balls launch about
    /// 0, 0.125 and 0.25 s apart.
    /// </summary>
    void ShootEachBall(List<Ball> sortedBalls, int index, Vector3 startPos, float moveTime, Vector3 dir)
    {
        if (index < 0 || index >= sortedBalls.Count) return;

        var b = sortedBalls[index];
        b.SetBallShot(true);
        b.rb.velocity = Vector2.zero;

        b.rb.DOMove(startPos, index == 0 ? 0 : moveTime)
            .OnComplete(() =>
            {
                SoundManager.PlayBallShot();

                // The position is snapped so every ball leaves from the same point.
                b.transform.position = startPos;
                b.rb.velocity = dir;

                ShootEachBall(sortedBalls, index + 1, startPos, moveTime, dir);
            });
    }

    Vector2 GetMouseWorld(Vector2 v)
    {
        Ray r = cam.ScreenPointToRay(v);
        return r.origin;
    }

    public void AddScore(int i)
    {
        score += i;
        EventDispatcher.Instance.Dispatch("SCORE_CHANGED", score);
    }

    /// <summary>
    /// Saving after the increment makes a resumed game start on the new turn.
    /// </summary>
    void TurnUp()
    {
        turn++;
        SaveData();

        EventDispatcher.Instance.Dispatch("TURN_UP", turn);
    }

    /// <summary>
    /// The range grows by a vector: (1, 3) plus an increment of (1, 2) gives (2, 5).
    /// </summary>
    void IncreaseDifficulty()
    {
        print("Increased difficulty");
        difficulty++;

        polyHitPoint += config.incrementHitPoints;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// True for an empty list.
    /// </summary>
    bool AllIdleBalls()
    {
        return balls.All(b => b.state == Ball.State.Idle);
    }

    /// <summary>
    /// False for an empty list.
    /// </summary>
    bool AnyActiveBalls()
    {
        return balls.Any(b => b.state == Ball.State.Shoot);
    }
    #endregion

    #region Different DataObj
    /// <summary>
    /// Stores HP range, turn, difficulty and dead polys under string keys that Load must read back
    /// unchanged; score is not stored.
    /// </summary>
    [Serializable]
    public class PlaygroundBasicData : DataObject
    {
        public PlaygroundBasicData(Playground plg)
        {
            SetObject("polyHP", (SerializableVector2)plg.polyHitPoint);
            SetObject("turn", plg.turn);
            SetObject("difficulty", plg.difficulty);
            SetObject("dead-polys", plg.deadPolys);
        }

        public void Load(Playground plg)
        {
            plg.polyHitPoint = (Vector2Int) GetObject<SerializableVector2>("polyHP");
            plg.turn = GetObject<int>("turn");
            plg.difficulty = GetObject<int>("difficulty");
            plg.deadPolys = GetObject<int>("dead-polys");
        }
    }

#endregion
    public enum State
    {
        Init,
        Gathering,
        Animating,
        Pulling,
        Shooting,
        Over
    }
}
