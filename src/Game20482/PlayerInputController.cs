/*
 * Turns mouse input into swipes and routes UI button events to GameModel's delegates. While
 * GameModel.playRound is true, Update watches for a press over the object named game and a release
 * over any object on layer 8. The screen offset between the two goes to DoMatch. The button
 * handlers open and close the New Game and settings panels, restart the scene after clearing the
 * saved board, and store the sound choice in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Game20482
{
    public class PlayerInputController : MonoBehaviour
    {
        /// <summary>
        /// Points at the most recently awakened instance.
        /// </summary>
        public static PlayerInputController controller;

        private Vector2 lastPos;
        private Vector2 currPos;
        private Vector2 offset;
        private bool pressedOnBoard;

        void Awake() {
            controller = this;
        }
        void Update() {
            if (Singleton<GameModel>.Instance.playRound) {
                PlayerSlide();
            }
        }

        //玩家操作_滑动
        void PlayerSlide() {
            if (Input.GetMouseButtonDown(0))
            {
                GameObject gObject = Teltatra_GetCurrentSelect();
                pressedOnBoard = gObject != null && string.Equals(gObject.name, "game");
                if (pressedOnBoard)
                {
                    // The start point is recorded only for presses on the board, and only after
                    // such a press does the release make a move.
                    lastPos = Input.mousePosition;
                    currPos = lastPos;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                GameObject gObject = Teltatra_GetCurrentSelect();

                if (gObject != null)
                {
                    if (gObject.layer == 8 && pressedOnBoard)
                    {
                        currPos = Input.mousePosition;
                        // For example, a press at (100, 300) and a release at (110, 180) give an
                        // offset of (10, -120), which DoMatch reads as a downward swipe.
                        offset = currPos - lastPos;
                        Singleton<GameModel>.Instance.DoMatch(offset);
                    }
                }
            }
        }

        //获取鼠标所在物体
        public GameObject Teltatra_GetCurrentSelect()
        {
            GameObject target = null;
            // Casts the pointer against every GraphicRaycaster in the scene and collects all hits
            // into one shared list. target ends as the last entry of that list, or null when
            // nothing is hit.
            GraphicRaycaster[] gRaycasters = FindObjectsOfType<GraphicRaycaster>();

            PointerEventData mPointerEventData = new PointerEventData(EventSystem.current);
            mPointerEventData.pressPosition = Input.mousePosition;
            mPointerEventData.position = Input.mousePosition;
            List<RaycastResult> mRaycastResults = new List<RaycastResult>();

            foreach (GraphicRaycaster grRaycaster in gRaycasters)
            {
                grRaycaster.Raycast(mPointerEventData, mRaycastResults);
                if (mRaycastResults.Count > 0)
                {
                    for (int i = 0; i < mRaycastResults.Count; i++)
                    {
                        target = mRaycastResults[i].gameObject;
                    }
                }
            }
            return target;
        }

        /** UI的所有点击事件 **/

        //点击 NewGame按钮
        public void OnNewGame() {
            Singleton<GameModel>.Instance.d_onNewGame(true, true);
        }

        //点击 GameConfig按钮
        public void OnGameConfig() {
            Singleton<GameModel>.Instance.d_onGameConfig(true, true);
        }

        //高度弹窗
        //点击是
        public void NewGameYes() {
            // Clears saved cells 0 to 15, which is the 4 × 4 board GameController sets up. The
            // scene reload then finds no keys, so LoadData deals two new tiles, while the score
            // keys stay untouched.
            for (int i = 0; i < 16; i++)
            {
                if (PlayerPrefs.HasKey("numberIndex" + i))
                {
                    PlayerPrefs.DeleteKey("numberIndex" + i);
                }
            }
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        //点击否
        public void NewGameNo() {
            // While gameOver is set, No quits the application, which has no effect in the Editor.
            // Otherwise it closes the dialog and restores the button.
            if (Singleton<GameModel>.Instance.gameOver)
                Application.Quit();
            else {
                Singleton<GameModel>.Instance.d_onNewGame(false, false);
                Singleton<GameModel>.Instance.d_clickUp();
            }
        }

        //点击退出按钮
        public void GameConfigYes() {
            Singleton<GameModel>.Instance.d_onGameConfig(false, false);
            Singleton<GameModel>.Instance.d_clickUp();
        }

        //设置音效开关
        public void OnEff(bool _on) {
            // Both branches pass !_on, so turning sound on unmutes and turning it off mutes. The
            // choice is stored as 1 or 0 under OnEff.
            if (_on)
            {
                Singleton<GameModel>.Instance.d_effMute(!_on);
                PlayerPrefs.SetInt("OnEff", 1);
            }
            else {
                Singleton<GameModel>.Instance.d_effMute(!_on);
                PlayerPrefs.SetInt("OnEff", 0);
            }
        }

        //设置面板颜色
        public void OnSetPanelColor(int _value) {
            Singleton<GameModel>.Instance.d_onSetPanelColor(_value);
        }

        ///设置数字颜色
        public void OnSetNumberColor(int _value) {
            Singleton<GameModel>.Instance.d_onSetNumberColor(_value);
        }

    }   
}
