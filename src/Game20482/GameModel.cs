/*
 * Runs the board rules. Setup happens in CompelStart once GameController has built the pool and
 * cells, and it restores the saved board from PlayerPrefs or spawns two tiles. Each swipe reaches
 * DoMatch, which picks a direction and lets NumberMove give movable tiles a target cell and an
 * optional merged value. StartMove then applies those targets in the same scan order, tweens the
 * tiles, recycles absorbed ones and reports the added score. Afterwards a tile is spawned, the
 * board is saved, and a full board with no equal neighbours ends the game. Sound, score, panels
 * and colours go out through the public delegates, which other components must assign.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace Game20482
{
    public class GameModel : Singleton<GameModel>
    {
        public PlayAddEff d_playAddEff;             //播放增减分数音效
        public ChangeScore d_changeScore;           //改变玩家分数
        public ClickUp d_clickUp;                   //UI按键弹动
        public OnNewGame d_onNewGame;               //开启和退出NewGame界面
        public OnGameConfig d_onGameConfig;         //开启和退出GameConfig界面
        public NewGameYes d_newGameYes;             //是否重新开始
        public NewGameNo d_newGameNo;               //是否退出游戏
        public EffMute d_effMute;                   //静音开关方法
        public OnSetPanelColor d_onSetPanelColor;   //是否开启面板变色
        public OnSetNumberColor d_onSetNumberColor; //是否开启数字颜色变化
        /// <summary>
        /// Called with the colour scheme and a zero-based power, and must return an HTML colour
        /// string because SetNumberColor parses the result.
        /// </summary>
        public GetColor d_getColor;                 //获取颜色
        public GameOver d_gameOver;                 //游戏结束

        private GridLayoutGroup gamePanel;          //游戏面板
        private int gameScale;                     //游戏难度（p.s.4 * 4）
        private int gameNum;                       //游戏数字基础值（p.s. 2的N次方）
        private Transform[] cells;                 //格子数组，用于获取格子信息
        /// <summary>
        /// Keyed by cell index 0 to cells.Length - 1, with every key present from CompelStart on,
        /// and a null value means an empty cell. Indices run row by row, so row = index / gameScale
        /// and column = index % gameScale.
        /// </summary>
        private Dictionary<int, NumberTile> numbers;        //数字字典，储存格子中的数字信息，包括坐标与数字数值等

        private Image numberColor;                      //数字颜色


        private List<int> toDeleteNum;              //待删除数字列表
        private NumberTile numPrefab;                //数字预制体

        /// <summary>
        /// Counts the tiles given a target during one NumberMove pass. DoMatch applies the move
        /// only when it is above zero and resets it afterwards.
        /// </summary>
        private int canMove;                        //可移动标识
        /// <summary>
        /// Sum of merged values gathered by ReadyMove during one StartMove, reported once and then
        /// cleared.
        /// </summary>
        private int tmpAddScore;                    //临时分数

	    public bool gameOver;						//游戏结束判断

        public int numberColors;                    //数字颜色选择
        /// <summary>
        /// PlayerInputController polls swipes only while this is true. DoMatch sets it false after
        /// every swipe, including an empty one.
        /// </summary>
        public bool playRound;                     //是否轮到玩家执行操作

        void Start()
        {
            playRound = true;
            Debug.Log("当前为玩家回合");
            // GameController calls this a frame later, after building the pool and cells. Until
            // then numbers is null, which is why ReSetNumberColor checks for null.
            Singleton<GameController>.Instance.d_compelStart = CompelStart;
        }

        //规范：所有以Compel开头的方法都是必定会执行的方法，方法顺序按照执行顺序排序，有特殊情况另作解释
        void CompelStart()
        {
            numPrefab = Singleton<GameController>.Instance.objectPoolConfig.numPrefab;
            gameOver = false;
            // Seeds Unity's random generator from the tick count, so spawn positions differ
            // between runs.
            Random.InitState(System.Environment.TickCount);

            numbers = new Dictionary<int, NumberTile>();

            gameScale = Singleton<GameController>.Instance.gameScale;
            gameNum = Singleton<GameController>.Instance.gameNum;

            gamePanel = Singleton<GameController>.Instance.gamePanel;
            // Cells are read from the panel's children in sibling order, so index i is the i-th
            // child CellCreator made. Each index gets a null entry before loading.
            cells = new Transform[gamePanel.transform.childCount];
            for (int i = 0; i < cells.Length; i++) {
                cells[i] = gamePanel.transform.GetChild(i);
                numbers.Add(i, null);
            }

            canMove = 0;
            tmpAddScore = 0;
            toDeleteNum = new List<int>();
            // Runs last because it needs cells, numbers and numPrefab in place.
            LoadData();
        }


        //生成数字
        void NumberGenerate() {
            // Rerolls until a cell has a null entry or no child. Callers reach this only with a
            // free cell: DoMatch after finding an empty cell, or LoadData on an empty board. On a
            // full board the loop would not end.
            int index = Random.Range(0, cells.Length);
            while (numbers[index] != null && cells[index].childCount != 0)
                index = Random.Range(0, cells.Length);
            NumberTile numObj = Singleton<GameController>.Instance.GetObject(numPrefab);
            numObj.transform.SetParent(cells[index].transform);
            numObj.transform.localPosition = Vector3.zero;

            numObj.numInfo.index = index;
            numObj.numInfo.targetIndex = -1;
            numObj.numInfo.targetNum = -1;
            // Random.Range with ints excludes the upper bound, so 0 to 8 can occur and 8 comes up
            // one time in nine. That gives gameNum * 2, e.g. 4, for about 11% of new tiles and
            // gameNum, e.g. 2, for the rest.
            if (Random.Range(0, 9) == 8)
                numObj.SetNum(gameNum * 2);
            else
                numObj.SetNum(gameNum);
            // The tile gets an arbitrary numeric name. Since the pool only takes back objects
            // named like the prefab, ReadyMove restores that name before recycling.
            numObj.name = (System.DateTime.Now.Millisecond * index).ToString();
            numbers[index] = numObj;
            SetNumberColor(index, numObj.numInfo.number);
        }

        //设置数字颜色
        void SetNumberColor(int index, int number) {
            // The power counts the doublings from gameNum, starting at 1, and the colour lookup
            // uses power - 1. With base 2, a 2 maps to entry 0 and an 8 (power 3) to entry 2.
            int power = int.Parse(Mathf.Log(number * 2 / gameNum, 2).ToString());
            numberColor = numbers[index].GetComponent<Image>();
            Color setcolor;
            ColorUtility.TryParseHtmlString(d_getColor(numberColors, power - 1), out setcolor);
            numberColor.color = setcolor;
        }

        //处理输入方向
        public void DoMatch(Vector2 _offset) {
            // A zero offset, with press and release at the same point, is no move, but it still
            // ends the player's turn.
            if (_offset == Vector2.zero)
            {
                playRound = false;
                Debug.Log("当前非玩家回合");
                return;
            }

            int dir;
            // The larger axis of the swipe wins, and ties go to the vertical branch. Screen y
            // grows upward, so positive y gives dir 2, towards lower indices (row 0), and negative
            // y gives dir 3. For example, offset (30, -120) gives dir 3.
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

            // Only a swipe that gave at least one tile a target is applied. Otherwise the board,
            // score and save stay unchanged.
            if (canMove > 0)
            {
                StartMove(dir);
                int occupiedCells = 0;
                // Spawns at most one tile, and only when some cell has no child after StartMove.
                // The board is saved only on this path.
                for (int i = 0; i < cells.Length; i++)
                {
                    if (cells[i].childCount == 0)
                    {
                        NumberGenerate();
                        SaveData();
                        break;
                    }
                }

                // When occupiedCells equals the cell count the board is full, and CheckMove decides
                // whether any merge remains.
                for (int i = 0; i < cells.Length; i++)
                {
                    if (cells[i].childCount != 0)
                        occupiedCells++;
                }
                if (occupiedCells == cells.Length && CheckMove() == 0)
                {
                    // Reads the stored high score and writes the same value back. Deleting the
                    // saved cells afterwards makes the next start deal two new tiles.
                    int highScore = PlayerPrefs.GetInt("highScore");
                    PlayerPrefs.SetInt("highScore", highScore);
					gameOver = true;
                    for (int i = 0; i < cells.Length; i++)
                    {
                        string numberIndex = "numberIndex" + i;
                        if (PlayerPrefs.HasKey(numberIndex))
                        {
                            PlayerPrefs.DeleteKey(numberIndex);
                        }
                    }
                    d_gameOver();
                }
                occupiedCells = 0;
                // Reset so the next swipe's NumberMove counts from zero.
                canMove = 0;
            }
            playRound = false;
            Debug.Log("当前非玩家回合");
        }
        //处理数字移动_核心方法
        void NumberMove(int dir)
        {
            // Each direction scans from the edge the tiles move towards, so tiles in front already
            // carry their target and merge marks when tiles behind ask about them. Tiles on that
            // edge are skipped because they cannot move further. For example, with dir 0 and
            // gameScale 4, row 1 skips index 7 and then visits 6, 5 and 4 in that order.
            switch (dir)
            {
                case 0:
                    for (int i = numbers.Count - 1; i >= 0; i--)
                    {
                        //非右侧边框格子
                        if (numbers[i] != null && i % gameScale != gameScale - 1)
                            RightAndDownMove(i, dir);
                    }
                    break;
                case 1:
                    for (int i = 0; i < numbers.Count; i++)
                    {
                        //非左侧边框格子
                        if (numbers[i] != null && i % gameScale != 0)
                            LeftAndUpMove(i, dir);
                    }
                    break;
                case 2:
                    for (int i = 0; i < numbers.Count; i++)
                    {
                        //非上侧边框格子
                        if (numbers[i] != null && i / gameScale != 0)
                            LeftAndUpMove(i, dir);
                    }
                    break;
                case 3:
                    for (int i = numbers.Count - 1; i >= 0; i--)
                    {
                        //非下侧边框格子
                        if (numbers[i] != null && i / gameScale != gameScale - 1)
                            RightAndDownMove(i, dir);
                    }
                    break;
            }

        }
        //寻找同行列的空格子
        //如果遍历结果未找到空格子就返回找到的数字格数*500，找到空格子就返回找到的空格子数
        int FindNull(int index, int dir)
        {
            // Scans from index to the edge in dir and counts cells, including index itself. With
            // gameScale 4, dir 0 and index 5, cells 5, 6 and 7 are checked. If only 7 holds a tile
            // the count reaches 3 there and 1500 is returned; if all are empty, 3 is returned. A
            // result of k * 500 means the first tile lies k - 1 steps past index.
            int aCounter = 0;
            int step;
            int where;
            if (dir == 3)
            {
                // where is one past the bottom cell of the column, e.g. 16 - 2 = 14 for index 5,
                // so cells 5, 9 and 13 are visited.
                step = gameScale;
                where = gameScale * gameScale - (gameScale - index % gameScale - 1);
                for (int i = index; i < where; i += step)
                {
                    if (numbers[i] == null)
                        aCounter++;
                    else
                    {
                        aCounter++;
                        return aCounter * 500;
                    }
                }
                return aCounter;
            }
            else if (dir == 0)
            {
                // where is the first index of the next row, e.g. 8 for index 5.
                step = 1;
                where = (index / gameScale + 1) * gameScale;
                for (int i = index; i < where; i += step)
                {
                    if (numbers[i] == null)
                        aCounter++;
                    else
                    {
                        aCounter++;
                        return aCounter * 500;
                    }
                }
                return aCounter;
            }
            else if (dir == 1)
            {
                // where is the row's first index, e.g. 4 for index 5, and the scan reaches it
                // going left.
                step = 1;
                where = (index / gameScale) * gameScale;
                for (int i = index; i >= where; i -= step)
                {
                    if (numbers[i] == null)
                        aCounter++;
                    else
                    {
                        aCounter++;
                        return aCounter * 500;
                    }
                }
                return aCounter;
            }
            else if (dir == 2)
            {
                // where is the column's top index, e.g. 1 for index 5, so cells 5 and 1 are
                // visited.
                step = gameScale;
                where = index % gameScale;
                for (int i = index; i >= where; i -= step)
                {
                    if (numbers[i] == null)
                        aCounter++;
                    else
                    {
                        aCounter++;
                        return aCounter * 500;
                    }
                }
                return aCounter;
            }
            else
                return 0;
        }
        //处理空格右侧及空格下方格子
        int RightAndDownMove(int i, int dir)
        {
            int step;//递进值
            int where;//终止值
            if (dir == 3)
            {
                step = gameScale;
                where = gameScale * gameScale - (gameScale - i % gameScale - 1);
            }
            else
            {
                step = 1;
                where = (i / gameScale + 1) * gameScale;
            }
            // Every branch inside returns, so only the neighbour j = i + step is examined,
            // and it is on the board because NumberMove skipped edge tiles. The returned number
            // names the case taken, with 0 meaning no move, and NumberMove ignores it.
            for (int j = i + step; j < where; j += step)
            {
                int found = FindNull(j, dir);
                // j and every cell beyond it are empty, so the tile slides to the edge. For
                // example, with dir 0, i = 4 and cells 5, 6, 7 empty, found is 3 and the target is
                // 4 + 3 = 7.
                if (found > 0 && found < 500)
                {
                    //空格子
                    numbers[i].numInfo.targetIndex = i + found * step;
                    canMove++;
                    return 1;
                }
                else if (found >= 500)
                {
                    //数字格子
                    int index = i + found / 500 * step;
                    // index is the first tile ahead of i, found / 500 steps away. For example,
                    // with i = 4, j = 5 and a tile at 6, found is 1000 and index = 4 + 2 = 6.
                    if (numbers[index] != null)
                    {
                        //碰到数字相同的格子
                        if (numbers[index].numInfo.number == numbers[i].numInfo.number)
                        {
                            //已经与这个相同的numbers操作过(多个数字操作时出现)
                            if (numbers[index].numInfo.targetNum != -1)
                            {
                                // The equal tile ahead is already merging this move, so i does not
                                // merge again. It stops one cell behind that tile's target when a
                                // gap remains, e.g. target 7 and i = 4 give 6; otherwise it stays
                                // put.
                                if (numbers[index].numInfo.targetIndex - numbers[i].numInfo.index > step)
                                {
                                    //跟着这个操作过的numbers挪动
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.targetIndex - step;
                                    canMove++;
                                    return 2;
                                }
                            }
                            //与这个相同numbers未操作过
                            else
                            {
                                //与这个相同numbers已经动过且在这个numbers前面，跟着它挪
                                if (numbers[index].numInfo.targetIndex != -1)
                                {
                                    // Case 3: the equal tile ahead slides without merging, so i
                                    // takes its destination and the doubled value, and that tile
                                    // is marked -1. ReadyMove recycles -1 tiles instead of moving
                                    // them.
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.targetIndex;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    numbers[index].SetNum(-1);
                                    canMove++;
                                    return 3;
                                }
                                //与这个相同numbers未动过,也在摸不清头脑的情况下进行操作，目标即为这个numbers
                                else
                                {
                                    // Case 4: the equal tile ahead stays, so i lands on its cell.
                                    // For example, two 2s at 6 and 7 with dir 0 give tile 6 target
                                    // 7 and targetNum 4.
                                    numbers[i].numInfo.targetIndex = index;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    numbers[index].SetNum(-1);
                                    canMove++;
                                    return 4;
                                }
                            }
                        }
                        //数字格子数字不同
                        else
                        {
                            //数字不同但操作过
                            if (numbers[index].numInfo.targetIndex != -1)
                            {
                                // Case 5: a different tile ahead is moving, and i stops just
                                // behind its target when that is more than one step away. For
                                // example, a target of 7 and i = 4 give 6.
                                if (numbers[index].numInfo.targetIndex - numbers[i].numInfo.index > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.targetIndex - step;
                                    canMove++;
                                    return 5;
                                }
                            }
                            //数字不同且未操作过
                            else
                            {
                                // Case 6: a different tile ahead stays, and i closes the gap up to
                                // it, e.g. a tile at 7 and i = 4 give 6. Adjacent tiles fall
                                // through to return 0.
                                if (numbers[index].numInfo.index - numbers[i].numInfo.index > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.index - step;
                                    canMove++;
                                    return 6;
                                }
                            }
                        }
                    }
                    return 0;
                }
                return 0;
            }
            return 0;
        }
        //处理空格左侧和空格上方格子
        int LeftAndUpMove(int i, int dir)
        {
            int step;
            int where;
            if (dir == 2)
            {
                step = gameScale;
                where = i % gameScale;
            }
            else
            {
                step = 1;
                where = (i / gameScale) * gameScale;
            }
            // Mirror of RightAndDownMove for dir 1 and 2. Indices decrease, targets are i minus
            // the steps, and followers stop at target + step. Again only the neighbour j = i
            // - step is examined.
            for (int j = i - step; j >= where; j -= step)
            {
                int found = FindNull(j, dir);
                if (found > 0 && found < 500)
                {
                    //空格子
                    numbers[i].numInfo.targetIndex = i - found * step;
                    canMove++;
                    return 1;
                }
                else if (found >= 500)
                {
                    //数字格子
                    int index = i - found / 500 * step;
                    // For example, with dir 2, i = 13, cell 9 empty and a tile at 5, found is 1000
                    // and index = 13 - 8 = 5.
                    if (numbers[index] != null)
                    {
                        //碰到数字相同的格子
                        if (numbers[index].numInfo.number == numbers[i].numInfo.number)
                        {
                            //已经与这个相同的numbers操作过(多个数字操作时出现)
                            if (numbers[index].numInfo.targetNum != -1)
                            {
                                // On decreasing indices the gap test is i minus the target. For
                                // example, a target of 4 and i = 7 in dir 1 give a new target of
                                // 5.
                                if (numbers[i].numInfo.index - numbers[index].numInfo.targetIndex > step)
                                {
                                    //跟着这个操作过的numbers挪动
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.targetIndex + step;
                                    canMove++;
                                    return 2;
                                }
                            }
                            //与这个相同numbers未操作过
                            else
                            {
                                //与这个相同numbers已经动过且在这个numbers前面，跟着它挪
                                if (numbers[index].numInfo.targetIndex != -1)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.targetIndex;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    numbers[index].SetNum(-1);
                                    canMove++;
                                    return 3;
                                }
                                //与这个相同numbers未动过,也在摸不清头脑的情况下进行操作，目标即为这个numbers
                                else
                                {
                                    numbers[i].numInfo.targetIndex = index;
                                    numbers[i].numInfo.targetNum = numbers[i].numInfo.number * 2;
                                    numbers[index].SetNum(-1);
                                    canMove++;
                                    return 4;
                                }
                            }
                        }
                        //数字格子数字不同
                        else
                        {
                            //数字不同但操作过
                            if (numbers[index].numInfo.targetIndex != -1)
                            {
                                if (numbers[i].numInfo.index - numbers[index].numInfo.targetIndex > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.targetIndex + step;
                                    canMove++;
                                    return 5;
                                }
                            }
                            //数字不同且未操作过
                            else
                            {
                                if (numbers[i].numInfo.index - numbers[index].numInfo.index > step)
                                {
                                    numbers[i].numInfo.targetIndex = numbers[index].numInfo.index + step;
                                    canMove++;
                                    return 6;
                                }
                            }
                        }
                    }
                    return 0;
                }
                return 0;
            }
            return 0;
        }

        //数字将要进行动画移动
        void ReadyMove(int i) {
            // -1 marks a tile absorbed by a merge. Its prefab name is restored so the pool takes
            // it back, and its slot is emptied.
            if (numbers[i].numInfo.number == -1)
            {
                var absorbed = numbers[i];
                absorbed.name = numPrefab.name;
                Singleton<GameController>.Instance.RecycleObject(absorbed);
                numbers[i] = null;
            }
            else if (numbers[i].numInfo.targetIndex != -1)
            {   //格子拿了数字先动
                // The tween runs for 0.3 seconds while the bookkeeping below completes at once, so
                // the board state is final before the animation ends.
                numbers[i].transform.DOMove(cells[numbers[i].numInfo.targetIndex].transform.position, 0.3f);

                NumberTile numCopy = numbers[i];
                numCopy.numInfo.index = numCopy.numInfo.targetIndex;//更改序号

                // Any tile still parented to the destination cell goes back to the pool before the
                // arriving tile is attached.
                if (cells[numCopy.numInfo.index].childCount != 0)
                {
                    for (int j = 0; j < cells[numCopy.numInfo.index].childCount; j++) {
                        NumberTile oldNumber = cells[numCopy.numInfo.index].GetChild(j).gameObject.GetComponent<NumberTile>();
                        oldNumber.name = numPrefab.name;
                        Singleton<GameController>.Instance.RecycleObject(oldNumber);
                    }                   
                }
                // SetParent keeps the world position by default, so the tile does not jump and the
                // running tween carries it into the cell.
                numCopy.transform.SetParent(cells[numCopy.numInfo.index]);//父级挪动
                numCopy.numInfo.targetIndex = -1;//序号归位
                // A pending merge takes its doubled value now and adds it to tmpAddScore, so two
                // merging 8s add 16.
                if (numCopy.numInfo.targetNum != -1)
                {
                    numCopy.SetNum(numCopy.numInfo.targetNum);
                    tmpAddScore += numCopy.numInfo.number;//累加分数
                    numCopy.numInfo.targetNum = -1;//数字归位
                }

                numbers[numCopy.numInfo.index] = numCopy;//格子拿了数字
                SetNumberColor(numCopy.numInfo.index, numCopy.numInfo.number);
                numbers[i] = null; //格子放了数字
            }
        }
        //转身准备移动
        void StartMove(int dir)
        {
            // Uses NumberMove's scan order: from the last index for dir 0 and 3, from index 0 for
            // dir 1 and 2. Leading tiles leave their cells before trailing tiles arrive, and tiles
            // marked -1 are recycled before their partner lands on their cell.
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
            // Score and sound fire once per swipe with the summed merge value, and only when a
            // merge happened.
            if (tmpAddScore > 0)
            {
                d_changeScore(tmpAddScore);
                d_playAddEff();
                tmpAddScore = 0;
            }
        }

        //判断是否满格移动
        int CheckMove()
        {
            // Runs only on a full board, so only equal neighbours allow a move. It counts equal
            // pairs of each tile with its right neighbour and with the tile above, which covers
            // every adjacent pair once. A result of 0 ends the game.
            int count = 0;
            for (int i = numbers.Count - 1; i >= 0; i--)
            {
                //非右侧边框格子
                if (numbers[i] != null && i % gameScale != gameScale - 1)
                {
                    count += CheckRightMove(i);
                }
            }
            for (int i = 0; i < numbers.Count; i++)
            {
                //非上侧边框格子
                if (numbers[i] != null && i / gameScale != 0)
                {
                    count += CheckUpMove(i);
                }
            }
            return count;
        }
        //判断上方是否有相同数字
        int CheckUpMove(int i)
        {
            // i is never in row 0 here, so i - gameScale is on the board.
            int index = i - gameScale;
            if (numbers[index] != null)
            {
                //碰到数字相同的格子
                if (numbers[i].numInfo.number == numbers[index].numInfo.number)
                {
                    return 1;
                }
            }
            return 0;
        }
        //判断右侧是否有相同数字
        int CheckRightMove(int i)
        {
            // i is never in the last column here, so i + 1 stays in the same row.
            int index = i + 1;
            if (numbers[index] != null)
            {
                //碰到数字相同的格子
                if (numbers[i].numInfo.number == numbers[index].numInfo.number)
                {
                    return 1;
                }
            }
            return 0;
        }

        //记录当前游戏必要数据（numberIndex）
        void SaveData()
        {
            //清空原来数据
            for (int i = 0; i < cells.Length; i++)
            {
                string numberIndex = "numberIndex" + i;
                if (PlayerPrefs.HasKey(numberIndex))
                {
                    PlayerPrefs.DeleteKey(numberIndex);
                }
            }
            //保存当前数据
            for (int i = 0; i < cells.Length; i++)
            {
                // Only cells with both a child and a dictionary entry are written, under
                // numberIndex plus the cell index. A missing key means an empty cell, which
                // LoadData relies on.
                if (cells[i].childCount != 0 && numbers[i] != null)
                {
                    string numberIndex = "numberIndex" + i;
                    PlayerPrefs.SetInt(numberIndex, numbers[i].numInfo.number);
                }
            }

        }

        //在开始时载入之前的游戏的必要数据
        void LoadData()
        {
            // When no cell has a saved key, as on the first run, after game over or after
            // NewGameYes, the board starts with two generated tiles.
            int unsavedCells = 0;
            for (int i = 0; i < cells.Length; i++)
            {
                string numberIndex = "numberIndex" + i;
                if (PlayerPrefs.HasKey(numberIndex))
                {
                    LoadNumber(i, PlayerPrefs.GetInt(numberIndex));
                }
                else
                {
                    unsavedCells++;
                }
            }
            if (unsavedCells == cells.Length)
            {
                NumberGenerate();
                NumberGenerate();
            }
        }

        //还原数据内容
        void LoadNumber(int index, int number)
        {
            // Same setup as NumberGenerate, but with a given cell and value and without renaming
            // the tile.
            NumberTile numObj = Singleton<GameController>.Instance.GetObject(numPrefab);
            numObj.transform.SetParent(cells[index].transform);
            numObj.transform.localPosition = Vector3.zero;

            numObj.numInfo.index = index;
            numObj.numInfo.targetIndex = -1;
            numObj.numInfo.targetNum = -1;
            numObj.SetNum(number);
            numbers[index] = numObj;
            SetNumberColor(index, numbers[index].numInfo.number);
        }

        //改变数字颜色
        public void ReSetNumberColor() {
            // numbers is null until CompelStart has run, so a colour change before then does
            // nothing.
            if (numbers != null)
            {
                for (int i = 0; i < numbers.Count; i++)
                {
                    if (numbers[i] != null)
                        SetNumberColor(i, numbers[i].numInfo.number);
                }
            }
        }

    }
}
