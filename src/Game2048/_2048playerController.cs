/*
 * Turns mouse swipes into moves and routes UI events to the PlayerModel singleton's delegates. A
 * press over the object named "game" records the start point, and a release over an object on
 * layer 8 sends the drag vector to PlayerModel.DoMatch. Awake publishes the instance through the
 * static controller field. The dialog handlers only invoke delegates, so those must be assigned
 * before the buttons are used. Confirming a new game clears the saved tile keys and reloads the
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Game2048
{
    public class _2048playerController : MonoBehaviour
    {
        public static _2048playerController controller;

        private Vector2 lastPos;
        private Vector2 currPos;
        private Vector2 offset;
        private bool pressedOnBoard;

        void Awake()
        {
            controller = this;
        }

        private void Start()
        {
        }
        
        private void Update()
        {
            PlayerSlide();
        }

        private void PlayerSlide()
        {
            if (Input.GetMouseButtonDown(0))
            {
                GameObject selectObj = Teltatra_GetCurrentSelect();
                pressedOnBoard = false;
                if (selectObj != null)
                {
                    if (selectObj.name.Equals("game"))
                    {
                        lastPos = Input.mousePosition;
                        currPos = lastPos;
                        pressedOnBoard = true;
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                GameObject selectObj = Teltatra_GetCurrentSelect();
                if (selectObj != null)
                {
                    // The release is checked by layer, not by name, and makes a move only when
                    // the press hit "game".
                    if (selectObj.layer == 8 && pressedOnBoard)
                    {
                        currPos = Input.mousePosition;
                        // A press at (100,200) released at (300,210) gives offset (200,10).
                        offset = currPos - lastPos;

                        Singleton<PlayerModel>.Instance.DoMatch(offset);
                    }
                }

                
            }
        }
        
        /// <summary>
        /// Raycasts the mouse position through every GraphicRaycaster in the scene into one shared
        /// list, which Raycast appends to and which is never cleared. The loop leaves the last
        /// entry of the accumulated list, or null if nothing was hit.
        /// </summary>
        public GameObject Teltatra_GetCurrentSelect()
        {
            GameObject result = null;
            GraphicRaycaster[] graphicRaycasts = FindObjectsOfType<GraphicRaycaster>();
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.pressPosition = Input.mousePosition;
            eventData.position = Input.mousePosition;

            List<RaycastResult> list = new List<RaycastResult>();
            foreach (GraphicRaycaster gr in graphicRaycasts)
            {
                gr.Raycast(eventData, list);
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        result = list[i].gameObject;
                    }
                }
            }

            return result;
        }

        public void OnNewGame()
        {
            Singleton<PlayerModel>.Instance.d_onNewGame(true,true);
        }

        public void OnGameConfig()
        {
            Singleton<PlayerModel>.Instance.d_onGameConfig(true, true);
        }

        public void NewGameYes()
        {
            // Deletes the 16 saved tile keys, numberIndex0 to numberIndex15, one per cell of the
            // 4×4 board. Reloading the scene then restarts every script from Start.
            for (int i = 0; i < 16; i++)
            {
                if (PlayerPrefs.HasKey("numberIndex" + i))
                {
                    PlayerPrefs.DeleteKey("numberIndex" + i);
                }
            }
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void NewGameNo()
        {
            // After game over, "No" quits the application instead of closing the dialog.
            if (Singleton<PlayerModel>.Instance.gameOver)
            {
                Application.Quit();
                return;
            }
            Singleton<PlayerModel>.Instance.d_onNewGame(false, false);
            // Arms the view's timer that restores board input shortly after the dialog closes.
            Singleton<PlayerModel>.Instance.d_clickUp();
        }

        public void GameConfigYes()
        {
            Singleton<PlayerModel>.Instance.d_onGameConfig(false, false);
            Singleton<PlayerModel>.Instance.d_clickUp();
        }

        public void OnEff(bool _on)
        {
            // Toggle on means sound on, so mute receives the inverse. The state is saved as 1 or 0
            // under OnEff.
            if (_on)
            {
                Singleton<PlayerModel>.Instance.d_effMute(!_on);
                PlayerPrefs.SetInt("OnEff", 1);
            }
            else
            {
                Singleton<PlayerModel>.Instance.d_effMute(!_on);
                PlayerPrefs.SetInt("OnEff", 0);
            }
        }
        public void OnSetPanelColor(int _value)
        {
            Singleton<PlayerModel>.Instance.d_onSetPanelColor(_value);
        }
        public void OnSetNumberColor(int _value)
        {
            Singleton<PlayerModel>.Instance.d_onSetNumberColor(_value);
        }
    }
}
