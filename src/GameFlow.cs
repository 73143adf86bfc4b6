/*
 * Boots the app's screen flow: on Awake it registers message callbacks for main menu and restart,
 * builds the menu and game states from UI panels, and starts an FSM whose first state depends on
 * the loaded scene. Each Update signs in to the social service, checks for a double back press to
 * quit, and ticks the FSM. Entering a state loads its scene, so state changes and scene loading
 * move together.
 */
using UnityEngine;

/// <summary>
/// Owns the screen state machine (title, main menu, main game), the back-to-quit check, and
/// creates HeartCtrl.
/// </summary>
public class GameFlow : MonoBehaviour {

    string RootPath = "UI Root (2D)/Camera";
    FsmState StateTitle = new FsmState("StateTitle");
    MessageManager.MessageCallback MainMenuCallBack = null;
    MessageManager.MessageCallback RestartCallBack = null;
    MainMenuCtrl StateMainMenu;
    MainGameCtrl StateMainGame;
    public static FsmEvent EventTitle = new FsmEvent();
    public static FsmEvent EventMainMenu = new FsmEvent();
    public static FsmEvent EventMainGame = new FsmEvent();
    public FsmManager m_kFsmManager;
    bool m_bIsPause = false;
    void Awake () 
    {
		Debug.Log("Awake");
		
		// A main-menu message goes through the FSM transition table, while a restart sets the game
		// state directly and so works from any state.
		MainMenuCallBack = delegate() {
            m_kFsmManager.OnEvent(EventMainMenu);
        };
        SingletonObject<MessageManager>.GetInst().RegisterMessage(eMessage.MSG_MAINMENU, MainMenuCallBack);

        RestartCallBack = delegate() {
            m_kFsmManager.SetState(StateMainGame);
        };
        SingletonObject<MessageManager>.GetInst().RegisterMessage(eMessage.MSG_RESTART, RestartCallBack);

        CreateState();
        SetStateMachine();

        m_kPressAgainLable = GameObject.Find(RootPath + "/Anchor/PressAgainLable");

        // social ctrl
        SingletonObject<SocialCtrl>.GetInst().Active();
	}

    void SetStateMachine()
    {
        // Inside the BallBall scene the machine starts in the game state; elsewhere it starts at
        // the title.
        if ("BallBall" != Application.loadedLevelName)
        {
            m_kFsmManager = new FsmManager(StateTitle, false);
        }
        else
        {
            m_kFsmManager = new FsmManager(StateMainGame, true);
        }

        // Only these three transitions exist: title or game to main menu, and main menu to game;
        // EventTitle has none.
        m_kFsmManager.AddTrans(EventMainMenu, new FsmTrans(StateTitle, StateMainMenu, null));
        m_kFsmManager.AddTrans(EventMainMenu, new FsmTrans(StateMainGame, StateMainMenu, null));
        m_kFsmManager.AddTrans(EventMainGame, new FsmTrans(StateMainMenu, StateMainGame, null));
    }

    void CreateState()
    {
        // Activating all children lets GameObject.Find reach the panels, which are then hidden.
        Utility.SetChildrenActive(GameObject.Find(RootPath), true);
        StateMainMenu = new MainMenuCtrl("StateMainMenu", GameObject.Find(RootPath + "/MainMenu"));
        if (null != StateMainMenu.Panel)
        {
            StateMainMenu.Panel.SetActive(false);
        }
        StateMainGame = new MainGameCtrl("StateMainGame", GameObject.Find(RootPath + "/MainGame"));
        if (null != StateMainGame.Panel)
        {
            StateMainGame.Panel.SetActive(false);
        }

        StateTitle.Enter = delegate ()
        {
			if ("Menu" != Application.loadedLevelName)
            {
                Application.LoadLevel("Menu");
            }
        };
        // The title state fires the main-menu event on its first execute, so it lasts a single
        // tick.
        StateTitle.Execute = delegate ()
        {
            m_kFsmManager.OnEvent(EventMainMenu);
        };

        StateMainMenu.Enter = delegate ()
        {
            if ("Menu" != Application.loadedLevelName)
            {
                LevelLoadFade.FadeAndLoadLevel("Menu", Color.white, 0, 0.5f);
            }
        };

        // Entering the game always fades into the BallBall scene, with no check of the loaded
        // level.
        StateMainGame.Enter = delegate ()
        {
            LevelLoadFade.FadeAndLoadLevel("BallBall", Color.white, 0, 0.5f);
        };
    }

	void Update () 
    {
        SingletonObject<SocialCtrl>.GetInst().SignIn();

        QuitApplication();
        // Creates HeartCtrl; as a GameModule its refill timer runs in GameSystem.UpdateAll.
        SingletonObject<HeartCtrl>.GetInst();
        if (null != m_kFsmManager)
        {
            m_kFsmManager.OnExecute();
        }
	}

    void OnApplicationPause()
    {
        if(m_kFsmManager.IsStateActive(StateMainGame))
        {
            // The flag flips on each call while the game state is active, and MSG_PAUSE is sent on
            // every second call, when it flips back to false.
            m_bIsPause = !m_bIsPause;
            if(!m_bIsPause)
            {
                SingletonObject<MessageManager>.GetInst().SendMessage(eMessage.MSG_PAUSE);
            }
        }
    }

    /// <summary>
    /// Starting at -3 puts the first press more than 2 s after it, so that press always opens a new
    /// window.
    /// </summary>
    float m_fPressTime = -3f;
    int m_iPressed;
    float m_fPressAgainShowTime;
    GameObject m_kPressAgainLable;

    void QuitApplication()
    {
        m_fPressAgainShowTime -= Time.deltaTime;
        if (m_fPressAgainShowTime > 0)
        {
            NGUITools.SetActive(m_kPressAgainLable, true);
        }
        else
        {
            NGUITools.SetActive(m_kPressAgainLable, false);
            m_fPressAgainShowTime = 0;
        }
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Trace: a press at 10 s opens a window, sets the count to 1 and shows the label for 2
            // s; a second press at 11 s makes it 2 and quits; a press at 13 s instead starts a new
            // window.
            if ((Time.time - m_fPressTime > 2f))
            {
                m_fPressTime = Time.time;
                m_iPressed = 0;
                m_fPressAgainShowTime = 2f;
            }
            m_iPressed += 1;
            if (m_iPressed >= 2)
            {
                m_fPressAgainShowTime = 0;
                Application.Quit();
            }
        }
    }
}
