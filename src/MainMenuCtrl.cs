/*
 * Main-menu UI state. Initialize activates the menu hierarchy, wraps the Menu panel in StateMenu
 * and wires its buttons: Play sends MSG_RESTART and Leaderboard opens the social leaderboard. It
 * then hides the panel, adds the dialog box's two buttons and builds a state machine that starts
 * in StateMenu. OnEnter rebuilds that machine on every entry.
 */
using UnityEngine;
//------------------------------------------------------------------------------
public class MainMenuCtrl : UIState
{
	//--------------------------------------------------------------------------
	private string MainMenuPath = "UI Root (2D)/Camera/MainMenu";
	private UIState StateMenu;
	private UIState StateGameOver;
	public FsmManager m_kFsmManager;
	public static FsmEvent EventMenu = new FsmEvent();
	//--------------------------------------------------------------------------
	public MainMenuCtrl(string _sInstanceName, GameObject _kPanel):base(_sInstanceName, _kPanel)
	{
		Initialize();
	}
	//--------------------------------------------------------------------------
	public override void OnEnter()
	{
		base.OnEnter();
		
		SetStateMachine();
	}
	//--------------------------------------------------------------------------
	public override void OnExecute()
	{
		base.OnExecute();
	}
	//--------------------------------------------------------------------------
	private void SetStateMachine()
	{
		// The machine starts in StateMenu. This method runs from Initialize and again on each
		// OnEnter, replacing the previous machine.
		m_kFsmManager = new FsmManager(StateMenu, true);
		m_kFsmManager.AddTrans(EventMenu, new FsmTrans(StateGameOver, StateGameOver));
	}
	//--------------------------------------------------------------------------
	private void Initialize()
	{
		// Children are activated so GameObject.Find can reach the buttons below.
		Utility.SetChildrenActive(GameObject.Find(MainMenuPath), true);
		GameObject button = null;
		
		StateMenu = new UIState("StateMenu", GameObject.Find(MainMenuPath + "/Menu"));
		DebugUtils.Assert(!(StateMenu == null));
		if (StateMenu.Panel != null)
		{
			button = GameObject.Find(MainMenuPath + "/Menu/Anchor/Play");
			DebugUtils.Assert(button);
			if (button != null)
			{
				UIEventListener.Get(button).onClick = delegate(GameObject BtnGo)
				{
					SingletonObject<MessageManager>.GetInst().SendMessage(eMessage.MSG_RESTART);
				};
			}
			button = GameObject.Find(MainMenuPath + "/Menu/Anchor/Leaderboard");
			DebugUtils.Assert(button);
			if (button != null)
			{
				UIEventListener.Get(button).onClick = delegate(GameObject BtnGo)
				{
					SingletonObject<SocialCtrl>.GetInst().ShowLeaderboard();
				};
			}
			
			StateMenu.Panel.SetActive(false);
		}
		
		// The dialog box's buttons are added once, during construction, not on each entry.
		SingletonObject<DialogBoxCtrl>.GetInst().Add2Button();
		SetStateMachine();
	}
}
//------------------------------------------------------------------------------
