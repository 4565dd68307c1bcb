/*
 * Drives the game's screen: Start wires the buttons, sound toggle and colour dropdowns to
 * PlayerInputController.controller's handlers, and gives its own methods to the GameModel
 * singleton as delegates so the model can push score changes, dialog toggles, colour lookups and
 * game-over back to the display. Start both assigns those delegates and loads the colour and
 * config JSON from Resources, so it must run before the model calls them. Scores and both colour
 * choices go through PlayerPrefs and survive restarts. Update runs two small timers: one hides the
 * "+points" label after half a second, the other re-enables board input 0.1 s after ClickUp.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Game20482
{
    public class _2048View : MonoBehaviour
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
        public Toggle onEff;
        public Image Panel;
        public Dropdown setPanelColor;
        public Dropdown setNumberColor;
        public Text durrScoreT;
        public Text addScoreT;
        public Text highScoreT;
        public Text roundT;


        private int round;
        private int durrScore;
        private int highScore;
        private int addScore;
        /// <summary>
        /// 0 means the label is idle; any other value is how many seconds it has been shown,
        /// started at 0.01 so that it reads as non-zero.
        /// </summary>
        private float addScoreShowTime;
        /// <summary>
        /// Same scheme as addScoreShowTime: 0 is idle, otherwise the seconds elapsed since ClickUp.
        /// </summary>
        private float clickUpTime;

        /// <summary>
        /// Parsed json/color resource; it stays null if the resource is missing, and GetColor then
        /// returns null.
        /// </summary>
        public JsonData colorInfo;
        public JsonData config;
        private void Start()
        {
            clickUpTime = 0;

            round = 0;
            // Round increments before displaying, so the counter starts at 0 and first shows 1.
            Round();

            newGameBTN.onClick.AddListener(PlayerInputController.controller.OnNewGame);
            gameConfigBTN.onClick.AddListener(PlayerInputController.controller.OnGameConfig);

            newGameYes.onClick.AddListener(PlayerInputController.controller.NewGameYes);
            newGameNo.onClick.AddListener(PlayerInputController.controller.NewGameNo);
            configYes.onClick.AddListener(PlayerInputController.controller.GameConfigYes);
            onEff.onValueChanged.AddListener(PlayerInputController.controller.OnEff);
            // Assigns the same event object rather than copying listeners, so the game-over button
            // fires everything newGameBTN fires, including the OnNewGame handler added above.
            gameover.onClick = newGameBTN.onClick;
            setPanelColor.onValueChanged.AddListener(PlayerInputController.controller.OnSetPanelColor);
            setNumberColor.onValueChanged.AddListener(PlayerInputController.controller.OnSetNumberColor);

            gameover.gameObject.SetActive(false);

            addScore = 0;
            addScoreShowTime = 0;
            addScoreT.gameObject.SetActive(false);

            // The model calls back into this view through these delegates. They are set here,
            // before any of them can be invoked from the dialogs wired above.
            Singleton<GameModel>.Instance.d_changeScore = ChangeScore;
            Singleton<GameModel>.Instance.d_clickUp = ClickUp;
            Singleton<GameModel>.Instance.d_onNewGame = OnNewGame;
            Singleton<GameModel>.Instance.d_onGameConfig = OnGameConfig;
            Singleton<GameModel>.Instance.d_onSetPanelColor = OnSetPanelColor;
            Singleton<GameModel>.Instance.d_onSetNumberColor = OnSetNumberColor;
            Singleton<GameModel>.Instance.d_getColor = GetColor;
            Singleton<GameModel>.Instance.d_gameOver = GameOver;

            colorInfo = null;
            config = null;
            // Both files must be loaded before the dropdown values are set below, because
            // OnSetPanelColor indexes colorInfo.
            GetColorInfoForJson();
            GetConfigForJson();

            game.gameObject.SetActive(true);
            newGame.SetActive(false);
            gameConfig.SetActive(false);
            popups.SetActive(false);
            quitBTN.SetActive(false);

            // Setting value fires onValueChanged only when it differs from the dropdown's current
            // value. When that happens, the saved theme reaches OnSetPanelColor through the
            // listener added above.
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
        private void Round()
        {
            round++;
            roundT.text = "回合:" + round;
        }

        private void Update()
        {
            // Both must be non-zero, so a merge worth 0 points shows nothing. ChangeScore starts
            // the timer at 0.01, and the label hides once the accumulated frame time reaches 0.5
            // s.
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
        /// <summary>
        /// Resources.Load returns a TextAsset here, whose ToString gives the file text. LitJson
        /// parses that text into a JsonData tree.
        /// </summary>
        private void GetColorInfoForJson()
        {
            if (Resources.Load("json/color") != null)
            {
                JsonReader jr = new JsonReader(Resources.Load("json/color").ToString());
                colorInfo = JsonMapper.ToObject(jr);
            }
        }
        private void GetConfigForJson()
        {
            if (Resources.Load("json/config") != null)
            {
                JsonReader jr = new JsonReader(Resources.Load("json/config").ToString());
                config = JsonMapper.ToObject(jr);
            }
        }
        /// <summary>
        /// Picks the dropdown's entry from the fifth top-level element of the colour JSON, parses
        /// its "color" field as an HTML colour string, and applies it to the panel. The choice is
        /// saved under PanelColor so the next Start restores it.
        /// </summary>
        private void OnSetPanelColor(int value)
        {
            Color color;
            ColorUtility.TryParseHtmlString(colorInfo[4][value]["color"].ToString(), out color);
            Panel.color = color;
            PlayerPrefs.SetInt("PanelColor", value);
        }
        private void OnSetNumberColor(int value)
        {
            // The model stores the theme index, then recolours the tiles with it.
            Singleton<GameModel>.Instance.numberColors = value;
            Singleton<GameModel>.Instance.ReSetNumberColor();
            PlayerPrefs.SetInt("NumberColor", value);
        }
        /// <summary>
        /// Adds the merge points, arms the popup timer and raises the best score when passed. For
        /// example, current 100, best 120 and +32 gives current 132 and best 132. Both values are
        /// saved every time.
        /// </summary>
        private void ChangeScore(int _addScore)
        {
            addScore = _addScore;

            addScoreShowTime = 0.01f;

            durrScore += addScore;
            durrScoreT.text = durrScore.ToString();
            if (highScore < durrScore)
            {
                highScore = durrScore;
                highScoreT.text = highScore.ToString();
            }
            Singleton<GameController>.Instance.SaveScore(durrScore, highScore);
        }
        /// <summary>
        /// Missing keys default to 0, so the first run shows 0 and 0.
        /// </summary>
        private void LoadScore()
        {
            int scoreInt;
            if (PlayerPrefs.HasKey("durrScore"))
            {
                scoreInt = PlayerPrefs.GetInt("durrScore");
            }
            else
            {
                scoreInt = 0;
            }
            int highScoreInt;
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
        /// <summary>
        /// The flags show or hide the popup layer and the new-game dialog separately. The board
        /// stops taking raycasts either way and is only re-enabled by the ClickUp timer.
        /// </summary>
        private void OnNewGame(bool _on1,bool _on2)
        {
            popups.gameObject.SetActive(_on1);
            newGame.gameObject.SetActive(_on2);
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
        /// <summary>
        /// Returns board raycasts 0.1 s after ClickUp armed the timer, then goes idle.
        /// </summary>
        private void OnGamePanel()
        {
            if (clickUpTime != 0)
            {
                clickUpTime += Time.deltaTime;
                if (clickUpTime >= 0.1f)
                {
                    game.raycastTarget = true;
                    clickUpTime = 0;
                }
            }
        }
        /// <summary>
        /// The two indices select a theme group and an entry in the colour JSON, and the entry's
        /// "color" string is returned. The result is null when the JSON was not loaded.
        /// </summary>
        private string GetColor(int _index1, int _index2)
        {
            if (colorInfo != null)
            {
                return colorInfo[_index1][_index2]["color"].ToString();
            }
            return null;
        }
        /// <summary>
        /// Shows the game-over button, which shares newGameBTN's click event.
        /// </summary>
        private void GameOver()
        {
            gameover.gameObject.SetActive(true);
        }
    }
}
