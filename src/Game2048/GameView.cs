/*
 * Drives the game's UI: it wires buttons, toggles and dropdowns to the player controller, puts its
 * own methods into PlayerModel's delegate fields and shows the scores. Colour themes come from
 * JSON text assets under Resources, parsed with LitJson into colorInfo and read as
 * colorInfo[theme][slot]["color"] HTML colour strings. Update runs two small timers, one for the
 * floating "+score" text and one that restores pointer input on the game image after a click-up.
 * Scores are read from PlayerPrefs, while chosen themes are both read and written there.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Game2048
{
    /// <summary>
    /// Its Start fills PlayerModel's colour, score and game-over callbacks, so those model calls
    /// depend on this component having started.
    /// </summary>
    public class GameView : MonoBehaviour
    {
        public Button newGameBTN;
        public Button gameConfigBTN;
        public Button gameover;
        public Button newGameYes;
        public Button newGameNo;
        public Button configYes;
        public GameObject gameConfig;
        public GameObject newGame;
        public Image game;
        public GameObject popups;
        public GameObject quitBTN;
        public Toggle onHideQuit;
        public Toggle onEff;
        public Image Panel;
        public Dropdown setPanelColor;
        public Dropdown setNumberColor;
        public Text durrScoreT;
        public Text addScoreT;
        public Text highScoreT;

        private int durrScore;
        private int highScore;
        private int addScore;
        /// <summary>
        /// 0 means the "+score" text is hidden; ChangeScore starts it at 0.01 and Update advances
        /// it until 0.5 s.
        /// </summary>
        private float addScoreShowTime;
        private float clickUpTime;
        public JsonData colorInfo = null;
        public JsonData config = null;
        // Use this for initialization
        void Start()
        {
            clickUpTime = 0;
            newGameBTN.onClick.AddListener(_2048playerController.controller.OnNewGame);
            gameConfigBTN.onClick.AddListener(_2048playerController.controller.OnGameConfig);
            newGameYes.onClick.AddListener(_2048playerController.controller.NewGameYes);
            newGameNo.onClick.AddListener(_2048playerController.controller.NewGameNo);
            configYes.onClick.AddListener(_2048playerController.controller.GameConfigYes);
            onEff.onValueChanged.AddListener(_2048playerController.controller.OnEff);
            // Assigns the same event object, so the game-over button runs the new-game listeners,
            // including any added later to either button.
            gameover.onClick = newGameBTN.onClick;
            setPanelColor.onValueChanged.AddListener(_2048playerController.controller.OnSetPanelColor);
            setNumberColor.onValueChanged.AddListener(_2048playerController.controller.OnSetNumberColor);

            gameover.gameObject.SetActive(false);
            addScore = 0;
            addScoreShowTime = 0;
            addScoreT.gameObject.SetActive(false);
            Singleton<PlayerModel>.Instance.d_changeScore = ChangeScore;
            Singleton<PlayerModel>.Instance.d_clickUp = ClickUp;
            Singleton<PlayerModel>.Instance.d_onNewGame = OnNewGame;
            Singleton<PlayerModel>.Instance.d_onGameConfig = OnGameConfig;
            Singleton<PlayerModel>.Instance.d_onSetPanelColor = OnSetPanelColor;
            Singleton<PlayerModel>.Instance.d_onSetNumberColor = OnSetNumberColor;
            // GetColor returns null until the colour JSON below has been loaded.
            Singleton<PlayerModel>.Instance.d_getColor = GetColor;
            Singleton<PlayerModel>.Instance.d_gameOver = GameOver;

            colorInfo = null;
            config = null;

            GetColorInfoForJson();
            GetConfigForJson();

            game.gameObject.SetActive(true);
            newGame.SetActive(false);
            gameConfig.SetActive(false);
            popups.SetActive(false);
            quitBTN.SetActive(false);
            // The dropdown listeners are already attached, so restoring a saved value that differs
            // from the current one applies that theme through the same handlers as a player's
            // choice.
            if (PlayerPrefs.HasKey("PanelColor"))
            {
                setPanelColor.value = PlayerPrefs.GetInt("PanelColor");
            }
            else
            {
                setPanelColor.value = 0;
            }

            if (PlayerPrefs.HasKey("NumberColor"))
            {
                setNumberColor.value = PlayerPrefs.GetInt("NumberColor");
            }
            else
            {
                setNumberColor.value = 0;
            }

            LoadScore();
        }

        // Update is called once per frame
        void Update()
        {
            // Shows "+N" while the timer runs; after a 12-point move the text reads "+12" for
            // about half a second.
            if (addScoreShowTime != 0 && addScore != 0)
            {
                addScoreT.gameObject.SetActive(true);
                addScoreT.text = "+" + addScore;
                addScoreShowTime += Time.deltaTime;
                if (addScoreShowTime >= 0.5f)
                {
                    addScore = 0;
                    addScoreShowTime = 0;
                    addScoreT.gameObject.SetActive(false);
                }
            }

            OnGamePanel();
        }


        private void GetColorInfoForJson()
        {
            if (Resources.Load("json/color"))
            {
                JsonReader r = new JsonReader(Resources.Load("json/color").ToString());
                colorInfo = JsonMapper.ToObject(r);
            }
        }

        private void GetConfigForJson()
        {
            if (Resources.Load("json/config"))
            {
                JsonReader r = new JsonReader(Resources.Load("json/config").ToString());
                config = JsonMapper.ToObject(r);
            }
        }

        private void OnSetPanelColor(int value)
        {
            Color color;
            // Panel themes live in entry 4 of the colour table, indexed by the dropdown value.
            ColorUtility.TryParseHtmlString(colorInfo[4][value]["color"].ToString(), out color);
            Panel.color = color;
            PlayerPrefs.SetInt("PanelColor", value);
        }

        private void OnSetNumberColor(int value)
        {
            // Stores the theme on the model first, so the recolouring that follows already uses
            // it.
            Singleton<PlayerModel>.Instance.numberColors = value;
            Singleton<PlayerModel>.Instance.ReSetNumberColor();
            PlayerPrefs.SetInt("NumberColor", value);
        }

        private void ChangeScore(int _addScore)
        {
            addScore = _addScore;
            // A nonzero time starts the "+score" display in Update.
            addScoreShowTime = 0.01f;
            durrScore += addScore;
            durrScoreT.text = durrScore.ToString();
            // The best score only rises; it follows the current score whenever the current score
            // passes it.
            if (highScore < durrScore)
            {
                highScore = durrScore;
                highScoreT.text = highScore.ToString();
            }

            Singleton<_2048gameController>.Instance.SaveScore(durrScore, highScore);
        }

        private void LoadScore()
        {
            int scoreInt;
            int highScoreInt;

            if (PlayerPrefs.HasKey("durrScore"))
            {
                scoreInt = PlayerPrefs.GetInt("durrScore");
            }
            else
            {
                scoreInt = 0;
            }
            if (PlayerPrefs.HasKey("highScore"))
            {
                highScoreInt = PlayerPrefs.GetInt("highScore");
            }
            else
            {
                highScoreInt = 0;
            }

            durrScore = scoreInt;
            durrScoreT.text = durrScore.ToString();
            highScore = highScoreInt;
            highScoreT.text = highScore.ToString();
        }

        private void OnNewGame(bool _on1, bool _on2)
        {
            popups.gameObject.SetActive(_on1);
            newGame.gameObject.SetActive(_on2);
            // Turning off raycastTarget stops the game image from taking pointer input while a
            // popup is open, until ClickUp and OnGamePanel turn it back on.
            game.raycastTarget = false;
        }

        private void OnGameConfig(bool _on1, bool _on2)
        {
            popups.gameObject.SetActive(_on1);
            gameConfig.gameObject.SetActive(_on2);
            game.raycastTarget = false;
        }

        private void ClickUp()
        {
            clickUpTime = 0.01f;
        }

        private void OnGamePanel()
        {
            if (clickUpTime != 0)
            {
                clickUpTime += Time.deltaTime;
                // Pointer input on the game image returns once 0.1 s of frame time has passed
                // since ClickUp.
                if (clickUpTime >= 0.1f)
                {
                    game.raycastTarget = true;
                    clickUpTime = 0;
                }
            }
        }

        private string GetColor(int _index1, int _index2)
        {
            if (colorInfo != null)
            {
                return colorInfo[_index1][_index2]["color"].ToString();
            }
            return null;
        }

        private void GameOver()
        {
            // Only shows the game-over button; clicking it runs the new-game listeners shared with
            // newGameBTN in Start.
            gameover.gameObject.SetActive(true);
        }
    }
}
