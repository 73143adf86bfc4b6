/*
 * Runs a column-dropping match game on a 6-by-13 grid of ElementCtrl blocks. An FsmManager drives
 * it through the states Born, Select, Move, Count, Powerup, MoveTest, Clear and Die.
 * SetStateMachine wires the transitions and CreateState fills in each state's Enter and Execute
 * delegates. Each round lifts the waiting pre-elements into row 0, lets the player or AutoPlay
 * keep one column while the rest are released, and moves blocks until they stop. Stopped positions
 * are flood-filled into colour, unknown and powerup groups, scored and removed, and the
 * Count–MoveTest loop repeats until nothing clears. Update ticks the game clock and the machine
 * each frame; after time-out Born routes to Clear and then Die, which totals and saves the score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0618

public class BallBall : MonoBehaviour
{
	//----------< Const >----------
		private const int Width = 6;
		/// <summary>
		/// The board is Width columns by Length rows, indexed [x, z], and row z = 0 is the row the
		/// player picks from. The pool made in Start holds 78 = 6 × 13 blocks.
		/// </summary>
		private const int Length = 13;
		private const String BLOCK_NAME = "Prefabs/BallBall/Plane";
		/// <summary>
		/// These index the four-slot Remove arrays. Left and right step x down and up; up and down
		/// step z up and down, as GetDirectionSameTypeCount walks them.
		/// </summary>
		private const int DT_LEFT = 0;
		private const int DT_RIGHT = 1;
		private const int DT_UP = 2;
		private const int DT_DOWN = 3;

	//----------< intVector >----------
		private class IntVector3
		{		
			/// <summary>
			/// Serves both as a grid coordinate (x, z) and, inside count groups, as a record with
			/// the element type in x and the powerup in y. IsEquals compares x and z only.
			/// </summary>
			public IntVector3(int _x, int _y, int _z) { x = _x; y = _y; z = _z; }
			public bool IsEquals(IntVector3 _kDes) { if (x == _kDes.x && z == _kDes.z) { return true; } else { return false; } }
			public int x;
			public int y;
			public int z;
		}

	//----------< RemoveFlag >----------
		private class Remove
		{
			/// <summary>
			/// One direction's run length of matching neighbours, plus the element type it was
			/// measured against.
			/// </summary>
			public Remove()  {	count = 0; type = 0; }
			public int count;
			public int type;
		}

	//----------< 变量 >----------
		private IntVector3 ElementSize = new IntVector3(100, 8, 60);
		/// <summary>
		/// Column i's pre-element sits at world x = 50 + i × 100 and z = 30 − 60 = −30, one row
		/// below the board. TestSelectWhichElement inverts the x formula.
		/// </summary>
		private IntVector3 ElementCenter = new IntVector3(50, 4, 30);
		
		private int m_iGameCount;			// 游戏个数
		private int m_iRoundCount;			// 一轮消去的个数
		
		/// <summary>
		/// Points earned within one Count/Powerup pass; MoveTest folds them into m_iRoundGameScore
		/// and zeroes them.
		/// </summary>
		private int m_iCurNormalScore;
		private int m_iCurSpecialScore;
		private int m_iGameScore;			// 游戏总分
		private int m_iRoundGameScore;		// 一轮
		
		private int m_iRoundCombo;          // 轮连击
        private int m_iCurNormalCombo;		// 当前普通连击数
		private int m_iCurSpecialCombo;		// 当前特殊连击数
		private int m_iCombo;				// 游戏总连击数
		private int m_iMaxCombo;			// 最大连击数
		/// <summary>
		/// Starts at −1; Born raises it after a round that removed blocks and lowers it, floored at
		/// −1, after an empty round. It only pays a bonus once it is above 0.
		/// </summary>
		private int m_iRemoveCombo = -1;	// 消除连击数

		private int m_iDifficult;			// 难度

		/// <summary>
		/// Used as an integer divisor in Born's SelectTime formula, so it must not be 0.
		/// </summary>
		public int     DifficultCount = 1;		    // 消去几个难度增加
		public float   DifficultIncrease = 0.05f;   // 每次难度增加

		/// <summary>
		/// The first BeginCount selections skip the choice entirely: Select.Enter fires EventMove
		/// without releasing any column, so every row-0 block moves.
		/// </summary>
		public int     BeginCount = 6;              // 开始烧了再说
		private int    m_iClearCount = 0;			// 自行清空的个数
		private int    m_bBeginCount = 0;			// 开始烧了再说洗白
		
		/// <summary>
		/// Copied into m_fGameTime at Initialize; PT_ADD_TIME then extends the copy, not this
		/// field.
		/// </summary>
		public float   GameTime = 120f;				// 游戏时间
		private float  m_fGameTime = 0f;            // 当前游戏时间
		private float  m_fCurGameTime = 0f;			// 当前游戏已经进行的时间
		private bool   m_bGameTimeOut = false;		// 游戏时间到了

		public float   SelectTime = 3f;			    // 每次选择时间(浮动)
		private float  m_fSelectTime = 0f;		    // 当前选择了多久

        public float   RemoveTime = 3f;     		// 消除的时间
		public float   UnSelRemoveTime = 0.2f;		// 未选择的元素消除时间
		private float  m_fRemoveTime;			    // 当前消除了多久
		private float  m_fUnSelRemoveTime;			// 当前消除未选择的元素，使用不同的时间

		public float   PowerupTime = 3f;            // 消除Powerup的时间
		private float  m_fPowerupTime;		        // 当前消除Powerup时间

		private MessageManager.MessageCallback RestartCallBack;

		// 随身携帶的道具類型
		private int[] CarryPowerups = { 9, 9, 9, 9 };
        /// <summary>
        /// Initialize sets this to CarryPowerups' length, 4, so Random.Range(0, 4) picks slots 0 to
        /// 3.
        /// </summary>
        private int   PowerupRate = 4;      // 道具几率，最低4，最大（CarryPowerups.Lenght），如果4其他都是NULL

        private int   m_iSelectX = -1;		// 当前选择的元素的X

		/// <summary>
		/// Each entry is a Width × Length array in which the non-null cells form one group, found
		/// by CountElement during a Count pass.
		/// </summary>
		private List<IntVector3[,]> m_lvCountElementGroups = new List<IntVector3[,]>();
		private List<IntVector3[,]> m_lvCountKnowGroups = new List<IntVector3[,]>();
		private List<IntVector3[,]> m_lvCountPowerupGroups = new List<IntVector3[,]>();

		private int m_iPaintEffect = 0;
		private int m_iComboRateEffect = 0;
		private int m_iAddTimeEffect = 0;	
	
		private bool m_bIsTestElement = false;

		public bool AutoPlay = false;
		private int m_iGetGoldCOunt = 0;

		/// <summary>
		/// The live board. A null cell is empty, and row 0 holds the six selectable blocks between
		/// Born and Move.
		/// </summary>
		private ElementCtrl[,] m_kAllElement = new ElementCtrl[Width, Length];
		/// <summary>
		/// The next block for each column, waiting below the board; Born and Clear lift it into row
		/// 0 and replace it.
		/// </summary>
		private ElementCtrl[] m_kPreElement = new ElementCtrl[Width];
		/// <summary>
		/// Per-column progress for Move and Clear; each column counts as settled when its entry is
		/// back at 0.
		/// </summary>
		private int[] iMoveIndexs = new int[Width];
		/// <summary>
		/// Cells whose blocks stopped, moved or changed colour; Count.Enter seeds its colour flood
		/// fill from them and then empties the list.
		/// </summary>
		private List<IntVector3> m_lMovedIndexs = new List<IntVector3>();

		public String GameTimeLabel = "00:00";
		public String SelectTimeLabel = "00:00";
		// The clocks' plain text; OnGUI colours it into the labels above.
		private String m_sGameTime = "00:00";
		private String m_sSelectTime = "00:00";
		public float SelectTimePercent = 0.0f;
		public String ScoreLabel = String.Empty;
		public String AddTimeLabel = String.Empty;
		public String GetGoldLabel = "0";
		public String ComboRateLabel = String.Empty;
		public String GameOverLabel = String.Empty;

		// 状态机
		public FsmManager m_kFsmManager;
		private FsmState StateBorn   = new FsmState("StateBorn");
		private FsmState StateSelect = new FsmState("StateSelect");
		private FsmState StateMove   = new FsmState("StateMove");
		private FsmState StateCount  = new FsmState("StateCount");
		private FsmState StatePowerup = new FsmState("StatePowerup");
		private FsmState StateMoveTest = new FsmState("StateMoveTest");	
		private FsmState StateClear  = new FsmState("StateClear");
		private FsmState StateDie    = new FsmState("StateDie");
		public static FsmEvent EventBorn   = new FsmEvent();
		public static FsmEvent EventSelect = new FsmEvent();
		public static FsmEvent EventMove   = new FsmEvent();
		public static FsmEvent EventCount  = new FsmEvent();
		public static FsmEvent EventPowerup = new FsmEvent();
		public static FsmEvent EventMoveTest = new FsmEvent();
		public static FsmEvent EventClear  = new FsmEvent();
		public static FsmEvent EventDie    = new FsmEvent();

		private enum eElementType
		{
			CET_NORMAL  = 0,
			CET_UNKNOW  = 1,
			CET_POWERUP = 2
		};

		/// <summary>
		/// As a C# finalizer, this runs when the object is garbage-collected, not when Unity
		/// destroys the component.
		/// </summary>
		~BallBall()
		{
			SingletonObject<MessageManager>.GetInst().UnRegisterMessage(eMessage.MSG_RESTART, RestartCallBack);
		}
		
		/// <summary>
		/// The pool is cleared and refilled before Initialize, because Initialize and
		/// CreatePreElement draw every block from it.
		/// </summary>
		private void Start()
		{
			// 将相机附给玩家
            Camera.main.isOrthoGraphic = true;
            Camera.main.aspect = 0.75f;
            SingletonObject<PoolManager>.GetInst().Clear();
            SingletonObject<PoolManager>.GetInst().CreatePool(BLOCK_NAME, 78);
            Initialize();
		}
		
		/// <summary>
		/// Resets every counter, label and carried powerup, returns pooled blocks, empties the
		/// board and spawns one pre-element per column. It then rebuilds the state delegates and a
		/// fresh FsmManager that starts in StateBorn. m_iDifficult and PowerupRate are set before
		/// CreatePreElement runs, because it reads both.
		/// </summary>
		public virtual void Initialize()
		{
            Debug.Log("BallBall Initialize!");
		
			m_bGameTimeOut = false;
			m_fGameTime = GameTime;
			m_fCurGameTime = 0;
			m_fSelectTime = 0;
			m_fRemoveTime = 0;
			m_fUnSelRemoveTime = 0;

			m_iGameCount = 0;
			m_iRoundCount = 0;
            
			m_iCurNormalScore = 0;
			m_iCurSpecialScore = 0;
			m_iGameScore = 0;
			m_iRoundGameScore = 0;

			m_iDifficult = 1;
			m_iRoundCombo = 0;
			m_iCurSpecialCombo = 0;
			m_iCurNormalCombo = 0;
			m_iCombo = 0;
			m_iMaxCombo = 0;
			m_iRemoveCombo = -1;
			m_iClearCount = 0;
			m_bBeginCount = 0;
			m_fPowerupTime = 0;
			
			// Yields 4, so every CarryPowerups slot can be drawn.
			PowerupRate = CarryPowerups.GetLength(0);
			
            m_lMovedIndexs.Clear();
			m_lvCountElementGroups.Clear();
			m_lvCountKnowGroups.Clear();
			m_lvCountPowerupGroups.Clear();

			m_iPaintEffect = 0;
			m_iComboRateEffect = 0;
			m_iAddTimeEffect = 0;
			
			m_bIsTestElement = false;

			m_iGetGoldCOunt = 0;

			GameTimeLabel = "00:00";
			SelectTimeLabel = "00:00";
			m_sGameTime = "00:00";
			m_sSelectTime = "00:00";
			ScoreLabel = String.Empty;
			AddTimeLabel = String.Empty;
			GetGoldLabel = "0";
			ComboRateLabel = String.Empty;
			GameOverLabel = String.Empty;
			SelectTimePercent = 0f;
		
			// With every slot set to PT_NONE and nothing else in this class writing them, each
			// pre-element gets PT_NONE.
			CarryPowerups[0] = (int)PowerupType.PT_NONE;
			CarryPowerups[1] = (int)PowerupType.PT_NONE;
			CarryPowerups[2] = (int)PowerupType.PT_NONE;
			CarryPowerups[3] = (int)PowerupType.PT_NONE;

			// 重置元素
			SingletonObject<PoolManager>.GetInst().Release();
			// The board is nulled after the pool release, so no stale references remain when the
			// new pre-elements are created.
			for(int i = 0; i < Width; ++i)
			{
				for(int j = 0; j < Length; ++j)
				{
					m_kAllElement[i,j] = null;
				}
				m_kPreElement[i] = null;
				
				// 将第一个方块显示出来
				CreatePreElement(i);
			}
					
			// 状态相关
			CreateState();
			SetStateMachine();	
		}
		
		/// <summary>
		/// Spawns a block below column i at the pre-element position, stamps it with the current
		/// difficulty, and draws its powerup uniformly from the first PowerupRate slots of
		/// CarryPowerups.
		/// </summary>
		private void CreatePreElement(int i)
		{
			m_kPreElement[i] = SingletonObject<PoolManager>.GetInst().CreateObject(BLOCK_NAME, 
			    	new Vector3(ElementCenter.x + i * ElementSize.x, ElementSize.y, ElementCenter.z - ElementSize.z), 
			    	Quaternion.identity).GetComponent<ElementCtrl>();				
			
			m_kPreElement[i].Difficult = m_iDifficult;							// 难度
			int index = UnityEngine.Random.Range(0, PowerupRate);
			PowerupType type = (PowerupType)CarryPowerups[index];
			m_kPreElement[i].Powerup = type;				                    // 道具
		}
		
		/// <summary>
		/// Releases the block at (x, z) after _fTime, using colour index _iColor, and empties the
		/// slot. It returns true only when a block was there, and callers count those true results
		/// for scores.
		/// </summary>
		private bool SafeRelease(int x, int z, float _fTime, int _iColor)
		{
			DebugUtils.Assert(x >= 0);
			DebugUtils.Assert(x < Width);
			DebugUtils.Assert(z >= 0);
			DebugUtils.Assert(z < Length);

			if (null != m_kAllElement[x, z])
			{
				m_kAllElement[x, z].Release(_fTime, _iColor);					
				m_kAllElement[x, z] = null;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Each FsmTrans pairs a source state with a target, so an event leads somewhere only from
		/// the sources listed. The main loop is Born → Select → Move → Count → Powerup or MoveTest
		/// → Count → Born. Born → Clear → Die covers time-out, and Move → Die covers overflow.
		/// </summary>
		private void SetStateMachine()
		{			
			m_kFsmManager = new FsmManager(StateBorn, false);
			
			// 产生了方块
			// 消去了方块
			m_kFsmManager.AddTrans(EventBorn, new FsmTrans(StateCount, StateBorn));
			// Die → Born is the only way out of StateDie.
			m_kFsmManager.AddTrans(EventBorn, new FsmTrans(StateDie, StateBorn));
			
			// 开始选择方块
			m_kFsmManager.AddTrans(EventSelect, new FsmTrans(StateBorn, StateSelect));
			
			// 移动方块
			m_kFsmManager.AddTrans(EventMove, new FsmTrans(StateSelect, StateMove));
			
			// 消去方块
			m_kFsmManager.AddTrans(EventCount, new FsmTrans(StateMove, StateCount));
			m_kFsmManager.AddTrans(EventCount, new FsmTrans(StateMoveTest, StateCount));
			
			// 消去道具
			m_kFsmManager.AddTrans(EventPowerup, new FsmTrans(StateCount, StatePowerup));
			m_kFsmManager.AddTrans(EventPowerup, new FsmTrans(StatePowerup, StatePowerup));
			
			// 移动方块检测
			m_kFsmManager.AddTrans(EventMoveTest, new FsmTrans(StateCount, StateMoveTest));
			m_kFsmManager.AddTrans(EventMoveTest, new FsmTrans(StatePowerup, StateMoveTest));

			// 清除整个盘子
			m_kFsmManager.AddTrans(EventClear, new FsmTrans(StateBorn, StateClear));
			
			// 游戏结束
			m_kFsmManager.AddTrans(EventDie, new FsmTrans(StateMove, StateDie));
			m_kFsmManager.AddTrans(EventDie, new FsmTrans(StateClear, StateDie));
		}		
		
		private void CreateState()
		{
			/* 状态建立成功
			 * 1.  产生方块
			 */
			StateBorn.Enter = delegate() 
			{	
				// 一轮游戏结束
				if (m_iRoundCount > 0) 
				{
					// 统计消除连击
					m_iRemoveCombo++;
					// A round that removed anything extends the streak. Progress is reported under
					// a fixed identifier, and a second one is reported once the streak reaches 5.
					SingletonObject<SocialCtrl>.GetInst().ReportProgress("CgkIysC4toocEAIQAg", 100);
					if (m_iRemoveCombo >= 5) 
					{
						SingletonObject<SocialCtrl>.GetInst().ReportProgress("CgkIysC4toocEAIQBA", 100);
					}
					
					// 计算难度
					m_iGameCount += m_iRoundCount;
					// Integer division steps the select window down. With DifficultCount 1, 20
					// removed blocks give 3.0 − 20 × 0.05 = 2.0 s; from 40 blocks on, the floor of
					// 1.0 s applies.
					SelectTime = 3.0f - (m_iGameCount / DifficultCount) * DifficultIncrease;
					if (SelectTime < 1.0f) 
					{
						SelectTime = 1.0f;
					}
				}
				else
				{
					// An empty round weakens the streak instead of resetting it. The floor of −1
					// means the next scoring round starts again from 0.
					m_iRemoveCombo--;
					if (m_iRemoveCombo < -1) 
					{
						m_iRemoveCombo = -1;
					}
				}
				
				// 计算连击
				if (m_iRoundCombo > 0)
				{
					// 统计
					if (m_iMaxCombo < m_iRoundCombo)
					{
						m_iMaxCombo = m_iRoundCombo;
					}
					SingletonObject<SocialCtrl>.GetInst().ReportProgress("CgkIysC4toocEAIQAw", 100);
					
					//修正
					--m_iRoundCombo;
				}
				m_iCombo += m_iRoundCombo;
				// MoveTest adds one to m_iRoundCombo per pass, and the decrement above makes a
				// single pass worth ×1. Three passes become 2, so the round score is multiplied by
				// 2² = 4.
				m_iRoundGameScore *= (int)Mathf.Pow(2, m_iRoundCombo);
				
				// 一轮的最终得分
				int iRemoveMul = 0;
				if (m_iRemoveCombo > 0)
				{
					// Streak bonus: with a round score of 400 and a streak of 2, the bonus is 800,
					// adding 1200 in total.
					iRemoveMul = m_iRoundGameScore * m_iRemoveCombo;
				}
				m_iGameScore += m_iRoundGameScore + iRemoveMul;

				// 临时数据置位
				m_iRoundCount = 0;
				m_iRoundGameScore = 0;
				m_iRoundCombo = 0;
				m_iClearCount = 0;
				
				// 游戏超时
				if (m_bGameTimeOut)
				{
					// On time-out the round's score is still banked first; then Clear replaces
					// spawning a new row.
					m_kFsmManager.OnEvent(EventClear);
					return;
				}
				
				for (int i = 0; i < Width; ++i)
				{
					// Row 0 must be empty here, since Move released or moved every block that was
					// in it.
					DebugUtils.Assert(m_kAllElement[i,0] == null);
					
					// 陆续 将第一行提升到棋盘上
					m_kAllElement[i,0] = m_kPreElement[i];
					// Moving up by ElementSize.z (60) puts the pre-element on row 0's world
					// position.
					m_kAllElement[i,0].transform.Translate(new Vector3(0, 0, ElementSize.z));			

					// 创建下个一毛钱购买的方块
					CreatePreElement(i);
				}
			};	
			
			// Born finishes its work in Enter, so the first Execute moves straight on to Select.
			StateBorn.Execute = delegate() 
			{
				// 一切就序
				m_kFsmManager.OnEvent(EventSelect);
			};
			
			
			/* 状态建立成功
			 * 2.  选择方块
			 */
			StateSelect.Enter = delegate() 
			{
				// 开始烧了再说
				if (m_bBeginCount < BeginCount) 
				{
					// The event is raised inside Enter; the two resets below still run after it.
					m_bBeginCount++;
					m_kFsmManager.OnEvent (EventMove);
				}
				m_fSelectTime = 0;
				m_bIsTestElement = false;
			};	
			
			
			// Each frame advances the select timer, which fires EventMove by itself on time-out.
			// After one second it runs a single hint/AutoPlay scan, then polls for a tap.
			StateSelect.Execute = delegate() 
			{
				// 时间流逝
				SelelcTimeCount();
				
				// 1 秒的时候测试下牌子
				if (m_fSelectTime > 1 && !m_bIsTestElement) 
				{
					// Ensures the scan runs once per Select visit, since Enter clears the flag.
					m_bIsTestElement = true;
					
					// 计算每列方块落下的位置
					int[] index = new int[m_kAllElement.GetLength(0)];
					for (int i = 0; i < m_kAllElement.GetLength(0); ++i)
					{
						index[i] = 0;
						while (index[i] + 1 < m_kAllElement.GetLength(1) && m_kAllElement[i, index[i] + 1] == null)
						{
							index[i]++;
						}
					}
					
					for (int x = 0; x < m_kAllElement.GetLength(0); ++x)
					{
						// Run lengths are measured around the landing cell as if the row-0 block
						// already sat there, because _bIsTest swaps in m_kAllElement[x, 0] for the
						// start cell. RestoreTypeDir then calls RestoreType on each walked cell.
						Remove[] type = new Remove[4] { new Remove(), new Remove(), new Remove(), new Remove() };
						for (int dir = DT_LEFT; dir <= DT_DOWN; ++dir)
						{
							type[dir].count = GetDirectionSameTypeCount(true, (int)eElementType.CET_NORMAL, dir, x, index[x]);
							type[dir].type  = m_kAllElement[x, 0].GetElementType();
							RestoreTypeDir(true, dir, type[dir].count, x, index[x]);
						}
						
						// 能够横向一条龙
						if (type[DT_LEFT].type == type[DT_RIGHT].type)
						{
							// Two neighbours on either side together, such as one left and one
							// right, complete a line of three, so the column is flashed as a hint.
							if (type[DT_LEFT].count + type[DT_RIGHT].count >= 2)
							{
								m_kAllElement[x, 0].ScaleFlash(2.0f);
							}
						}
						else
						{
							// When the two sides differ, each side needs two matches, or one when
							// the opposite neighbour of the landing cell is an unknown block.
							int hasUnknow = 2;
							if (x + 1 < Width && m_kAllElement[x + 1, index[x]] != null) 
							{
								// 左边墙侧出现了未知元素
								if (m_kAllElement[x + 1, index[x]].IsUnknow()) 
								{
									hasUnknow = 1;
								}
							}
							
							if (type[DT_LEFT].count >= hasUnknow)
							{
								m_kAllElement[x, 0].ScaleFlash(2.0f);
							}
							
							hasUnknow = 2;
							if (x - 1 >= 0 && m_kAllElement[x - 1, index[x]] != null) 
							{
								// 右边墙侧出现了未知元素
								if (m_kAllElement[x - 1, index[x]].IsUnknow()) 
								{
									hasUnknow = 1;

								}
							}
							
							if (type[DT_RIGHT].count >= hasUnknow)
							{																	
								// AutoPlay takes the first column that completes a line and stops
								// scanning.
								if(this.AutoPlay){
									this.SelectAndMove(x);
									return;
								}
								
								
								m_kAllElement[x, 0].ScaleFlash(2.0f);
							}
						}
						
						// 能够纵向一条龙
						if(type[DT_UP].count >= 2) {
							if(this.AutoPlay){
								this.SelectAndMove(x);
								return;
							}
							
							m_kAllElement[x, 0].ScaleFlash(2.0f);
						}
					}
				
					// This part is reached only when no column finished a line; the AutoPlay
					// branches above return on the first match.
					if(this.AutoPlay)
					{
						//如果凑不了道具,检查能否完整地消掉一行
						for(int i = 0; i < m_kAllElement.GetLength(0); i++)
						{
							// Picks the first column where the block just past the landing cell
							// equals the row-0 block.
							if(index[i] +1 < m_kAllElement.GetLength(1) - 1 && m_kAllElement[i, index[i]+1].Equals(m_kAllElement[i, 0] )) 
							{
								this.SelectAndMove(i);
								return;
							}
						}		
					
						// Otherwise it takes the column with the deepest landing cell. Ties keep
						// the lowest x, and if every depth is 0 it picks column 0.
						int maxIndex = 0;
						int maxPosition = 0;
						for(int i = 0; i < m_kAllElement.GetLength(0); i++)
						{
							if(index[i] > maxIndex)
							{
								maxIndex = index[i];
								maxPosition = i;
							}
						}
						
						SelectAndMove(maxPosition);
						return;
					}
				}
					
				// 测试方块
				m_iSelectX = -1;
				// Leaves m_iSelectX at −1 unless a tap or click released over a block this frame.
				TestSelectWhichElement();
				
				if (m_iSelectX != -1)
				{
					// 通知他们，你们死不了啦
					for (int i = 0; i < Width; ++i)
					{
						DebugUtils.Assert(null != m_kAllElement[i, 0]);
						if (i != m_iSelectX) {
							// The unselected row-0 blocks fade after UnSelRemoveTime, and Move
							// waits out that same time before counting.
							SafeRelease(i, 0, UnSelRemoveTime, 0);
							m_fUnSelRemoveTime = UnSelRemoveTime;
						}
					}
					
					m_kFsmManager.OnEvent(EventMove);
				}
			};	
			
			
			/* 状态建立成功
			 * 3.  移动方块
			 */
			StateMove.Enter = delegate() 
			{
				// Plays the move sound once per Move entry.
				SingletonObject<AuidoManager>.GetInst().AudioPlay("shoot");
			};
			
			
			// m_fUnSelRemoveTime counts down so that Move cannot reach Count before the released
			// blocks finish fading.
			StateMove.Execute = delegate() 
			{
				//倒数 1秒，这样可以看到未选择的方块直接灭掉
				m_fUnSelRemoveTime -= Time.deltaTime;

				// A column with both rows 0 and 1 occupied has no room to move, which ends the
				// game.
				for (int i = 0; i < m_kAllElement.GetLength(0); i++)
				{
					// 检测是否结束了
					if (m_kAllElement[i, 0] != null && m_kAllElement[i, 1] != null)
					{
						m_kFsmManager.OnEvent(EventDie);
						return;
					}
				}
					
				// 移动，每个棒棒移动直到碰到大哥
				for (int i = 0; i < m_kAllElement.GetLength(0); i++)
				{
					// 创建元素
					if (m_kAllElement[i, iMoveIndexs[i]] != null && MoveBall(m_kAllElement[i, iMoveIndexs[i]], i))
					{
						// 的递归的开始了
						iMoveIndexs[i]++;
					} 
					else
					{
						// 重置
						iMoveIndexs[i] = 0;
					}
				}
				
				// Any column still in motion keeps the state in Move for another frame.
				for (int i = 0; i < m_kAllElement.GetLength(0); i++)
				{
					if (iMoveIndexs[i] != 0)
					{
						return;
					}
				}
					
				// 如果未选择的元素死了
				if (m_fUnSelRemoveTime < 0)
				{
					// Clamped to 0 so the next Select starts from a clean timer.
					m_fUnSelRemoveTime = 0;
					m_kFsmManager.OnEvent(EventCount);
				}
			};
			

			/* 状态建立成功
			 * 4.  处理方块
			 */
			StateCount.Enter = delegate() 
			{	
				//这些方块直接move
				if (m_lMovedIndexs.Count == 0)
				{
					// Nothing moved, so there is nothing to match and the round goes back to Born.
					m_kFsmManager.OnEvent(EventBorn);
				}
				
				// 清空测试数据
				ForeachElement((ElementCtrl _kElement) => 
				{ _kElement.Removed = false; _kElement.Tested = false; } );
				{
					// Colour pass (type 0): a flood fill from every moved cell marks matching
					// lines as Removed and groups them.
					m_lvCountElementGroups.Clear();
					foreach (IntVector3 _kGoal in m_lMovedIndexs)
					{
						CountElement(0, m_lvCountElementGroups, null, _kGoal.x, _kGoal.z);
					}
					m_lMovedIndexs.Clear();
				}
				
				// 测试方块
				ForeachElement((ElementCtrl _kElement) => 
				{ _kElement.Tested = false; } );
				{
					// Tested is reset between passes so each pass can revisit cells. The unknown
					// pass starts only from cells the colour pass already marked Removed.
					m_lvCountKnowGroups.Clear();
					ForeachIdex((_iX, _iZ) =>
					{
						if (m_kAllElement[_iX, _iZ] != null)
						{
							if (m_kAllElement[_iX, _iZ].Removed)
							{
								CountElement(1, m_lvCountKnowGroups, null, _iX, _iZ);
							}
						}
					});
				}
				
				// 测试道具
				ForeachElement((ElementCtrl _kElement) => 
				{ _kElement.Tested = false; } );
				{
					// The powerup pass likewise starts from Removed cells, grouping runs that
					// share a powerup other than PT_NONE.
					m_lvCountPowerupGroups.Clear();
					ForeachIdex((_iX, _iZ) => 
					{
						if (m_kAllElement[_iX, _iZ] != null)
						{
							if (m_kAllElement[_iX, _iZ].Removed)
							{
								CountElement(2, m_lvCountPowerupGroups, null, _iX, _iZ);
							}
						}
					});
				}

				// 消除能够消除的颜色方块
				int elementCount = 0;
				// Groups are released with colour indexes 1, 2, 3 and so on. Only a group that
				// actually freed a block advances the index.
				foreach (IntVector3[,] _vCountElementGroup in m_lvCountElementGroups)
				{
					int groupCount = 0;
					for (int i = 0; i < m_kAllElement.GetLength(0); ++i)
					{
						for (int j = 0; j < m_kAllElement.GetLength(1); ++j)
						{
							if (_vCountElementGroup[i, j] != null)
							{
								if (SafeRelease(i, j, RemoveTime, elementCount + 1))
								{
									groupCount++;
								}
							}
						}
					}
					
					if (groupCount > 0)
					{
						// 计数
						elementCount++;
						m_iRoundCount += groupCount;
						// A group of n blocks scores 100 × (n − 2)²: 3 blocks give 100, 4 give 400
						// and 5 give 900.
						m_iCurNormalScore += ((100) * (int)Mathf.Pow(groupCount - 2, 2));
					}
				}
				
				// Unknown groups are only counted here, not released; their size is paid out as
				// gold and shown by GetGoldLabel.
				foreach (IntVector3[,] _vCountKnowGroup in m_lvCountKnowGroups)
				{
					int groupCount = 0;
					for (int i = 0; i < m_kAllElement.GetLength(0); ++i)
					{
						for (int j = 0; j < m_kAllElement.GetLength(1); ++j)
						{
							if (_vCountKnowGroup[i, j] != null)
							{
								groupCount++;
							}
						}
					}
					
					// 计数
					if (groupCount > 0)
					{
						// Each unknown block in the group adds one gold.
						m_iGetGoldCOunt += groupCount;
						SingletonObject<GoldCtrl>.GetInst().AddGold(groupCount);
					}
				}
				
				
				// 保证了有东西消除才会走到下个状态
				if (elementCount > 0)
				{		
					// elementCount is the number of groups cleared in this pass, and it feeds
					// MoveTest's combo bonus.
					m_iCurNormalCombo += elementCount;
									
					// 消除连击声音
					int level = m_iRemoveCombo+2;
					// The sound level is streak + 2, capped at 5. A streak of −1 plays clear1; a
					// streak of 3 or more plays clear5.
					if (level > 5)
					{
						level = 5;
					}
					SingletonObject<AuidoManager>.GetInst().AudioPlay("clear" + level.ToString());
					// Count.Execute waits this long so the release effects can play.
					m_fRemoveTime = RemoveTime;
				} 
				else 
				{
					m_kFsmManager.OnEvent(EventBorn);
				}
			};
			
			
			// Once the release delay ends, any powerup group diverts the flow through Powerup;
			// otherwise it goes straight to MoveTest.
			StateCount.Execute = delegate() 
			{
				// 倒数 RemoveTime
				m_fRemoveTime -= Time.deltaTime;
				if (m_fRemoveTime < 0) 
				{
					m_fRemoveTime = 0;
					
					if (m_lvCountPowerupGroups.Count == 0)
					{
						m_kFsmManager.OnEvent(EventMoveTest);
					}
					else
					{
						m_kFsmManager.OnEvent(EventPowerup);
					}
				}
			};
			
			
			/* 状态建立成功
			 * 5.  处理道具
			 */
			StatePowerup.Enter = delegate() 
			{	
				// Clearing the effect counters first lets each PowerupExcute call raise them for
				// this pass alone.
				m_iPaintEffect = 0;
				m_iComboRateEffect = 0;
				m_iAddTimeEffect = 0;
				
				
				// 消除道具
				int groupCount = 0;
				int powerupCount = 0;
				foreach (IntVector3[,] _vCountPowerupGroup in m_lvCountPowerupGroups)
				{
					groupCount++;
					powerupCount += PowerupExcute(_vCountPowerupGroup);
				}				
				
				// 计数
				if (powerupCount > 0) 
				{
					// Each block freed by a powerup adds 200; five blocks add 1000.
					m_iCurSpecialScore += ((200) * powerupCount);
					DebugUtils.Assert(false);
					SingletonObject<AuidoManager>.GetInst().AudioPlay("clear");
					m_fPowerupTime = PowerupTime;
				} 				
				else if (m_iPaintEffect > 0)
				{
					DebugUtils.Assert(false);
					SingletonObject<AuidoManager>.GetInst().AudioPlay("clear");
					m_fPowerupTime = PowerupTime;
				}
				else if (m_iComboRateEffect > 0 || m_iAddTimeEffect > 0)
				{
					// Combo-rate and added-time effects still wait PowerupTime, so OnGUI shows
					// their labels for that long.
					m_fPowerupTime = PowerupTime;
				}
				
				// 计数
				m_iCurSpecialCombo++;
			};
			
			
			// After PowerupTime runs out the effect counters are cleared, which makes OnGUI drop
			// the +15 and combo labels.
			StatePowerup.Execute = delegate() 
			{
				// 倒数 PowerupTime
				m_fPowerupTime -= Time.deltaTime;
				if (m_fPowerupTime < 0) 
				{
					m_fPowerupTime = 0;
					m_kFsmManager.OnEvent(EventMoveTest);
					
					m_iPaintEffect = 0;
					m_iComboRateEffect = 0;
					m_iAddTimeEffect = 0;
				}
			};
			
			
			/* 状态建立成功
			 * 6.  测试移动
			 */
			StateMoveTest.Enter = delegate() 
			{	
				// 计算得分
				if (m_iCurNormalCombo > 0)
				{
					// Subtracting one makes a single cleared group earn no combo bonus.
					m_iCurNormalCombo -= 1;
				}
				
				if (m_iCurSpecialCombo > 0)
				{
					m_iCurSpecialCombo -= 1;
				}
				
				// 玩的蛮六的	
				m_iRoundGameScore += (m_iCurNormalScore 
				    + m_iCurSpecialScore 
				    + (500 * (m_iCurNormalCombo + m_iCurSpecialCombo)));
				
				// 复位	
				m_iCurNormalScore = 0;
				m_iCurSpecialScore = 0;
				m_iCurNormalCombo = 0;
				m_iCurSpecialCombo = 0;
				
				// 一次轮转了
				m_iRoundCombo++;

				// 累计尚上面的方块
				for (int i = 0; i < Width; ++i)
				{
					// 参考Tetris，排除最顶上一行
					for (int ii = Length - 2; ii > 0; --ii)
					{
						// Rows are walked from Length − 2 down to 1, so the top row and row 0 are
						// never pushed. Each block keeps calling Move until it refuses. The
						// chain's final cell is recorded for the next Count.
						bool bNeedAdd = false;
						int curX = i;
						int curZ = ii;
						while (null != m_kAllElement[curX, curZ])
						{
							// 可能死了！
							if (!m_kAllElement[curX, curZ].Move(m_kAllElement))
							{
								break;
							}
							
							bNeedAdd = true;
							curZ += 1;
						}
						
						if (bNeedAdd)
						{
							// Only chains that actually moved are recorded; the stored point is
							// curZ after the last successful Move.
							m_lMovedIndexs.Add(new IntVector3(curX, 0, curZ));
						}
					}
				}				
				
				// Count runs again on the recorded cells; when nothing clears, Count sends the
				// flow back to Born.
				m_kFsmManager.OnEvent(EventCount);
			};
			
			
			// Runs after time-out. It pushes columns with Move until each settles, then refills
			// every empty row-0 cell from its pre-element, painted with the clear colour. Once a
			// frame finds no empty row-0 cell, it pays 100 per refill and ends the game.
			StateClear.Execute = delegate() 
			{
				for (int i = 0; i < m_kAllElement.GetLength(0); i++)
				{
					if (m_kAllElement[i, iMoveIndexs[i]] != null && m_kAllElement[i, iMoveIndexs[i]].Move(m_kAllElement))
					{
						// 递归
						iMoveIndexs[i]++;
					} else
					{
						// 重置
						iMoveIndexs[i] = 0;
					}
				}
			
				
				for (int i = 0; i < m_kAllElement.GetLength(0); i++)
				{
					if (iMoveIndexs[i] != 0)
					{
						return;
					}
				}
				
				// 等待所有棒棒到位，保证一切正常了
				bool isClearComplete = true;
				// Any refill in this frame clears isClearComplete, so the next frames move the new
				// block before checking again.
				for (int i = 0; i < m_kAllElement.GetLength(0); ++i)
				{
					// 检测改行是否清空
					if (m_kAllElement[i, 0] == null && iMoveIndexs[i] == 0)
					{
						// 先把初始化单位了
						m_kPreElement[i].SetClearColor();
						
						// 把初始化的加入格子里
						m_kAllElement[i, 0] = m_kPreElement[i];
						m_kAllElement[i, 0].transform.Translate(new Vector3(0, 0, ElementSize.z));			
						
						// 创建下个元素
						CreatePreElement(i);
						
						m_kPreElement[i].SetClearColor();
						
						// 清空计数
						m_iClearCount++;
						
						isClearComplete = false;
					}
				}
				
				// m_iClearCount counts refills; for example, 7 refills add 700.
				if (isClearComplete)
				{
					// 将清空的数量加到积分里面（积小胜为多）
					m_iGameScore += (m_iClearCount * 100);
					m_kFsmManager.OnEvent(EventDie);
				}
			};
			
			// Adds score × level / 100; at level 5, a score of 10000 becomes 10500.
			StateDie.Enter = delegate() 
			{				
				// 游戏结束
				m_iGameScore += (int)((float)m_iGameScore *
					(float)SingletonObject<LevelCtrl>.GetInst().GetLevel() / 100.0f);

				// Saves the final score, then adds this game's removed-block count to the running
				// total under "Count".
				PlayerPrefs.SetInt("Score", m_iGameScore);

				int iOldCount = PlayerPrefs.GetInt("Count",0);
				iOldCount += this.m_iGameCount;
				PlayerPrefs.SetInt("Count", iOldCount);

				SingletonObject<SocialCtrl>.GetInst().ReportProgress("CgkIysC4toocEAIQBQ", 100);
				SingletonObject<SocialCtrl>.GetInst().ReportProgress("CgkIysC4toocEAIQBg", 100);
				
				// Experience is added from score and elapsed seconds; the returned value, times
				// 30, is given as hearts.
				int iExpLevel = SingletonObject<LevelCtrl>.GetInst().AddExpByGame(m_iGameScore, (int)m_fCurGameTime);
				SingletonObject<HeartCtrl>.GetInst().AddHeart(30 * iExpLevel);

				// 更新金币
				SingletonObject<GoldCtrl>.GetInst().AddGoldByGame(m_iGameScore, (int)m_fCurGameTime);

				// 更新本地数据：由大到小的得分
				for (int i = 0; i < 10; ++i)
				{
					// Inserts into the Score0–Score9 high-score list. The first slot with a
					// strictly lower value takes the new score, and the displaced values shift
					// down, so Score9 falls off. With 900, 500, 300, a score of 600 gives 900,
					// 600, 500, 300; a tie goes after the existing score.
					int save = PlayerPrefs.GetInt("Score"+i,0);
					if (m_iGameScore > save)
					{
						Debug.Log ("SetScore"+i + " " + m_iGameScore);

						PlayerPrefs.SetInt("Score"+i, m_iGameScore);
						for (int j = i+1; j < 10; ++j) {
							int save2 = PlayerPrefs.GetInt("Score"+j,0);
							PlayerPrefs.SetInt("Score"+j, save);
							save = save2;
						}
						break;
					}
				}
				
				// 游戏结束，发送信息出去
				SingletonObject<MessageManager>.GetInst().SendMessage(eMessage.MSG_GAMEOVER);
			};
		}
		

		    // 不段的active棒棒
		    private delegate void ElementExecute(ElementCtrl _kElement);
		/// <summary>
		/// Reacts only on mouse-button release or on the first touch ending, raycasting from
		/// Input.mousePosition. Integer division maps the hit block's x to a column: 250 gives (250
		/// − 50) / 100 = 2. A miss leaves m_iSelectX at −1.
		/// </summary>
		private void TestSelectWhichElement()
		{	
			if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))	// 鼠标或触碰屏幕
			{
				Ray kRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit kRayHit;
				if (Physics.Raycast(kRay, out kRayHit))
				{
					// 将这个选人为的围出来
					m_iSelectX = (int)(kRayHit.transform.position.x - ElementCenter.x) / ElementSize.x;
					DebugUtils.Assert(0 == (int)(kRayHit.transform.position.y - ElementCenter.y) / ElementSize.y);
				}
			}			
		}

		private delegate void IdexExecute(int _iX, int _iZ);
		/// <summary>
		/// Visits only non-null cells, in ForeachIdex order.
		/// </summary>
		private void ForeachElement(ElementExecute _dlgExcute)
		{
			ForeachIdex((int _iX, int _iZ) =>
			{
				if (m_kAllElement[_iX, _iZ] != null)
				{
					if (_dlgExcute != null)
					{
						_dlgExcute(m_kAllElement[_iX, _iZ]);
					}
				}
			});
		}
		
		/// <summary>
		/// Visits every cell column by column, x in the outer loop and z in the inner one; a null
		/// delegate does nothing.
		/// </summary>
		private void ForeachIdex(IdexExecute _dlgExcute)
		{
			for (int i = 0; i < m_kAllElement.GetLength(0); ++i)
			{
				for (int j = 0; j < m_kAllElement.GetLength(1); ++j)
				{
					if (_dlgExcute != null)
					{
						_dlgExcute(i, j);
					}
				}
			}
		}
		
		
		/// <summary>
		/// The AutoPlay counterpart of the manual pick in Select.Execute. It is called from inside
		/// that delegate, so each caller returns right after it.
		/// </summary>
		private void SelectAndMove(int x) {
			for (int i = 0; i < Width; ++i)
			{
				DebugUtils.Assert(null != m_kAllElement[i, 0]);
				if (i != x) 
				{
					SafeRelease(i, 0, UnSelRemoveTime, 0);
					m_fUnSelRemoveTime = UnSelRemoveTime;
				}
			}
			
			m_kFsmManager.OnEvent(EventMove);
		}

		
		/// <summary>
		/// Scans the group's cells; each cell's y holds its powerup and x its colour. Bomb and
		/// laser cells keep adding released counts over the whole group. The first colour-change
		/// cell whose colour isn't 6 ends the scan and returns its own count, and the first
		/// combo-rate or add-time cell returns 0.
		/// </summary>
		private int PowerupExcute(IntVector3[,] _vCountPowerupGroup)
		{
			int powerupCount = 0;
			for (int i = 0; i < m_kAllElement.GetLength(0); ++i)
			{
				for (int j = 0; j < m_kAllElement.GetLength(1); ++j)
				{
					/* 根据道具种类分类，检测元素是否在消除范围内，存在
					 * 修改道具
					 */
					if (null != _vCountPowerupGroup[i, j])
					{
						bool bIsSameColor = true;
						int iChangeColorCount = 0;
						
						// 区分道具
						switch ((PowerupType)_vCountPowerupGroup[i, j].y)
						{
							// 范围炸道具
							case PowerupType.PT_BOMB_I:
                                // Cross bomb: up to three cells along the row and three along the
                                // column. The centre is counted once, because its second
                                // SafeRelease finds the slot already empty.
                                Debug.Log("PowerupType.PT_BOMBI : " + i + j);
                                    // 横向炸
                                    for (int x = i -1; x <= i + 1; ++x) {
                                        if (x >= 0 && x < Width) {
                                            if (SafeRelease(x, j, PowerupTime, 0)) {
                                                powerupCount++;
                                            }
                                        }
                                    }
								
								// 纵向炸
								for (int z = j - 1; z <= j + 1; ++z)
								{
									// z > 0 keeps row 0 out of the blast.
									if (z > 0 && z < Length)
									{
										if (SafeRelease(i,z, PowerupTime, 0))
										{
											powerupCount++;
										}
									}
								}
								break;
								
							// 范围炸道具
							case PowerupType.PT_BOMB_II:
                                    // Square bomb: the 3 × 3 block around the cell, again sparing
                                    // row 0.
                                    for (int x = i - 1; x <= i + 1; ++x)
                                    {
										for (int z = j - 1; z <= j + 1; ++z)
										{
											if (x >=0 && x < Width && z > 0 && z < Length)
											{
												if (SafeRelease(x, z, PowerupTime, 0))	
												{
													powerupCount++;
												}
                                            }
										}
                                    }
								break;
								
							// 单向炸道具
							case PowerupType.PT_LASER_I:
									// Releases every block in row j.
									for (int x = 0; x < Width; ++x)
									{
										if (SafeRelease(x, j, PowerupTime, 0))											
										{
											powerupCount++;
										}
									}
								break;
								
							// 单向炸道具
							case PowerupType.PT_LASER_II:
								// Releases column i from row 1 upward.
								for (int z = 1; z < Length; ++z)
								{
									if (SafeRelease(i,z, PowerupTime, 0))
									{
										powerupCount++;
									}
								}
								break;
								
							// 颜色爆炸道具I
							case PowerupType.PT_COLOR_BURST_I:
								// Burst types target blocks of the powerup's own colour, with
								// limits of 5 and 8 blocks.
								bIsSameColor = true;
								iChangeColorCount = 5;
								break;
								
							// 颜色爆炸道具II
							case PowerupType.PT_COLOR_BURST_II:
								bIsSameColor = true;
								iChangeColorCount = 8;
								break;
								
							// 颜色绘制道具I
							case PowerupType.PT_COLOR_PAINT_I:
								// Paint types target blocks of other colours, with limits of 4 and
								// 6, and set m_iPaintEffect.
								m_iPaintEffect = 1;
								bIsSameColor = false;
								iChangeColorCount = 4;
								break;
								
							// 颜色绘制道具II
							case PowerupType.PT_COLOR_PAINT_II:
								m_iPaintEffect = 1;
								bIsSameColor = false;
								iChangeColorCount = 6;
								break;

							// 提升连击等级
							case PowerupType.PT_COMBO_RATE:
								
								// Raises both the visible effect count and the removal streak, so
								// later removals earn a bigger multiplier.
								++m_iComboRateEffect;
								++m_iRemoveCombo;
								ComboRateLabel = "ComboRate +" + m_iComboRateEffect.ToString();
								return 0;

							// 增加时间
							case PowerupType.PT_ADD_TIME:
								++m_iAddTimeEffect;
								// Extends the current game's time limit by 15 seconds; OnGUI shows
								// +15 while m_iAddTimeEffect is set.
								m_fGameTime += 15;
								return 0;
								
							// 未知道具
							default:
								DebugUtils.Assert(false);
								break;
						}

						// Collects every non-unknown block that matches, or for paint types
						// differs from, the powerup cell's colour.
						if (iChangeColorCount > 0 && _vCountPowerupGroup[i, j].x != 6)
						{
							List<IntVector3> mElements = new List<IntVector3>();
							for (int x = 0; x < Width; ++x)
							{
								for (int z = 0; z < Length; ++z)
								{
									if (m_kAllElement[x, z] != null && !m_kAllElement[x, z].IsUnknow())
									{
										if (bIsSameColor && _vCountPowerupGroup[i, j].x == m_kAllElement[x, z].GetElementType())
										{
											mElements.Add(new IntVector3(x, 0, z));
										}
										else if (!bIsSameColor && _vCountPowerupGroup[i, j].x != m_kAllElement[x, z].GetElementType())
										{
											mElements.Add(new IntVector3(x, 0, z));
										}
									}
								}
							}
							
							// If the candidates fit within the limit they are all affected;
							// otherwise random distinct picks are made.
							if (mElements.Count <= iChangeColorCount)
							{
								foreach (IntVector3 _kVector3 in mElements)
								{
									powerupCount += ColorExcute(_vCountPowerupGroup[i, j], _kVector3);
								}
							}
							else
							{
								// A chosen slot is nulled and a null draw is retried through n--.
								// So 10 candidates with a limit of 5 always yield 5 different
								// blocks.
								for (int n = 0; n < iChangeColorCount; ++n)
								{
									int indexTxt = UnityEngine.Random.Range(0, mElements.Count);
									if (mElements[indexTxt] != null)
									{
										powerupCount += ColorExcute(_vCountPowerupGroup[i, j], mElements[indexTxt]);
										mElements[indexTxt] = null;
									}
									else
									{
										n--;
									}
								}
							}
							return powerupCount;
						}
					}
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Powerup type values 5 and 6 release the target and count 1. Other types recolour it
		/// after PowerupTime and record it in m_lMovedIndexs, so the next Count re-checks it for
		/// lines.
		/// </summary>
		private int ColorExcute(IntVector3 _iPowerupType, IntVector3 _kElement)
		{
			// 区分道具颜色
			if (_iPowerupType.y == 5 || _iPowerupType.y == 6)
			{		
				// 爆破
				if (SafeRelease(_kElement.x, _kElement.z, PowerupTime, 0))
				{
					return 1;
				}
			} 
			else
			{
				// 变色
				m_kAllElement[_kElement.x, _kElement.z].SetElementType(_iPowerupType.x, PowerupTime);
				m_lMovedIndexs.Add(new IntVector3(_kElement.x, 0, _kElement.z));
			}
			
			return 0;
		}

		/// <summary>
		/// Returns true while the block keeps moving. When it stops, its cell is queued for Count;
		/// stopping at z = 0 ends the game instead.
		/// </summary>
		private bool MoveBall(ElementCtrl _kObj, int _iIndex)
		{
			if (null == _kObj)
			{
				return false;
			}
			
			// A false from Move means the block has stopped.
			if (!_kObj.Move(m_kAllElement))
			{
				// 正常情况，第一凑满后不会结束
				if (_kObj.z == 0)
				{
					// 游戏结束
					DebugUtils.Assert(false);
					m_kFsmManager.OnEvent(EventDie);
					return false;
				}
				
				// 一心移动，并准备九宫格检测下未知等了个弟
				m_lMovedIndexs.Add(new IntVector3(_kObj.x, 0, _kObj.z));
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Turns the run lengths around (_x, _z) into marked cells, using left/right for rows and
		/// down/up for columns. With equal types, a combined run of two or more spans from start −
		/// lower to start + upper; for x = 3 with one on each side, that is cells 2 to 4.
		/// </summary>
		private void CountLRorUD(IntVector3[,] lCountIndexs, int _x, int _z, Remove[] _kRemove, bool _bLR)
		{
			DebugUtils.Assert(!(null == lCountIndexs));
			Remove _kLeftRight = _kRemove[DT_LEFT];
			Remove _kRightLeft = _kRemove[DT_RIGHT];
			if (!_bLR) {
				_kLeftRight = _kRemove[DT_DOWN];
				_kRightLeft = _kRemove[DT_UP];
			}

			int iStart = 0;
			int iEnd = 0;
			
			// 絕對沒有不同類型的兩棵龍
			if (_kLeftRight.type == _kRightLeft.type)
			{
				if (_kLeftRight.count + _kRightLeft.count >= 2)
				{
					// 元素：左边
					iStart = _x - _kLeftRight.count;
					iEnd = _x + _kRightLeft.count;
					if (!_bLR) {
						iStart = _z - _kLeftRight.count;
						iEnd = _z + _kRightLeft.count;
					}
					RelaseLRorUD(lCountIndexs, _x, _z, iStart, iEnd, _bLR);
				}
			} 
			else 
			{
				// 左侧不同类型相连
				// X左侧出现了问号，而左侧四条龙，队长区分左概不为2:按位向右扩暂为1
				int hasUnknow = 2;
				// Without matching types, each side is judged alone. Its threshold drops to 1 when
				// the cell on the opposite side is unknown, and the span then stretches one cell
				// to include that unknown block.
				if (_bLR) {
					if (_x + 1 < Width) {
						if (m_kAllElement[_x+1,_z] != null)
						{
							if (m_kAllElement[_x+1,_z].IsUnknow())
							{
								hasUnknow = 1;
							}
						}
					}
				} else {
					if (_z + 1 < Length) {
						if (m_kAllElement[_x,_z+1] != null)
						{
							if (m_kAllElement[_x,_z+1].IsUnknow())
							{
								hasUnknow = 1;
							}
						}
					}
				}
				
				// For example, at x = 3 with a lower run of 1 and an unknown block at x = 4, cells
				// 2 to 4 are marked.
				if (_kLeftRight.count >= hasUnknow)
				{
					iStart = _x - _kLeftRight.count;
					iEnd = _x;
					if (!_bLR) {
						iStart = _z - _kLeftRight.count;
						iEnd = _z;
					}
					if (hasUnknow == 1)
					{
						iEnd += 1;
					}
					RelaseLRorUD(lCountIndexs, _x, _z, iStart, iEnd, _bLR);
				}
				
				// 右侧不同类型相连
				hasUnknow = 2;
				if (_bLR) {
					if (_x - 1 >= 0) {
						if (m_kAllElement[_x-1,_z] != null)
						{
							if (m_kAllElement[_x-1,_z].IsUnknow())
							{
								hasUnknow = 1;
							}
						}
					} 
				} else {
					if (_z - 1 > 0) {
						if (m_kAllElement[_x,_z-1] != null)
						{
							if (m_kAllElement[_x,_z-1].IsUnknow())
							{
								hasUnknow = 1;
							}
						}
					} 
				}

				// The upper side works the same way, stretching one cell downward to take in an
				// unknown neighbour.
				if (_kRightLeft.count >= hasUnknow)
				{
					iStart = _x;
					iEnd = _x + _kRightLeft.count;
					if (!_bLR) {
						iStart = _z;
						iEnd = _z + _kRightLeft.count;
					}
					if (hasUnknow == 1)
					{
						iStart -= 1;
					}
					RelaseLRorUD(lCountIndexs, _x, _z, iStart, iEnd, _bLR);
				}
			}
		}
		
		/// <summary>
		/// Marks cells _iStart to _iEnd along the row or column; nothing is released here. Each
		/// cell gets a record of (type, powerup) and its block is flagged Removed for the later
		/// passes and SafeRelease.
		/// </summary>
		private void RelaseLRorUD(IntVector3[,] _vCountIndexs, int _x, int _z, int _iStart, int _iEnd, bool _bLR)
		{
			DebugUtils.Assert(!(null == _vCountIndexs));
			int xx = _x;
			int zz = _z;
			for (int i = _iStart; i <= _iEnd; ++i)
			{
				if (_bLR)
				{
					xx = i;
				}
				else
				{
					zz = i;
				}
				
				DebugUtils.Assert(null != m_kAllElement[xx, zz]);
				if (null != m_kAllElement[xx, zz])
				{
					// x carries the element type and y the powerup; PowerupExcute and ColorExcute
					// read them back from here.
					_vCountIndexs[xx, zz] = 
						new IntVector3(m_kAllElement[xx, zz].GetElementType(),
								       (int)m_kAllElement[xx, zz].Powerup, 0);
					
					m_kAllElement[xx, zz].Removed = true;
				}
			}
		}

		/// <summary>
		/// A recursive flood fill. The Tested flag stops revisits, and the first call creates and
		/// registers the group array. After the lines through this cell are marked, every marked
		/// cell is explored too, so crossing lines join one group.
		/// </summary>
		private void CountElement(int _iElementType, 
		    List<IntVector3[,]> _lvCountGroups,
			IntVector3[,] _vCountGroup, 
			int _x, int _z)
		{
			if (null == m_kAllElement[_x, _z])
			{
				return;
			}
			
			// 已经遍历过了
			if (m_kAllElement[_x, _z].Tested)
			{
				return;
			}
			
			// 计算元素个数
			m_kAllElement[_x, _z].Tested = true;
			// Four fresh counters, one per direction, indexed by the DT_ constants.
			Remove[] _kRemove = new Remove[4] { new Remove(), new Remove(), new Remove(), new Remove() };
			for (int i = DT_LEFT; i <= DT_DOWN; ++i)
			{
				_kRemove[i].count = GetDirectionSameTypeCount(false, _iElementType, i, _x, _z);
				_kRemove[i].type  = m_kAllElement[_x, _z].GetElementType();
				
				// Only the colour pass restores the types of cells it walked.
				if (_iElementType == (int)eElementType.CET_NORMAL)
				{
					RestoreTypeDir(false, i, _kRemove[i].count, _x, _z);
				}
			}
			
			// A null group means this call starts a new group; recursive calls pass the existing
			// one.
			if (_vCountGroup == null)
			{
				_vCountGroup = new IntVector3[m_kAllElement.GetLength(0),m_kAllElement.GetLength(1)];
				_lvCountGroups.Add(_vCountGroup);
			}
			
			CountLRorUD(_vCountGroup, _x, _z, _kRemove, true);
			CountLRorUD(_vCountGroup, _x, _z, _kRemove, false);
			
			// 元素个数检测
			for (int i = 0; i < m_kAllElement.GetLength(0); ++i)
			{
				for (int j = 0; j < m_kAllElement.GetLength(1); ++j)
				{
					// Recursion also revisits cells marked earlier, but Tested makes those calls
					// return at once.
					if (_vCountGroup[i, j] != null)
					{
						CountElement(_iElementType, _lvCountGroups, _vCountGroup, i, j);
					}
				}
			}
		}
		
		
		/// <summary>
		/// Counts how far a chain of equal neighbours runs from (_x, _z) in one direction,
		/// comparing each consecutive pair rather than each cell to the start. It stops at the
		/// border, at an empty cell or at a mismatch. Starting at x = 2 going left, with cells 1
		/// and 0 matching, it returns 2.
		/// </summary>
		private int GetDirectionSameTypeCount(
				bool _bIsTest,
				int _iElementType,
				int _iDir,
				int _x, 
				int _z)
		{
			int iIndex = 0;
			while (true)
			{				
				int x1 = _x - iIndex;
				int x2 = _x - iIndex - 1;
				int z1 = _z;
				int z2 = _z;
				if (_iDir == DT_RIGHT)
				{
					x1 = _x + iIndex;
					x2 = _x + iIndex + 1;
				}
				else if (_iDir == DT_UP)
				{
					x1 = _x;
					x2 = _x;
					z1 = _z + iIndex;
					z2 = _z + iIndex + 1;
				}
				else if (_iDir == DT_DOWN)
				{
					x1 = _x;
					x2 = _x;
					z1 = _z - iIndex;
					z2 = _z - iIndex - 1;
				}
				
				// The next cell must lie on the board, so a run never steps outside the grid.
				if (x2 < 0 || x2 >= Width || z2 < 0 || z2 >= Length)
				{
					break;
				}
				
				ElementCtrl kElementOne = m_kAllElement[x1, z1];
				// In test mode the start cell is compared as if the row-0 block sat there.
				if (_bIsTest && x1 == _x && z1 == _z) {
					kElementOne = m_kAllElement[x1, 0];
				}
				ElementCtrl kElementTwo = m_kAllElement[x2, z2];
				if (null == kElementOne || null == kElementTwo)
				{
					break;
				}
				
				// The colour pass compares with IsEquals; the other passes only chain blocks
				// already flagged Removed.
				if (_iElementType == (int)eElementType.CET_NORMAL)
				{
					if (!kElementOne.IsEquals(kElementTwo))
					{
						break;
					}
				} 
				else 
				{
					if (!kElementOne.Removed || !kElementTwo.Removed)
					{
						break;
					}
					
					// 获取类型个数
					if (_iElementType == (int)eElementType.CET_UNKNOW)
					{
						if (!kElementOne.IsUnknow() || !kElementTwo.IsUnknow()) 
						{
							break;
						}
					}
					else // 获取道具个数
					{
						// Powerup runs need the same powerup on both blocks, and PT_NONE never
						// forms a run.
						if (kElementOne.Powerup != kElementTwo.Powerup || 
							(int)kElementOne.Powerup == (int)PowerupType.PT_NONE)
						{
							break;
						}
					}
				}
				
				iIndex++;
			}
			
			return iIndex;
		}
		
		/// <summary>
		/// Calls RestoreType on the start cell and the _iCount cells after it, count + 1 cells in
		/// all. _iCount comes from GetDirectionSameTypeCount, which keeps every step on the board.
		/// </summary>
		private void RestoreTypeDir(
				bool _bIsTest,
				int _iDir, 
				int _iCount, 
				int _x, int _z)
		{
			for (int i = 0; i <= _iCount; i ++)
			{				
				int x1 = _x - i;
				int z1 = _z;
				if (_iDir == DT_RIGHT)
				{
					x1 = _x + i;
				}
				else if (_iDir == DT_UP)
				{
					x1 = _x;
					z1 = _z + i;
				}
				else if (_iDir == DT_DOWN)
				{
					x1 = _x;
					z1 = _z - i;
				}
				
				ElementCtrl kElement = m_kAllElement[x1, z1];
				if (_bIsTest && x1 == _x && z1 == _z) {
					kElement = m_kAllElement[x1, 0];
				}
				if (null != kElement)
				{
					kElement.RestoreType();
				}
			}
		}
		
		/// <summary>
		/// Shows the remaining select time as seconds:hundredths; 1.234 s left gives 123, shown as
		/// 01:23. On expiry it fires EventMove with nothing released, so every row-0 block moves.
		/// </summary>
		private void SelelcTimeCount()
		{
			// 计算选择方块的时间
			if (m_fSelectTime < SelectTime)
			{
				int clock = (int)((SelectTime - m_fSelectTime) * 100);
				int ten_clock = clock / 100;
				int decimalism_clock = clock % 100;
				m_sSelectTime = String.Format("{0:D2}:{1:D2}", ten_clock, decimalism_clock);
				SelectTimePercent = m_fSelectTime / SelectTime;
			} else
			{
				// The timer restarts at 0 here, and the increment below still adds this frame's
				// time.
				m_sSelectTime = String.Format("{0:D2}:{1:D2}", 0, 0);
				SelectTimePercent = 0;
				m_fSelectTime = 0;
				m_kFsmManager.OnEvent(EventMove);
			}
			
			m_fSelectTime += Time.deltaTime;	
		}
		
		/// <summary>
		/// Formats the remaining game time the same way; 75.5 s left shows 75:50 and 120 s shows
		/// 120:00. Reaching zero sets m_bGameTimeOut, which stays set until Initialize and makes
		/// the next Born start Clear.
		/// </summary>
		private void GameTimeCount()
		{
			// 计算当前游戏时间
			if (m_fGameTime - m_fCurGameTime > 0) 
			{
				m_fCurGameTime += Time.deltaTime;
				// The elapsed time is also passed to the experience and gold rewards in StateDie.
				int clock = (int)((m_fGameTime - m_fCurGameTime) * 100.0f);
				int ten_clock = clock / 100;
				int decimalism_clock = clock % 100;
				m_sGameTime = String.Format("{0:D2}:{1:D2}", ten_clock, decimalism_clock);
			} 
			else 
			{
				m_sGameTime = String.Format("{0:D2}:{1:D2}", 0, 0);
				// The clock stops advancing from here on, because Update no longer calls this once
				// the machine reaches Clear.
				m_bGameTimeOut = true;
				GameOverLabel = "TimeUp";
			}
		}
	
		/// <summary>
		/// Pausing skips both the clock and the state machine, so nothing in the game advances.
		/// </summary>
		private void Update() 
		{
			// 暂停
			if (GameSystem.GetInst().IsPause())
			{
				return;
			}

			if (m_kFsmManager == null) {
				return;
			}
		
			// The game clock runs only outside Clear and Die.
			if (m_kFsmManager.IsStateActive(StateClear)) 
			{
				GameOverLabel = "TimeUp";
			}
			else if (m_kFsmManager.IsStateActive(StateDie)) 
			{
				GameOverLabel = "YouDie";
			}
			else
			{
				// 计算游戏已进行的时间、起始游戏时间
				GameOverLabel = String.Empty;
				GameTimeCount();
			}
			
			// Runs the active state's Execute delegate once per unpaused frame.
			m_kFsmManager.OnExecute();
		}

		/// <summary>
		/// Rebuilds the display strings on each GUI call from the current counters and the clock
		/// text.
		/// </summary>
		private void OnGUI()
		{
			ScoreLabel = String.Format("{0:D1}", m_iGameScore);

			// With 15 seconds or less left, the game clock uses the same colour tag as the select
			// clock.
			if ((m_fGameTime - m_fCurGameTime) <= 15.0f) 
			{
				SelectTimeLabel = "[FF0000]" + m_sSelectTime + "[-]";
				GameTimeLabel = "[FF0000]" + m_sGameTime + "[-]";
			}
			else
			{
				SelectTimeLabel = "[FF0000]" + m_sSelectTime + "[-]";
				GameTimeLabel = "[FFFFFF]" + m_sGameTime + "[-]";
			}

			// The +15 label stays up while the add-time effect is set, which lasts until
			// Powerup.Execute clears it.
			if (m_iAddTimeEffect > 0)
			{
				AddTimeLabel = "[00FF00]+15[-]";
			}
			else
			{
				AddTimeLabel = String.Empty;
			}

			// PowerupExcute writes ComboRateLabel; it is blanked here once the effect counter
			// returns to 0.
			if (m_iComboRateEffect == 0)
			{
				ComboRateLabel = String.Empty;
			}

			GetGoldLabel = m_iGetGoldCOunt.ToString();
		}
}
