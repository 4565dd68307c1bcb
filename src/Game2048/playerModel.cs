/*
 * Runs the board logic of the sliding-tile game, using a dictionary that maps each grid slot to
 * the tile object in that cell or to null, with row = index / gameScale, column = index %
 * gameScale and row 0 at the top. DoMatch turns a swipe into one of four directions. NumberMove
 * plans every tile's destination and merge in numInfo without touching the scene, and StartMove
 * then carries those plans out, recycling absorbed tiles, tweening the rest and totalling the
 * score. After a real move a tile spawns, the board is saved to PlayerPrefs, and a full board with
 * no equal neighbours ends the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Game2048
{
    /// <summary>
    /// One shared instance through Singleton; CompelStart must have run before any move, because it
    /// builds cells and numbers, which every other method indexes.
    /// </summary>
    public class PlayerModel : Singleton<PlayerModel>
    {
        /// <summary>
        /// Hooks filled from outside (GameView's Start assigns most of them); this class itself
        /// calls d_changeScore, d_playAddEff, d_getColor and d_gameOver.
        /// </summary>
        public PlayAddEff d_playAddEff;
        public ChangeScore d_changeScore;
        public ClickUp d_clickUp;
        public OnNewGame d_onNewGame;
        public OnGameConfig d_onGameConfig;
        public NewGameYes d_newGameYes;
        public NewGameNo d_newGameNo;
        public EffMute d_effMute;
        public OnSetPanelColor d_onSetPanelColor;
        public OnSetNumberColor d_onSetNumberColor;
        public GetColor d_getColor;
        public GameOver d_gameOver;

        private GridLayoutGroup gamePanel;
        /// <summary>
        /// Side length of the square grid; all row and column arithmetic below divides by it or
        /// takes remainders by it.
        /// </summary>
        private int gameScale;
        /// <summary>
        /// Base tile value: new tiles are gameNum or gameNum * 2, and SetNumberColor takes the
        /// logarithm to this base to pick a colour.
        /// </summary>
        private int gameNum;

        private Transform[] cells;
        /// <summary>
        /// Keys 0 to cells.Length - 1 are added once in CompelStart so lookups never miss. During
        /// planning, entries stay at their old slots; only ReadyMove moves them.
        /// </summary>
        private Dictionary<int, _2048number> numbers;
        private Image numberColor;
        private List<int> toDeleteNum;

        private _2048number numPrefab;
        /// <summary>
        /// Number of tiles that got a destination in the current planning pass; DoMatch treats zero
        /// as a swipe that changes nothing, and resets it after each real move.
        /// </summary>
        private int canMove;
        /// <summary>
        /// Sum of merged tile values during one StartMove, reported once through d_changeScore and
        /// then cleared.
        /// </summary>
        private int tmpAddScore;

        /// <summary>
        /// Set when DoMatch finds a full board with no merge left; CompelStart clears it.
        /// </summary>
        public bool gameOver = false;
        /// <summary>
        /// First index into the colour table, the theme chosen in GameView's number-colour
        /// dropdown.
        /// </summary>
        public int numberColors;

        void Start()
        {
            // Hands CompelStart to the controller, which decides when a game starts; nothing else
            // here works until that call.
            Singleton<_2048gameController>.Instance.d_compelStart = CompelStart;
        }

        private void CompelStart()
        {
            numPrefab = Singleton<_2048gameController>.Instance.objectPoolConfig.numPrefab;
            gameOver = false;
            // Seeds Unity's random generator from the system tick count so spawn positions and
            // values differ between runs.
            Random.InitState(System.Environment.TickCount);
            numbers = new Dictionary<int, _2048number>();

            gameScale = Singleton<_2048gameController>.Instance.gameScale;
            gameNum = Singleton<_2048gameController>.Instance.gameNum;
            gamePanel = Singleton<_2048gameController>.Instance.gamePanel;
            // Cells are the grid panel's children in sibling order, so index i in cells and in
            // numbers is the same on-screen slot; the slot count comes from childCount, not from
            // gameScale.
            cells = new Transform[gamePanel.transform.childCount];

            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = gamePanel.transform.GetChild(i);
                numbers.Add(i, null);
            }

            // Fresh per-game state; LoadData then either restores the saved board or spawns two
            // starting tiles.
            canMove = 0;
            tmpAddScore = 0;
            toDeleteNum = new List<int>();

            LoadData();
        }

        //在随机空格生成一个新数字
        private void NumberGenerate()
        {
            // Redraws random slots until one has a null dictionary entry or a cell with no child.
            int index = Random.Range(0, cells.Length);
            while (numbers[index] != null && cells[index].childCount != 0)
            {
                index = Random.Range(0, cells.Length);
            }

            //从对象池里取出一个number对象并处理
            _2048number tmpNumber = Singleton<_2048gameController>.Instance.GetObject(numPrefab);

            tmpNumber.transform.SetParent(cells[index].transform);
            tmpNumber.transform.localPosition = Vector3.zero;
            tmpNumber.numInfo.index = index;
            // A targetIndex and targetNum of -1 mean no planned move and no planned merge; the
            // planning and ReadyMove code test for exactly this mark.
            tmpNumber.numInfo.targetIndex = -1;
            tmpNumber.numInfo.targetNum = -1;

            // Integer Random.Range excludes the upper bound, so this draws 0 to 8 and one spawn in
            // nine gets gameNum * 2, for example 4 when gameNum is 2.
            if (Random.Range(0, 9) == 8)
            {
                tmpNumber.SetNum(gameNum * 2);
            }
            else
            {
                tmpNumber.SetNum(gameNum);
            }
            tmpNumber.name = (System.DateTime.Now.Millisecond * index).ToString();

            numbers[index] = tmpNumber;
            SetNumberColor(index, tmpNumber.numInfo.number);
        }

        //根据数字大小从颜色表中取颜色
        private void SetNumberColor(int index, int number)
        {
            // The colour slot comes from the doublings of the value from gameNum, counted from 1:
            // with gameNum 2, a tile of 8 gives log 3, parsed back from its string as 3, and
            // colour slot 2.
            int y = int.Parse(Mathf.Log(number * 2 / gameNum, 2).ToString());
            numberColor = numbers[index].GetComponent<Image>();
            Color color;
            // d_getColor returns the HTML colour string stored at colorInfo[numberColors][y - 1].
            ColorUtility.TryParseHtmlString(d_getColor(numberColors, y - 1), out color);
            numberColor.color = color;
        }

        //传入的偏移量在最大轴的方向进行移动，比如offset.right最大,则进行右方向的移动
        public void DoMatch(Vector2 _offset)
        {
            // A zero offset is ignored. The larger axis wins and equal magnitudes fall to the
            // vertical branch. Direction codes used everywhere: 0 right, 1 left, 2 up (positive
            // y), 3 down.
            if (_offset != Vector2.zero)
            {
                int dir;

                if (Mathf.Abs(_offset.x) > Mathf.Abs(_offset.y))
                {
                    if (_offset.x > 0)
                    {
                        dir = 0;
                        NumberMove(dir);
                    }
                    else
                    {
                        dir = 1;
                        NumberMove(dir);
                    }
                }
                else
                {
                    if (_offset.y > 0)
                    {
                        dir = 2;
                        NumberMove(dir);
                    }
                    else
                    {
                        dir = 3;
                        NumberMove(dir);
                    }
                }

                // Only a swipe that planned at least one move changes the board, spawns a tile and
                // saves.
                if (canMove > 0)
                {
                    StartMove(dir);

                    int i;
                    // Only tests whether any cell is empty; one tile is spawned, the board is
                    // saved, and the loop stops.
                    for (i = 0; i < cells.Length; i++)
                    {
                        if (cells[i].childCount == 0)
                        {
                            NumberGenerate();
                            SaveData();
                            break;
                        }
                    }

                    //判断游戏是否结束
                    int grids = 0;
                    // Counts occupied cells; CheckMove is consulted only for a full board, since
                    // any empty cell still leaves a possible move.
                    for (i = 0; i < cells.Length; i++)
                    {
                        if (cells[i].childCount != 0)
                        {
                            grids++;
                        }
                    }
                    if (grids == cells.Length && CheckMove() == 0)
                    {
                        int hiScore = PlayerPrefs.GetInt("highScore");
                        PlayerPrefs.SetInt("highScore", hiScore);
                        gameOver = true;

                        //游戏结束清除数据
                        string key;
                        // With these keys deleted, the next LoadData finds none and starts a fresh
                        // board with two tiles.
                        for (i = 0; i < cells.Length; i++)
                        {
                            key = "numberIndex" + i;
                            if (PlayerPrefs.HasKey(key))
                            {
                                PlayerPrefs.DeleteKey(key);
                            }
                        }
                        d_gameOver();
                    }
                    grids = 0;
                    canMove = 0;
                }

            }
        }

        /// <summary>
        /// Plans a move by filling numInfo.targetIndex and targetNum, skipping tiles already on the
        /// destination edge. Right and down walk slots from high to low, left and up from low to
        /// high, so each tile is planned after the tile in front of it and can read that tile's
        /// plan.
        /// </summary>
        private void NumberMove(int dir)
        {
            switch (dir)
            {
                default: break;
                case 0:     //right
                    {
                        for (int i = numbers.Count - 1; i >= 0; i--)
                        {
                            if (numbers[i] != null &&
                                i % gameScale != gameScale - 1)
                            {
                                RightAndDownMove(i, dir);
                            }
                        }
                    }
                    break;
                case 1:     //left
                    {
                        for (int i = 0; i < numbers.Count; i++)
                        {
                            if (numbers[i] != null &&
                                i % gameScale != 0)
                            {
                                LeftAndUpMove(i, dir);
                            }
                        }
                    }
                    break;
                case 2:     //up
                    {
                        for (int i = 0; i < numbers.Count; i++)
                        {
                            if (numbers[i] != null &&
                                i / gameScale != 0)
                            {
                                LeftAndUpMove(i, dir);
                            }
                        }
                    }
                    break;
                case 3:     //down
                    {
                        for (int i = numbers.Count - 1; i >= 0; i--)
                        {
                            if (numbers[i] != null &&
                                i / gameScale != gameScale - 1)
                            {
                                RightAndDownMove(i, dir);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Scans from index toward the edge for dir. If every slot up to the edge is empty it
        /// returns how many there are; at the first occupied slot it returns (empties + 1) * 500,
        /// so result / 500 is that tile's distance counted from index as 1. Example with gameScale
        /// 4, dir 0, index 2: slot 2 empty and slot 3 occupied gives 1000, while both empty gives
        /// 2.
        /// </summary>
        private int FindNull(int index, int dir)
        {
            int tmpMove = 0;
            int step;
            int tmpMoveIndex;
            switch (dir)
            {
                case 3:
                    step = gameScale;
                    // One past the bottom slot of index's column: for gameScale 4 and column 1, 16
                    // - 2 = 14, so a scan from 1 visits 1, 5, 9 and 13.
                    tmpMoveIndex = ((gameScale * gameScale) - (gameScale - (index % gameScale) - 1));
                    for (int i = index; i < tmpMoveIndex; i += step)
                    {
                        if (numbers[i] == null)
                        {
                            tmpMove++;
                        }
                        else
                        {
                            tmpMove += 1;
                            return tmpMove * 500;
                        }
                    }
                    return tmpMove;
                case 0:
                    step = 1;
                    // Start of the next row, so the scan stays inside index's row.
                    tmpMoveIndex = ((index / gameScale) + 1) * gameScale;
                    for (int i = index; i < tmpMoveIndex; i += step)
                    {
                        if (numbers[i] == null)
                        {
                            tmpMove++;
                        }
                        else
                        {
                            tmpMove += 1;
                            return tmpMove * 500;
                        }
                    }
                    return tmpMove;
                case 1:
                    step = 1;
                    // First slot of index's row, included in the scan.
                    tmpMoveIndex = (index / gameScale) * gameScale;
                    for (int i = index; i >= tmpMoveIndex; i -= step)
                    {
                        if (numbers[i] == null)
                        {
                            tmpMove++;
                        }
                        else
                        {
                            tmpMove += 1;
                            return tmpMove * 500;
                        }
                    }
                    return tmpMove;
                case 2:
                    step = gameScale;
                    // A column's top slot index equals its column number.
                    tmpMoveIndex = (index % gameScale);
                    for (int i = index; i >= tmpMoveIndex; i -= step)
                    {
                        if (numbers[i] == null)
                        {
                            tmpMove++;
                        }
                        else
                        {
                            tmpMove += 1;
                            return tmpMove * 500;
                        }
                    }
                    return tmpMove;
            }
            return 0;
        }

        /// <summary>
        /// Plans tile i for a right move (step 1) or a down move (step gameScale). The loop body
        /// returns on its first pass, so it takes a single look at the slots after i. The return
        /// codes 1 to 6 name the case taken and 0 means the tile stays; NumberMove ignores them and
        /// only canMove counts.
        /// </summary>
        private int RightAndDownMove(int i, int dir)
        {
            int step;
            int tmpIndex;
            if (dir == 3)
            {
                step = gameScale;
                tmpIndex = gameScale * gameScale - (gameScale - (i % gameScale) - 1);
            }
            else
            {
                step = 1;
                tmpIndex = ((i / gameScale) + 1) * gameScale;
            }

            for (int j = i + step; j < tmpIndex;)
            {
                int tmpData = FindNull(j, dir);
                //有空位
                if (tmpData > 0 && tmpData < 500)
                {
                    numbers[i].numInfo.targetIndex = i + tmpData * step;
                    canMove++;
                    return 1;
                }
                //针对格子位移数量和所在位置数字大小进行判断
                else if (tmpData >= 500)
                {
                    // Slot of the first tile ahead: with i = 1 and tmpData 1000, 1 + 2 * 1 = 3.
                    int tmpOffset = i + tmpData / 500 * step;
                    if (numbers[tmpOffset] != null)
                    {
                        //数字相同
                        if (numbers[tmpOffset].numInfo.number == numbers[i].numInfo.number)
                        {
                            // A set targetNum means the tile ahead already absorbs another this
                            // move, so there is no second merge; tile i only parks one step behind
                            // that destination, if that is further than the slot next to it.
                            if (numbers[tmpOffset].numInfo.targetNum != -1)
                            {
                                if ((numbers[tmpOffset].numInfo.targetIndex -
                                    numbers[i].numInfo.index) > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.targetIndex - step;
                                    canMove++;
                                    return 2;
                                }
                            }
                            else
                            {
                                // Merge: tile i takes the destination of the tile ahead, or that
                                // tile's slot if it stays, and plans double its value. The tile
                                // ahead gets -1 so ReadyMove recycles it, and i's own targetNum
                                // now blocks tiles behind from merging into it.
                                if (numbers[tmpOffset].numInfo.targetIndex != -1)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.targetIndex;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    //数字被消除,标记为-1
                                    numbers[tmpOffset].SetNum(-1);
                                    canMove++;
                                    return 3;
                                }
                                else
                                {
                                    numbers[i].numInfo.targetIndex = tmpOffset;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    numbers[tmpOffset].SetNum(-1);
                                    canMove++;
                                    return 4;
                                }
                            }
                        }
                        //数字不同
                        else
                        {
                            // Different values: tile i stops right behind the tile ahead, at its
                            // planned slot or its current slot minus step; when that would be i's
                            // own slot, nothing is planned.
                            if (numbers[tmpOffset].numInfo.targetIndex != -1)
                            {
                                if ((numbers[tmpOffset].numInfo.targetIndex - numbers[i].numInfo.index) > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.targetIndex - step;
                                    canMove++;
                                    return 5;
                                }
                            }
                            else
                            {
                                if ((numbers[tmpOffset].numInfo.index - numbers[i].numInfo.index) > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.index - step;
                                    canMove++;
                                    return 6;
                                }

                            }
                        }

                    }
                }

                // No gap to close, so tile i keeps its place and canMove is not raised.
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Mirror of RightAndDownMove for left (step 1) and up (step gameScale): the scan runs
        /// toward lower slots, the tile ahead has the lower index, and parking positions are its
        /// slot plus step.
        /// </summary>
        private int LeftAndUpMove(int i, int dir)
        {
            int step;
            int tmpIndex;
            switch (dir)
            {
                case 2:
                    step = gameScale;
                    tmpIndex = (i % gameScale);
                    break;
                default:
                    step = 1;
                    tmpIndex = (i / gameScale) * gameScale;
                    break;
            }
            for (int j = i - step; j >= tmpIndex;)
            {
                int tmpData = FindNull(j, dir);
                //有空位
                if (tmpData > 0 && tmpData < 500)
                {
                    // Example: gameScale 4, left, i = 6 (row 1, column 2), slots 5 and 4 empty;
                    // FindNull(5) returns 2, so the target is 6 - 2 = 4.
                    numbers[i].numInfo.targetIndex = i - tmpData * step;
                    canMove++;
                    return 1;
                }
                //针对格子位移数量和所在位置数字大小进行判断
                else if (tmpData >= 500)
                {
                    int tmpOffset;
                    switch (dir)
                    {
                        case 2:
                            // For up, the distance counts rows: i = 9 with slot 5 empty and slot 1
                            // occupied gives tmpData 1000 and 9 - 2 * 4 = 1.
                            tmpOffset = (i - (tmpData / 500) * gameScale);
                            break;
                        default:
                            tmpOffset = i - tmpData / 500;
                            break;
                    }

                    if (numbers[tmpOffset] != null)
                    {
                        //数字相同
                        if (numbers[tmpOffset].numInfo.number == numbers[i].numInfo.number)
                        {
                            if (numbers[tmpOffset].numInfo.targetNum != -1)
                            {
                                if ((numbers[i].numInfo.index - numbers[tmpOffset].numInfo.targetIndex) > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.targetIndex + step;
                                    canMove++;
                                    return 2;
                                }
                            }
                            else
                            {
                                if (numbers[tmpOffset].numInfo.targetIndex != -1)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.targetIndex;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    //数字被消除,标记为-1
                                    numbers[tmpOffset].SetNum(-1);
                                    canMove++;
                                    return 3;
                                }
                                else
                                {
                                    numbers[i].numInfo.targetIndex = tmpOffset;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    numbers[tmpOffset].SetNum(-1);
                                    canMove++;
                                    return 4;
                                }
                            }
                        }
                        //数字不同
                        else
                        {
                            if (numbers[tmpOffset].numInfo.targetIndex != -1)
                            {
                                if ((numbers[i].numInfo.index - numbers[tmpOffset].numInfo.targetIndex) > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.targetIndex + step;
                                    canMove++;
                                    return 5;
                                }
                            }
                            else
                            {
                                if ((numbers[i].numInfo.index - numbers[tmpOffset].numInfo.index) > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[tmpOffset].numInfo.index + step;
                                    canMove++;
                                    return 6;
                                }

                            }
                        }

                    }
                }

                return 0;
            }
            return 0;
        }

        #region 移动方法
        /// <summary>
        /// Carries out one tile's plan: a tile marked -1 goes back to the pool and its slot is
        /// cleared, while a tile with a target moves, takes its doubled value if merging (adding it
        /// to tmpAddScore) and moves to its new key in numbers.
        /// </summary>
        private void ReadyMove(int i)
        {
            if (numbers[i].numInfo.number == -1)
            {
                _2048number number = numbers[i];
                number.name = numPrefab.name;

                Singleton<_2048gameController>.Instance.RecycleObject(number);
                numbers[i] = null;
            }
            else if (numbers[i].numInfo.targetIndex != -1)
            {
                // The 0.3 s DOTween move starts before SetParent, which keeps the world position,
                // so the tile visibly slides from its old cell into the new one.
                numbers[i].transform.DOMove(cells[numbers[i].numInfo.targetIndex].transform.position, 0.3f);

                //将数字移到目标格,并回收目标格上原有的数字对象,应用于对象池
                _2048number newNumber = numbers[i];
                newNumber.numInfo.index = newNumber.numInfo.targetIndex;
                // Any object still under the target cell is returned to the pool before the
                // arriving tile is parented there.
                if (cells[newNumber.numInfo.index].childCount != 0)
                {
                    for (int j = 0; j < cells[newNumber.numInfo.index].childCount; j++)
                    {
                        _2048number oldNumber = cells[newNumber.numInfo.index].GetChild(j).gameObject.GetComponent<_2048number>();
                        oldNumber.name = numPrefab.name;

                        Singleton<_2048gameController>.Instance.RecycleObject(oldNumber);
                    }
                }
                newNumber.transform.SetParent(cells[newNumber.numInfo.index]);
                newNumber.numInfo.targetIndex = -1;
                if (newNumber.numInfo.targetNum != -1)
                {
                    newNumber.SetNum(newNumber.numInfo.targetNum);
                    tmpAddScore += newNumber.numInfo.number;
                    newNumber.numInfo.targetNum = -1;
                }
                // The new slot is written before the old one is cleared.
                numbers[newNumber.numInfo.index] = newNumber;
                SetNumberColor(newNumber.numInfo.index, newNumber.numInfo.number);
                numbers[i] = null;
            }
        }

        /// <summary>
        /// Runs the plans in the order NumberMove made them: tiles nearest the destination edge go
        /// first, so a slot is emptied or its absorbed tile recycled before a tile behind writes
        /// into it. A moved tile always lands at a slot the loop has passed, so it is never handled
        /// twice; the reverse order would overwrite numbers entries whose tiles had not moved yet.
        /// </summary>
        private void StartMove(int dir)
        {
            if (dir == 0 || dir == 3)
            {
                for (int i = numbers.Count - 1; i >= 0; i--)
                {
                    if (numbers[i] != null)
                    {
                        ReadyMove(i);
                    }
                }
            }
            else
            {
                for (int i = 0; i < numbers.Count; i++)
                {
                    if (numbers[i] != null)
                    {
                        ReadyMove(i);
                    }
                }
            }

            // Merges from one swipe are reported together: merges into 4 and 8 give one call with
            // 12.
            if (tmpAddScore > 0)
            {
                d_changeScore(tmpAddScore);
                d_playAddEff();
                tmpAddScore = 0;
            }
        }
        #endregion

        /// <summary>
        /// Counts equal adjacent pairs, each tile against its right neighbour and against the tile
        /// above, which checks each adjacent pair once; on the full board DoMatch passes in, 0
        /// means no swipe can change anything.
        /// </summary>
        private int CheckMove()
        {
            int moveCanMatch = 0;
            for (int i = numbers.Count - 1; i >= 0; i--)
            {
                if (numbers[i] != null && i % gameScale != gameScale - 1)
                {
                    moveCanMatch += CheckRightMove(i);
                }
            }

            for (int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] != null && i / gameScale != 0)
                {
                    moveCanMatch += CheckUpMove(i);
                }
            }
            return moveCanMatch;
        }

        private int CheckUpMove(int i)
        {
            int upIndex = i - gameScale;
            if ((numbers[upIndex] != null) && (numbers[i].numInfo.number == numbers[upIndex].numInfo.number))
            {
                return 1;
            }
            return 0;
        }

        private int CheckRightMove(int i)
        {
            int rightIndex = (i + 1);
            if ((numbers[rightIndex] != null) && (numbers[i].numInfo.number == numbers[rightIndex].numInfo.number))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Stores the board as one PlayerPrefs int per occupied slot under "numberIndex" plus the
        /// slot index; all those keys are deleted first so emptied slots leave no old value behind.
        /// </summary>
        private void SaveData()
        {
            string key;
            for (int i = 0; i < cells.Length; i++)
            {
                key = "numberIndex" + i;
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].childCount != 0 && numbers[i] != null)
                {
                    key = "numberIndex" + i;
                    PlayerPrefs.SetInt(key, numbers[i].numInfo.number);
                }
            }
        }

        /// <summary>
        /// Rebuilds saved tiles while i counts slots without a key; only when no slot has a key, as
        /// on first play or after a game over, are two random tiles spawned.
        /// </summary>
        private void LoadData()
        {
            int i = 0;
            string key;
            for (int j = 0; j < cells.Length; j++)
            {
                key = "numberIndex" + j;
                if (PlayerPrefs.HasKey(key))
                {
                    LoadNumber(j, PlayerPrefs.GetInt(key));
                }
                else
                {
                    i++;
                    continue;
                }
            }
            if (i == cells.Length)
            {
                NumberGenerate();
                NumberGenerate();
            }
        }

        /// <summary>
        /// Same setup as NumberGenerate, but with a given slot and value and no random draw.
        /// </summary>
        private void LoadNumber(int index, int number)
        {
            _2048number tmpNumber = Singleton<_2048gameController>.Instance.GetObject(numPrefab);

            tmpNumber.transform.SetParent(cells[index].transform);
            tmpNumber.transform.localPosition = Vector3.zero;
            tmpNumber.numInfo.index = index;
            tmpNumber.numInfo.targetIndex = -1;
            tmpNumber.numInfo.targetNum = -1;

            tmpNumber.SetNum(number);
            numbers[index] = tmpNumber;
            SetNumberColor(index, numbers[index].numInfo.number);
        }

        /// <summary>
        /// Recolours every tile after numberColors changes; numbers is null until CompelStart has
        /// run, and the check skips the loop in that case.
        /// </summary>
        public void ReSetNumberColor()
        {
            if (numbers != null)
            {
                for (int i = 0; i < numbers.Count; i++)
                {
                    if (numbers[i] != null)
                    {
                        SetNumberColor(i, numbers[i].numInfo.number);
                    }
                }
            }
        }
    }
}
