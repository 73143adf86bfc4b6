/*
 * In-game UI state that runs a small state machine over four sub-states: playing, paused, a resume
 * countdown and game over. The constructor registers game-over and pause message handlers.
 * Initialize then finds the HUD labels and panels under MainGamePath, wires their buttons to
 * machine events and builds the first machine. Each OnEnter rebuilds the machine, so play always
 * restarts in StateGame. Each OnExecute ticks the machine and copies BallBall's label strings into
 * the HUD.
 */
using UnityEngine;
//------------------------------------------------------------------------------
public class MainGameCtrl : UIState
{
	//--------------------------------------------------------------------------
	private string MainGamePath = "UI Root (2D)/Camera/MainGame";
	private MessageManager.MessageCallback GameOverCallBack;
	private MessageManager.MessageCallback RestartCallBack;
	private MessageManager.MessageCallback PauseCallBack;
	/// <summary>
	/// Seconds left in the resume countdown. Entering StateReturn sets it to 3, and StateReturn's
	/// Execute lowers it by frame time.
	/// </summary>
	private float m_fReturnTime;
	private BallBall m_kBallBall;
	
	private UILabel m_kScoreLabel;
	private UILabel m_kSelectTimeLabel;
	private UILabel m_kAddTimeLabel;
	private UILabel m_kComboRateLabel;
	private UILabel m_kGameOverLabel;
	/// <summary>
	/// StateGame is a plain FsmState with no panel, so the HUD is not shown or hidden by the
	/// machine. The other three states each wrap their own panel.
	/// </summary>
	private FsmState StateGame;
	private UIState StatePause;
	private UIState StateReturn;
	private UIState StateGameOver;
	public FsmManager m_kFsmManager;
	/// <summary>
	/// These events are static, so every MainGameCtrl shares the same event objects as transition
	/// keys.
	/// </summary>
	public static FsmEvent EventGame = new FsmEvent();
	public static FsmEvent EventPause = new FsmEvent();
	public static FsmEvent EventCountdown = new FsmEvent();
	public static FsmEvent EventGameOver = new FsmEvent();
	//--------------------------------------------------------------------------
	public MainGameCtrl(string _sInstanceName, GameObject _kPanel):base(_sInstanceName, _kPanel)
	{
		// The handlers read m_kFsmManager when they fire, so they always use the machine built by
		// the latest SetStateMachine call.
		GameOverCallBack =
			delegate()
		{
			m_kFsmManager.OnEvent(EventGameOver);
		};
		SingletonObject<MessageManager>.GetInst().RegisterMessage(eMessage.MSG_GAMEOVER, GameOverCallBack);
		
		PauseCallBack =
		delegate()
		{
			m_kFsmManager.OnEvent(EventPause);
		};
		SingletonObject<MessageManager>.GetInst().RegisterMessage(eMessage.MSG_PAUSE, PauseCallBack);
		// Initialize creates m_kFsmManager only at its end. Until then, the handlers registered
		// above have no machine to send events to.
		Initialize();
	}
	//--------------------------------------------------------------------------
	public override void OnEnter()
	{
		base.OnEnter();
		// Builds a fresh machine, dropping the old machine's current state, so every entry starts
		// in StateGame.
		SetStateMachine();
	}
	//--------------------------------------------------------------------------
	public override void OnExecute()
	{
		base.OnExecute();
		// The machine ticks first, even when GameRoot is absent and the HUD refresh below is
		// skipped.
		m_kFsmManager.OnExecute();
		
		// GameRoot is looked up every frame. When it is missing, the labels keep their last text.
		GameObject go = GameObject.Find("GameRoot");
		if (go == null)
		{
			return;
		}
		m_kBallBall = go.GetComponent<BallBall>();
		DebugUtils.Assert(m_kBallBall != null);
		if (m_kBallBall == null)
		{
			return;
		}
		if (m_kScoreLabel)
		{
			m_kScoreLabel.text = m_kBallBall.ScoreLabel;
		}
		// Loading Texture
		Transform trans = go.transform.FindChild("Loading");
		// The bar's scale and x position both grow with the percent. For example, 0.5 gives an x
		// scale of 30 at x = 150, and 1.0 gives 60 at x = 300.
		trans.localScale = new Vector3(60f * m_kBallBall.SelectTimePercent, 1f, 0.5f);
		trans.position = new Vector3(300f * m_kBallBall.SelectTimePercent, 50f, -60f);
		// AddTime展示
		if (m_kAddTimeLabel)
		{
			m_kAddTimeLabel.text = m_kBallBall.AddTimeLabel;
		}
		// SelectTime展示
		if (m_kSelectTimeLabel)
		{
			m_kSelectTimeLabel.text = m_kBallBall.SelectTimeLabel;
		}
		
		// 连击Combo
		if (m_kComboRateLabel)
		{
			// An empty combo string hides the label instead of showing blank text.
			if (m_kBallBall.ComboRateLabel != string.Empty)
			{
				m_kComboRateLabel.enabled = true;
				m_kComboRateLabel.text = m_kBallBall.ComboRateLabel;
			}
			else
			{
				m_kComboRateLabel.enabled = false;
			}
		}
		
		// GameOverLable显示
		if (m_kGameOverLabel)
		{
			// The game-over label follows the same rule: an empty string hides it.
			if (m_kBallBall.GameOverLabel != string.Empty)
			{
				m_kGameOverLabel.enabled = true;
				m_kGameOverLabel.text = m_kBallBall.GameOverLabel;
			}
			else
			{
				m_kGameOverLabel.enabled = false;
			}
		}
	}
	//--------------------------------------------------------------------------
	private void SetStateMachine()
	{
		m_kFsmManager = new FsmManager(StateGame, true);
		// EventGame returns to StateGame from any of the three other states.
		m_kFsmManager.AddTrans(EventGame, new FsmTrans(StatePause, StateGame));
		m_kFsmManager.AddTrans(EventGame, new FsmTrans(StateReturn, StateGame));
		m_kFsmManager.AddTrans(EventGame, new FsmTrans(StateGameOver, StateGame));
		
		m_kFsmManager.AddTrans(EventPause, new FsmTrans(StateGame, StatePause));
		// The Resume button raises EventCountdown, so a pause ends through the three-second
		// countdown, not straight back to play.
		m_kFsmManager.AddTrans(EventCountdown, new FsmTrans(StatePause, StateReturn));
		m_kFsmManager.AddTrans(EventGameOver, new FsmTrans(StateGame, StateGameOver));
	}
	//--------------------------------------------------------------------------
	private void CreateState()
	{
		// GameSystem's Pause is called on both entry and exit, and StateReturn does the same. A
		// pause, resume and return to play therefore makes four Pause calls.
		StatePause.Enter =
			delegate()
		{
			GameSystem.GetInst().Pause();
		};
		StatePause.Exit =
			delegate()
		{
			GameSystem.GetInst().Pause();
		};
		
		StateReturn.Enter =
			delegate()
		{
			GameSystem.GetInst().Pause();
			m_fReturnTime = 3.0f;
		};
		StateReturn.Exit =
			delegate()
		{
			GameSystem.GetInst().Pause();
		};
		StateReturn.Execute =
			delegate()
		{
			// For example, starting at 3.0 the label shows 3 until the time drops below 2, then 2,
			// then 1. Once the time drops below 0, it is clamped to 0, EventGame fires, and the
			// label's final text is 1.
			m_fReturnTime -= Time.deltaTime;
			if (m_fReturnTime < 0.0f)
			{
				m_fReturnTime = 0.0f;
				m_kFsmManager.OnEvent(EventGame);
			}
			ReturnCountDown((int)m_fReturnTime + 1);
		};
		
		StateGameOver.Enter = 
			delegate()
		{
			// The game-over panel gets its numbers once, on entry, from saved player preferences.
			// This state has no Exit or Execute handler.
			GameOverUpdate();
		};
	}
	//--------------------------------------------------------------------------
	private void Initialize()
	{
		// Every child is activated first because GameObject.Find only returns active objects. Each
		// panel is hidden again after its buttons are wired.
		Utility.SetChildrenActive(GameObject.Find(MainGamePath), true);
		GameObject button = null;
		
		StateGame = new FsmState("StateGame");
		GameObject panelGame = GameObject.Find(MainGamePath + "/Game");
		if (panelGame != null)
		{
			button = GameObject.Find(MainGamePath + "/Game/Anchor/Pause");
			if (button != null)
			{
				UIEventListener.Get(button).onClick = delegate(GameObject BtnGo)
				{
					m_kFsmManager.OnEvent(EventPause);
				};
			}
			button = GameObject.Find(MainGamePath + "/Game/Anchor/ScoreLabel");
			if (button != null)
			{
				m_kScoreLabel = button.GetComponent<UILabel>();
				DebugUtils.Assert(m_kScoreLabel != null);
			}
			button = GameObject.Find(MainGamePath + "/Game/Anchor/SelectTimeLabel");
			if (button != null)
			{
				m_kSelectTimeLabel = button.GetComponent<UILabel>();
				DebugUtils.Assert(m_kSelectTimeLabel != null);
			}
			button = GameObject.Find(MainGamePath + "/Game/Anchor/AddTimeLabel");
			if (button != null)
			{
				m_kAddTimeLabel = button.GetComponent<UILabel>();
				DebugUtils.Assert(m_kAddTimeLabel != null);
			}
			
			button = GameObject.Find(MainGamePath + "/Game/Anchor/ComboRateLabel");
			if (button != null)
			{
				m_kComboRateLabel = button.GetComponent<UILabel>();
				DebugUtils.Assert(m_kComboRateLabel != null);
			}
			
			button = GameObject.Find(MainGamePath + "/Game/Anchor/GameOverLabel");
			if (button != null)
			{
				m_kGameOverLabel = button.GetComponent<UILabel>();
				DebugUtils.Assert(m_kGameOverLabel != null);
			}
		}
		
		StatePause = new UIState("StatePause", GameObject.Find(MainGamePath + "/Pause"));
		if (StatePause.Panel != null)
		{
			button = GameObject.Find(MainGamePath + "/Pause/Anchor/Resume");
			if (button != null)
			{
				UIEventListener.Get(button).onClick = delegate(GameObject BtnGo)
				{
				m_kFsmManager.OnEvent(EventCountdown);
				};
			}
			button = GameObject.Find(MainGamePath + "/Pause/Anchor/Menu");
			if (button != null)
			{
				UIEventListener.Get(button).onClick = delegate(GameObject BtnGo)
				{
					// The machine returns to StateGame before the main-menu message is sent, so
					// the pause panel is left behind.
					m_kFsmManager.OnEvent(EventGame);
					SingletonObject<MessageManager>.GetInst().SendMessage(eMessage.MSG_MAINMENU);
				};
			}
			
			StatePause.Panel.SetActive(false);
		}
		
		StateReturn = new UIState("StateReturn", GameObject.Find(MainGamePath + "/Return"));
		if (StateReturn.Panel != null)
		{
			// Preloads the label with 3, so the countdown panel does not show stale text on its
			// first frame.
			ReturnCountDown(3);
			
			StateReturn.Panel.SetActive(false);
		}
		
		StateGameOver = new UIState("StateGameOver", GameObject.Find(MainGamePath + "/GameOver"));
		if (StateGameOver.Panel != null)
		{
			button = GameObject.Find(MainGamePath + "/GameOver/Anchor/Play");
			if (button != null)
			{
				UIEventListener.Get(button).onClick = delegate(GameObject BtnGo)
				{
					// As with Menu, the machine is reset to StateGame before the restart message
					// goes out.
					m_kFsmManager.OnEvent(EventGame);
					SingletonObject<MessageManager>.GetInst().SendMessage(eMessage.MSG_RESTART);
				};
			}
			button = GameObject.Find(MainGamePath + "/GameOver/Anchor/Leaderboard");
			if (button != null)
			{
				UIEventListener.Get(button).onClick = delegate(GameObject BtnGo)
				{
					SingletonObject<SocialCtrl>.GetInst().ShowLeaderboard();
				};
			}
			
			StateGameOver.Panel.SetActive(false);
		}
		
		// CreateState must follow the construction of all four states because it assigns their
		// delegates. SetStateMachine needs all four states too.
		CreateState();
		SetStateMachine();
	}
	//--------------------------------------------------------------------------
	private void ReturnCountDown(int _iTime)
	{
		// The label is found by path on every call. If it is missing or has no UILabel, the call
		// changes nothing.
		GameObject countdown = GameObject.Find(MainGamePath + "/Return/Anchor/CountDownLabel");
		if (countdown != null)
		{
			UILabel label = countdown.GetComponent<UILabel>();
			DebugUtils.Assert(label != null);
			if (label != null)
			{
				label.text = _iTime.ToString();
			}
		}
	}
	//--------------------------------------------------------------------------
	private void GameOverUpdate()
	{
		GameObject gameoverlabe = GameObject.Find(MainGamePath + "/GameOver/Anchor/ScoreLabel");
		if (gameoverlabe != null)
		{
			UILabel label = gameoverlabe.GetComponent<UILabel>();
			DebugUtils.Assert(label != null);
			if (label != null)
			{
				// The current result is read from "Score" and the history value from "Score0".
				// Both default to 0 when the key is absent.
				label.text = PlayerPrefs.GetInt("Score", 0).ToString();
			}
		}
		
		gameoverlabe = GameObject.Find(MainGamePath + "/GameOver/Anchor/HistoryLabel");
		if (gameoverlabe != null)
		{
			UILabel label = gameoverlabe.GetComponent<UILabel>();
			DebugUtils.Assert(label != null);
			if (label != null)
			{
				label.text = PlayerPrefs.GetInt("Score0", 0).ToString();
			}
		}
	}
}
//------------------------------------------------------------------------------
