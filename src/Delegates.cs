/*
 * The delegate types that the model, view and controller components of both game sets pass their
 * callbacks through.
 */
public delegate void PlayAddEff();
public delegate void ChangeScore(int _addScore);
public delegate void ClickUp();
public delegate void OnNewGame(bool _on1, bool _on2);
public delegate void OnGameConfig(bool _on1, bool _on2);
public delegate void NewGameYes();
public delegate void NewGameNo();
public delegate void EffMute(bool _on);
public delegate void OnSetPanelColor(int _value);
public delegate void OnSetNumberColor(int _value);
public delegate string GetColor(int _index1, int _index2);
public delegate void GameOver();
public delegate void CompelStart();
