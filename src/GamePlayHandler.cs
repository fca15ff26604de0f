/*
 * Runs one play scene of a falling-box arithmetic game in one of three modes read from
 * MainMenuHandler: Infinity, Target or Time. SetValue deals three sums into QText1..3 and writes
 * the answer of one of them onto a falling box. The player holds a sum, which HandleTouchBegan
 * copies into the green status bar; when TriggerHandler reports the box landing, CheckValue parses
 * that text, compares results and scores, gives a bonus or costs a life. Two box slots alternate,
 * and a first-play help stage kept in PlayerPrefs changes which steps count. The end of a game
 * runs through an animation event, an interstitial ad and its close event before the results
 * popup; best scores and next targets persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Update polls Escape, touch and the shared TriggerHandler.mCollideNo each frame; mIsChecking is
/// the gate that holds back landing, timeout and spawn handling while a box is judged, a popup is
/// up or the game is paused.
/// </summary>
public class GamePlayHandler : MonoBehaviour 
{		
	/// <summary>
	/// mResult is the answer printed on the newest box; mTrue is the shown score (right answers
	/// plus bonuses, capped per mode); mTotalCount counts boxes judged in help stage 2 and sets the
	/// fall speed; mBonusCount counts right answers in a row; mLastScore is the saved best read at
	/// start; mTotalScore sums Target-mode right answers and is only ever incremented.
	/// </summary>
	private int mResult = 0,
				mTrue = 0,
				mCurrentTime,
				mBonusCount,
				mTotalCount,
				mLastScore,
				mTotalScore;

	/// <summary>
	/// Three operand pairs: entries 2k and 2k+1 belong to the sum shown in QText(k+1).
	/// </summary>
	private int[] mQuesValues = new int[6];
	
	/// <summary>
	/// Ids that the UI buttons pass to ButtonClicked.
	/// </summary>
	private const int BUTTON_BACK = 1, 
					  BUTTON_NEXT = 2,
					  BUTTON_RESTART = 3,
					  BUTTON_PLAY = 4,
					  BUTTON_RESUME = 5,
					  BUTTON_SUBMITT = 6,
					  BUTTON_ADS = 7;

	/// <summary>
	/// mScoreMode is the game code handed to SubmitScoreHandler; mTotalTime holds the Time goal as
	/// "00:mm:ss" for the results text.
	/// </summary>
	private string mScoreMode = "Math_Game_Inifinity_Mode",
				   mTotalTime = string.Empty;

	/// <summary>
	/// Random.Range with ints excludes its upper bound, so operands come from 1 to 19. mLife starts
	/// at 4 with three life sprites, so three misses end a game. mBoxNo stays -1 until a box first
	/// lands. mTargetQues keeps 1000 in Infinity mode, where it is never reloaded, and
	/// mTotalTimeCoins stays -1 outside Time mode.
	/// </summary>
	private int  mTargetQues = 1000,
				 mStartRange = 1,
				 mEndRange = 20,
				 mLife = 4,
				 mTargetTimeInSeconds = 60,
				 mBoxNo = -1,
				 mBonusTarget = 3,
				 SPEED_1 = 3,
				 SPEED_2 = 5,
				 SPEED_3 = 10,
				 mTotalTimeCoins = -1;

	/// <summary>
	/// Title heights saved in Start so SetScoreTextPos can put the titles back after a lost game
	/// raised them.
	/// </summary>
	private float   mLocalScorePosY,
				    mGlobalScorePosY;	
				
	/// <summary>
	/// Each array is indexed by box slot, 0 or 1; the last three hold children of the box in that
	/// slot.
	/// </summary>
	private GameObject[] mMovingSprite = new GameObject[2],
						 mResultSprite = new GameObject[2],
						 mBlastSprite = new GameObject[2],
						 mSmileySprite = new GameObject[2];
	
	private bool mIsChecking = false,
				 mIsGame = false,
				 mIsPause = false,
				 mIsEscape = false;
				
	/// <summary>
	/// The countdown enumerator is made once in Start; StopCoroutine and StartCoroutine pause and
	/// continue this same object, and it reads mTargetTimeInSeconds every second, so the value set
	/// before restarting is where the count goes on.
	/// </summary>
	private IEnumerator mTimer;

	private GameObject 	mTimerText,
						mInfinityScore,
						mBonusSprite;

	/// <summary>
	/// Static, so these stay set across scene loads; Unity's == null is also true for a destroyed
	/// object, which lets the guards in Start find the new scene's objects again.
	/// </summary>
	private static GameObject mGreenStatusBar = null,
					mRadStatusBar;

	private GameObject 	mCelebrateSprite;

	private static GameObject mGamePopup, 
						mTargetPopup, 
						mGamePassOverAnim,
						mBestScoreAnim,
						mStarAnim,
						mTargetResumButton,
						mTargetRestartButton,
						mNextButton,
						mTopBackButton,
						mBottomBackButton,
						mTargetSubmittButton,
						mTargetTopButton;
	
	/// <summary>
	/// mIsEventCalled limits the status-bar swap to once per fade, mIsGameEventCalled and
	/// mIsAdsOverlayShown limit the end event to one ad, mIsAdsCalled limits the results popup to
	/// one build, and mIsBestScoreShown limits the best-score banner to once per scene.
	/// </summary>
	private bool mIsEventCalled = false,
				 mIsAdsCalled = false,
				 mIsGameEventCalled = false,
				 mIsAdsOverlayShown = false,
				 mIsBestScoreShown = false;
				
	// Use this for initialization
	void Start () 
	{
		// Each scene start puts the help stage back to 0: landings are not judged until a sum is
		// touched, and wrong answers cost nothing until the first right answer moves the stage to
		// 2.
		SetHelpValue(0);
		mLocalScorePosY = GameObject.Find("LocalScoreTitleText").transform.position.y;
		mGlobalScorePosY = GameObject.Find("GlobalScoreTitleText").transform.position.y;
		// GameObject.Find only returns active objects, so every object is looked up here before it
		// is hidden; later code reaches hidden objects through these fields.
		mTimerText = GameObject.Find("TimerSprite");
		mTimerText.SetActive(false);
		mBestScoreAnim = GameObject.Find("BestScoreSprite");
		mBestScoreAnim.SetActive(false);

		mBonusSprite = GameObject.Find("BonusSprite");
		mBonusSprite.SetActive(false);
		
		mGamePassOverAnim = GameObject.Find("GameOverPassAnim");
		mGamePassOverAnim.SetActive(false);

		// The banner stays hidden during play and comes back on popups and on leaving the scene.
		RequestElnonorAdsFull.GetInstance().HideBannerAd();

		MainMenuHandler.mEscapeStatus = "PlayMode";

		// Found once per scene; the same test runs for the other two groups below.
		if(mGreenStatusBar == null)
		{
			mGreenStatusBar = GameObject.Find("GreenStatusSprite");
			mRadStatusBar = GameObject.Find("RadStatusSprite");
			mGreenStatusBar.SetActive(false);
			mCelebrateSprite = GameObject.Find("CelebrateSprite");
			mCelebrateSprite.SetActive(false);
		}

		if(mGamePopup == null)
		{
			mGamePopup = GameObject.Find("GamePassOverPopupCanvas");
			mStarAnim = GameObject.Find("StarsImage");
			mTopBackButton = GameObject.Find("TopBackButton");
			mNextButton = GameObject.Find("NextButton");
			mBottomBackButton = GameObject.Find("BottomBackButton");
			mBottomBackButton.SetActive(false);
			mStarAnim.SetActive(false);
			mGamePopup.SetActive(false);
		}

		if(mTargetPopup == null)
		{
			mTargetPopup = GameObject.Find("TargetPopupCanvas");
			mTargetResumButton = GameObject.Find("ResumeButton");
			mTargetRestartButton = GameObject.Find("RestartButton");
			mTargetSubmittButton = GameObject.Find("TargetSubmittButton");
			mTargetTopButton = GameObject.Find("TargetTopBackButton");
			
			mInfinityScore = GameObject.Find("ScoreText");
			mInfinityScore.SetActive(false);

			mTargetResumButton.SetActive(false);
			mTargetRestartButton.SetActive(false);
			mTargetSubmittButton.SetActive(false);
			mTargetTopButton.SetActive(false);

			mTargetPopup.SetActive(false);
		}


		// Target mode opens on the goal popup, and mIsChecking stays true until PLAY clears it.
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
		{
			
			mLastScore = GetTargetScore();

			mTargetPopup.SetActive(true);
			mIsChecking = true;

			GameObject.Find("TitleText").GetComponent<Text>().text = "TARGET";

			RefreshTargetValue();

			mScoreMode = "Math_Game_Target_Mode";
		}
		else if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
		{
			// Time mode also opens on the goal popup, with the timer shown but not yet running.
			mLastScore = GetTimeScore();

			ChangeSpriteImage("ScoreSprite","game_play/time-score-box");
			SetScoreSpritePos();

			mTimerText.SetActive(true);
			mTargetPopup.SetActive(true);

			mIsChecking = true;

			GameObject.Find("TitleText").GetComponent<Text>().text = "TARGET";

			RefreshTimeValue(false);

			// Only made here, not started: PLAY starts it in help stage 2, or the first right
			// answer starts it in stage 1.
			mTimer = StartTimer();

			mScoreMode = "Math_Game_Time_Mode";
		}
		else
		{
			// Infinity mode starts play at once, with no popup: a first box in slot 0, no sum
			// highlighted, new sums.
			mInfinityScore.SetActive(true);

			mLastScore = GetInfinityScore();
			
			ChangeSpriteImage("ScoreSprite","game_play/time-score-box");
			mScoreMode = "Math_Game_Inifinity_Mode";
			
			SubmitScoreHandler.mGameCode = mScoreMode;
		
			// Fetches the global top score now, so the pause popup has it ready to show.
			GameObject.Find("Main Camera").GetComponent<TopScorerFetcher>().RefreshScore();
			
			SetScoreSpritePos();
			
			GetNewMoveBox(0);
			ShowActiveQues(0);
			SetValue(0);

		}	
		
		// Infinity mode has no lives to show, so the three life sprites are hidden.
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
		{
			for(int i=1;i<=3;i++)
			{
				GameObject.Find("LifeSprite" + i).SetActive(false);
			}
		}		
	}

	/// <summary>
	/// Shows the best-score banner for 3 seconds, switches its animator to the out state, and hides
	/// it 0.8 seconds later when that animation has had time to play.
	/// </summary>
	private IEnumerator HandleBestScore()
	{
		mBestScoreAnim.SetActive(true);

		if(BackgroundMusicHandler.mIsMusic)
		{
			GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(5);
		}

		yield return new WaitForSeconds(3f);
		mBestScoreAnim.GetComponent<Animator>().SetBool("BestScoreIn",false);
		mBestScoreAnim.GetComponent<Animator>().SetBool("BestScoreOut",true);

		yield return new WaitForSeconds(0.8f);
		mBestScoreAnim.SetActive(false);
	}
	
	/// <summary>
	/// Shifts the score box and its text 0.09 units left; only Time and Infinity modes call it,
	/// once per Start.
	/// </summary>
	private void SetScoreSpritePos()
	{
		Vector3 aVec = GameObject.Find("ScoreSprite").transform.position;
		aVec.x += -0.09f;
		GameObject.Find("ScoreSprite").transform.position = aVec;
		
		aVec = GameObject.Find("ScoreTextSprite").transform.position;
		aVec.x += -0.09f;
		GameObject.Find("ScoreTextSprite").transform.position = aVec;
	}
	
	/// <summary>
	/// Replaces the box in one slot with a fresh MovingSprite from Resources, puts it at a random x
	/// and sets how fast it falls.
	/// </summary>
	private void GetNewMoveBox(int aBoxNo)
	{
		if(mMovingSprite[aBoxNo] != null)
		{
			DestroyImmediate(mMovingSprite[aBoxNo]);
		}
		
		// The "MovingSprite_N" name is what Update reads back from TriggerHandler.mBoxName:
		// character 13 is the slot digit.
		mMovingSprite[aBoxNo] = Instantiate(Resources.Load("MovingSprite")) as GameObject;
		mMovingSprite[aBoxNo].name = "MovingSprite_" + aBoxNo;
		// The prefab's children must stay in this order: answer text, blast effect, smiley.
		mResultSprite[aBoxNo] = mMovingSprite[aBoxNo].transform.GetChild(0).gameObject;
		mBlastSprite[aBoxNo] = mMovingSprite[aBoxNo].transform.GetChild(1).gameObject;
		mSmileySprite[aBoxNo] = mMovingSprite[aBoxNo].transform.GetChild(2).gameObject;
		
		mBlastSprite[aBoxNo].SetActive(false);
		mSmileySprite[aBoxNo].SetActive(false);
		
		mMovingSprite[aBoxNo].transform.position = GetRandomPosX(mMovingSprite[aBoxNo].transform);
		
		// Speed rises with judged boxes: below 3 the prefab's own gravity is kept; 3 or 4 gives
		// 0.03; 5 to 9 gives 0.04 and switches to music track 1 at exactly 5; 10 and up gives
		// 0.045 and switches to track 2 at exactly 10.
		if(mTotalCount >= SPEED_1 && mTotalCount < SPEED_2)
		{
			mMovingSprite[aBoxNo].GetComponent<Rigidbody2D>().gravityScale = 0.03f;
		}
		else if(mTotalCount >= SPEED_2 && mTotalCount < SPEED_3)
		{
			if(mTotalCount == SPEED_2)
			{
				GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic1(1,true);
			}
			mMovingSprite[aBoxNo].GetComponent<Rigidbody2D>().gravityScale = 0.04f;
		}
		else if(mTotalCount >= SPEED_3)
		{
			if(mTotalCount == SPEED_3)
			{
				GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic1(2,true);
			}
			mMovingSprite[aBoxNo].GetComponent<Rigidbody2D>().gravityScale = 0.045f;
		}
	}
	
	/// <summary>
	/// Keeps y and z and picks x from -0.6 to 0.3 inclusive, the float form of Random.Range.
	/// </summary>
	private Vector3 GetRandomPosX(Transform aTransform)
	{
		Vector3 aPosition = aTransform.position;
		aPosition.x = Random.Range(-0.6f , 0.3f);
		
		return aPosition;
	}

	/// <summary>
	/// On a lost game the title is pushed 75 units higher, into the room that the hidden star row
	/// and NEXT button leave. A false flag restores the position saved in Start.
	/// </summary>
	private void SetScoreTextPos(float aPosY,string aGameObject,bool aIsDecrease)
	{
		Vector3 aVec = GameObject.Find(aGameObject).transform.position;
		
		if(aIsDecrease)
		{
			 aPosY += 75;
		}
		
		aVec.y = aPosY;
		
		GameObject.Find(aGameObject).transform.position = aVec;
	}
	
	/// <summary>
	/// Deals three fresh sums for the chosen operation, fills QText1..3, and writes the answer of
	/// one of them, picked at random, onto the box in slot aIndex.
	/// </summary>
	private void SetValue(int aIndex)
	{
		int aNo_1 = 0,
			aNo_2 = 0,
			aCurNo = 1,
			aRandom = 0;
		
		// mQuesValues.Length/2 + 1 is 4, so aRandom is 1, 2 or 3; it always matches one value of
		// aCurNo, so mResult is set on every call.
		aRandom = Random.Range(1,(mQuesValues.Length/2) + 1);
		
		switch(MainMenuHandler.mCurrentActiveOperationMode)
		{
			case MainMenuHandler.EActiveOperationMode.EAddMode:
				
				for(int i=0;i<mQuesValues.Length;i+=2)
				{
					// Both operands are 1 to 19, so a sum runs from 2 to 38.
					aNo_1 = Random.Range(mStartRange,mEndRange);
					aNo_2 = Random.Range(mStartRange,mEndRange);
					
					mQuesValues[i] = aNo_1;
					mQuesValues[i+1] = aNo_2;
					
					if(aRandom == aCurNo)
					{
						mResult = aNo_1 + aNo_2;
					}
					
					GameObject.Find("QText" + aCurNo++).GetComponent<Text>().text = aNo_1 + " + " + aNo_2 +" = ?";
				}
			break;
			
			case MainMenuHandler.EActiveOperationMode.ESubstractMode:
				
				for(int i=0;i<mQuesValues.Length;i+=2)
				{
					aNo_1 = Random.Range(mStartRange,mEndRange);
					// The second operand is drawn below the first, so for a first operand of 12 it
					// is 1 to 11 and the difference is at least 1.
					aNo_2 = Random.Range(1,aNo_1);
					
					mQuesValues[i] = aNo_1;
					mQuesValues[i+1] = aNo_2;
					
					if(aRandom == aCurNo)
					{
						mResult = aNo_1 - aNo_2;
					}
					
					GameObject.Find("QText" + aCurNo++).GetComponent<Text>().text = aNo_1 + " - " + aNo_2 +" = ?";
				}
			break;
			
			case MainMenuHandler.EActiveOperationMode.EMultiplyMode:
				
				for(int i=0;i<mQuesValues.Length;i+=2)
				{
					aNo_1 = Random.Range(mStartRange,mEndRange);
					// With mStartRange at 1 the multiplier is 1 to 10.
					aNo_2 = Random.Range(1,mStartRange + 10);
					
					mQuesValues[i] = aNo_1;
					mQuesValues[i+1] = aNo_2;
					
					if(aRandom == aCurNo)
					{
						mResult = aNo_1 * aNo_2;
					}
					
					GameObject.Find("QText" + aCurNo++).GetComponent<Text>().text = aNo_1 + " * " + aNo_2 +" = ?";
				}
			break;
		
			case MainMenuHandler.EActiveOperationMode.EDivideMode:
				
				int aTotalFactor = 0,
					aFactorStart = 0;
				
				for(int i=0;i<mQuesValues.Length;i+=2)
				{
					// The dividend starts at 2, so it always has a divisor to test.
					aNo_1 = Random.Range(mStartRange + 1,mEndRange);
					
					aTotalFactor = 0;
					for(int j = 1; j <= aNo_1; j++)
					{
						if( aNo_1 % j == 0)
						{
							aTotalFactor++;
						}
					}
					
					aFactorStart = 0;
					// Exactly two divisors means the dividend is prime; the search then starts at
					// 1, which gives divisor 1, while other numbers start at 2 to avoid the
					// trivial divisor.
					if(aTotalFactor == 2)
					{
						aFactorStart = 1;
					}
					else
					{
						aFactorStart = 2;
					}
					
					// Takes the first j whose quotient aNo_1/j divides aNo_1: for 12, j=2 gives 6,
					// which divides 12, so 12 / 2; for 9, j=2 gives 4, which does not, and j=3
					// gives 3, so 9 / 3; for prime 7 the loop runs 1 to 3 and stops at 1.
					for(int j=aFactorStart; j<= aNo_1/2;j++)
					{
						if( aNo_1 % (aNo_1/j) == 0)
						{
							aNo_2 = j;
							break;
						}
					}
					
					mQuesValues[i] = aNo_1;
					mQuesValues[i+1] = aNo_2;
					
					if(aRandom == aCurNo)
					{
						// Integer division; CheckValue also divides as ints, so the two results
						// compare the same way.
						mResult = aNo_1 / aNo_2;
					}
					
					GameObject.Find("QText" + aCurNo++).GetComponent<Text>().text = aNo_1 + " / " + aNo_2 + " = ?";
				}
			break;
		}
		
		// Only the first Text under the answer sprite gets the number.
		mResultSprite[aIndex].GetComponentsInChildren<Text>()[0].text = mResult.ToString();
	}

	/// <summary>
	/// Finds every collider under the finger and, when one is a sum button, highlights that sum and
	/// shows its text in the green status bar.
	/// </summary>
	private void HandleTouchBegan(Touch touch)
	{
		string aGameObjName = string.Empty;
		int aBoxNo = 0;
		
		var aWorldPoint = Camera.main.ScreenToWorldPoint(touch.position);
		var aTouchPos = new Vector2(aWorldPoint.x, aWorldPoint.y);
		Collider2D[] aCollider = Physics2D.OverlapPointAll(aTouchPos);
		Collider2D aHit = null;
	               	
		// Only a sum's hit counts, the last one wins. Character 11 of "GameObject_N" is N, the sum number.
		for(int i = 0 ; i < aCollider.Length ; i++)
		{
			aHit = aCollider[i];			
			if(aHit.transform.gameObject.name.StartsWith("GameObject_"))
			{
				aGameObjName = aHit.transform.gameObject.name;
				aBoxNo = int.Parse(aGameObjName.Substring(11,1));
			}
		}
		
		// Only the three sum buttons react; a touch anywhere else leaves the status bar as it was.
		if(aGameObjName.Equals("GameObject_1") || aGameObjName.Equals("GameObject_2") || aGameObjName.Equals("GameObject_3"))
		{
			// The first touch on a sum moves the help stage from 0 to 1, so the next landing is
			// judged.
			if(GetHelpValue() == 0)
			{
				SetHelpValue(1);
			}

			ShowActiveQues(aBoxNo);

			// The bar is turned on before ChangeSpriteImage looks it up by name, since Find skips
			// inactive objects.
			mGreenStatusBar.SetActive(true);
			ChangeSpriteImage("GreenStatusSprite","game_play/green-grass");
			mGreenStatusBar.GetComponent<Animator>().SetBool("GreenStatusFadeIn",true);
			mGreenStatusBar.GetComponent<Animator>().SetBool("GreenStatusFadeOut",false);
			
			mRadStatusBar.SetActive(false);
			// This copied text is what CheckValue later parses to learn which sum the player
			// chose.
			mGreenStatusBar.GetComponent<Text>().text = GameObject.Find("QText" + aBoxNo).GetComponent<Text>().text; 
		}
	}

	/// <summary>
	/// Escape either leaves to the main menu, when a popup is already up, or pauses: boxes freeze,
	/// the best score is saved and the pause popup shows the mode's scores.
	/// </summary>
	private IEnumerator HandleEscape()
	{
		// Held until the 0.3 second wait ends, so a held Escape key, which GetKey reports every
		// frame, starts just one of these.
		mIsEscape = true;
		MoveBox(false);

		if(mGamePopup.activeSelf || mTargetPopup.activeSelf)
		{
			GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic1(0,true);
			
			RequestElnonorAdsFull.GetInstance().ShowBannerAds(false);
			Application.LoadLevel("Main_Menu_Scene");
		}
		else
		{
			mTargetPopup.SetActive(true);

			if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
			{
				SetBestScore(mTotalScore);
			}
			else
			{
				SetBestScore(mTrue);
			}

			mIsChecking = true;
			
			if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
			{
				// StartTimer decrements right after showing a second, so the field is one below
				// the displayed value; adding 1 puts it back, e.g. 00:00:17 on screen with the
				// field at 16 saves 17 in mCurrentTime for PLAY or RESUME.
				mCurrentTime = mTargetTimeInSeconds = mTargetTimeInSeconds + 1;
				StopCoroutine(mTimer);
				GameObject.Find("TargetText").GetComponent<Text>().text = "Current Score: " +mTrue+"\nBest Score: " + GetTimeScore();
			}
			else if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
			{
				SubmitScoreHandler.mGameCode = mScoreMode;
				GameObject.Find("Main Camera").GetComponent<TopScorerFetcher>().RefreshScore();
				mTargetTopButton.SetActive(true);
				mTargetSubmittButton.SetActive(true);
				GameObject.Find("TargetText").GetComponent<Text>().text = string.Empty;				
				GameObject.Find("TargetLocalScoreText").GetComponent<Text>().text = "Current Score: " + mTrue + "\nBest Score: " + GetInfinityScore();
				GameObject.Find("TargetGlobalScoreText").GetComponent<Text>().text = "Name: " + TopScorerFetcher.mGlobaltopScorerName +
																		 "\nCountry: " + TopScorerFetcher.mGlobaltopCountryName +
																		 "\nGlobal Score: " + TopScorerFetcher.mGlobaltopScore;
				
			}
			else
			{
				GameObject.Find("TargetText").GetComponent<Text>().text = "Total Score: " + mTotalScore + "\nBest Score: " + GetTargetScore();
			}
			
			mTargetResumButton.SetActive(true);
			mTargetRestartButton.SetActive(true);
			mIsPause = true;

			GameObject.Find("TitleText").GetComponent<Text>().text = "GAME PAUSE";
		}

		yield return new WaitForSeconds(0.3f);
		mIsEscape = false;
	}

	/// <summary>
	/// Used when a box lands while there is nothing to judge: plays the miss sound and blast,
	/// empties the box text after 0.4 seconds, deals new sums for the other slot and opens the
	/// gate.
	/// </summary>
	private IEnumerator HelpHandler()
	{
		if(BackgroundMusicHandler.mIsMusic)
		{
			GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(1);
		}

		mBlastSprite[mBoxNo].SetActive(true);
		mResultSprite[mBoxNo].GetComponent<Animator>().SetBool("EinsteenHide",true);
		mResultSprite[mBoxNo].GetComponent<Animator>().SetBool("EinsteenEyes",false);
		
		yield return new WaitForSeconds(0.4f);
		mResultSprite[mBoxNo].GetComponentsInChildren<Text>()[0].text = string.Empty;
		RefreshBox();
		mIsChecking = false;
	}

	/// <summary>
	/// Escape and touches are handled every frame; the checks after the mIsChecking gate run only
	/// while play is live.
	/// </summary>
	void Update () 
	{	

		if(Input.anyKey)
		{
			if(Input.GetKey(KeyCode.Escape))
			{
				if(mIsEscape)
				{
					return;
				}
	
				StartCoroutine(HandleEscape());
			}
		}

		if(Input.touchCount>0)
		{
			Touch aTouch = Input.GetTouch(0);
			
			// Moved counts as well as Began, so sliding a finger across the sums changes the
			// choice.
			if((aTouch.phase == TouchPhase.Began) || (aTouch.phase == TouchPhase.Moved))
			{
				HandleTouchBegan(aTouch);
			}
			else if((aTouch.phase == TouchPhase.Ended) || (aTouch.phase == TouchPhase.Canceled))
			{
				HandleTouchEnd();
			}
		}
		
		
		
		if(mIsChecking)
		{
			return;
		}

		// StartTimer leaves the counter at -1 once the displayed 00 second has passed; it is set
		// to 0 so HandleAdClose can tell a timeout.
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode && mTargetTimeInSeconds == -1)
		{
			mTargetTimeInSeconds = 0;
			mIsChecking = true;
			StopCoroutine(mTimer);
			GameOverAndPass();
		}
			
		// Codes 1 and 4 mean a box has landed; the code is cleared at once so each landing is
		// handled only once.
		if(TriggerHandler.mCollideNo == 1 || TriggerHandler.mCollideNo == 4)
		{
			TriggerHandler.mCollideNo = 0;
			
			mIsChecking = true;
			// Character 13 of "MovingSprite_N" is the slot number written by GetNewMoveBox.
			mBoxNo = int.Parse(TriggerHandler.mBoxName.Substring(13,1));
			
			// Freezing the box and turning off its collider stops it from moving or raising more
			// trigger codes while it is judged.
			mMovingSprite[mBoxNo].GetComponent<Rigidbody2D>().isKinematic = true;
			mMovingSprite[mBoxNo].GetComponent<BoxCollider2D>().enabled = false;
		
			// Help stage 0 means no sum was ever touched, so the landing only plays the blast and
			// deals new sums.
			if(GetHelpValue() == 0)
			{
				StartCoroutine(HelpHandler());
			}
			else
			{
				mIsChecking = true;
					
				StartCoroutine(CheckValue());
			}
		}
		else if(TriggerHandler.mCollideNo == 2)
		{
			// Code 2: one box has passed the point where the next one drops, so the other slot
			// gets a fresh box; the slots alternate 0, 1, 0.
			TriggerHandler.mCollideNo = 0;
			
			int aIndexNo = int.Parse(TriggerHandler.mBoxName.Substring(13,1));
			
			if(aIndexNo == 0)
			{
				GetNewMoveBox(1);
			}
			else if(aIndexNo == 1)
			{
				
				GetNewMoveBox(0);
			}
		}
		else if(TriggerHandler.mCollideNo == 3)
		{
			// Code 3 clears the floating bonus text.
			TriggerHandler.mCollideNo = 0;
			
			mBonusSprite.SetActive(false);
		}
	}
	
	/// <summary>
	/// SetHelpValue runs as soon as StartCoroutine is called, before the first yield, so callers
	/// already see stage 2 when the call returns.
	/// </summary>
	private IEnumerator ChangeHelpText()
	{
		SetHelpValue(2);
	
		GameObject.Find("HelpSprite").GetComponent<Animator>().enabled = false;
		GameObject.Find("HelpSprite").GetComponent<Text>().text = "Now you are ready to play";
		
		yield return new WaitForSeconds(3f);
		GameObject.Find("HelpSprite").SetActive(false);
	}
	
	/// <summary>
	/// Judges the landed box in slot mBoxNo against the sum held in the green bar, then scores or
	/// takes a life, clears the box and deals the next sums or ends the game.
	/// </summary>
	private IEnumerator CheckValue()
	{
		// Only stage 2 landings raise the speed count.
		if(GetHelpValue() == 2)
		{ 
			mTotalCount++;
		}

		mBlastSprite[mBoxNo].SetActive(true);
		mResultSprite[mBoxNo].GetComponent<Animator>().SetBool("EinsteenHide",true);
		mResultSprite[mBoxNo].GetComponent<Animator>().SetBool("EinsteenEyes",false);
		
		// A sum counts as chosen only while the green bar is still active with text, that is,
		// before its fade-out event hides it.
		if(mGreenStatusBar.activeSelf && mGreenStatusBar.GetComponent<Text>().text.Length > 0)
		{
			string aResultData = string.Empty,
						aSign = string.Empty;
			
			int aNo_1 = 0,
				aNo_2 = 0,
				aOperationResult = 0;
			
			switch(MainMenuHandler.mCurrentActiveOperationMode)
			{
				case MainMenuHandler.EActiveOperationMode.EAddMode:
					aSign = "+";
				break;
				
				case MainMenuHandler.EActiveOperationMode.ESubstractMode:
					aSign = "-";
					break;
				
				case MainMenuHandler.EActiveOperationMode.EMultiplyMode:
					aSign = "*";
					break;
				
				case MainMenuHandler.EActiveOperationMode.EDivideMode:
					aSign = "/";
					break;
			}
			
			aResultData =  mGreenStatusBar.GetComponent<Text>().text;
			// For "12 + 7 = ?" the sign is at index 3 and "=" at index 7: the first operand is the
			// text before the sign, 12; the second starts at index 4 with length 7-3-1 = 3, so " 7
			// " trims to 7.
			aNo_1 = int.Parse(aResultData.Substring(0, aResultData.IndexOf(aSign)).Trim());
			aNo_2 = int.Parse(aResultData.Substring(aResultData.IndexOf(aSign + " ")+1, (aResultData.IndexOf("=") - aResultData.IndexOf(aSign))-1).Trim());
			
			switch(MainMenuHandler.mCurrentActiveOperationMode)
			{
				case MainMenuHandler.EActiveOperationMode.EAddMode:
					aOperationResult = aNo_1 + aNo_2;
				break;
				
				case MainMenuHandler.EActiveOperationMode.ESubstractMode:
					aOperationResult = aNo_1 - aNo_2;
					break;
				
				case MainMenuHandler.EActiveOperationMode.EMultiplyMode:
					aOperationResult = aNo_1 * aNo_2;
					break;
				
				case MainMenuHandler.EActiveOperationMode.EDivideMode:
					aOperationResult = aNo_1 / aNo_2;
					break;
			}
			
			// Cuts the text after "=" and appends the box's number, turning "12 + 7 = ?" into "12
			// + 7 = 19" so the player sees what the box held.
			aResultData = aResultData.Substring(0, aResultData.IndexOf("=")+1);
			mGreenStatusBar.GetComponent<Text>().text = aResultData + " " + mResult ;
			
			mSmileySprite[mBoxNo].SetActive(true);
			
			if(mResult == aOperationResult)
			{
				// The first right answer in stage 1 ends the help (stage 2 from here on) and, in
				// Time mode, starts the countdown.
				if(GetHelpValue() == 1)
				{
					StartCoroutine(ChangeHelpText());
					
					if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
					{
						StartCoroutine(mTimer);
					}
				}
				
				// Counts right answers in a row; any miss resets it and the bonus target to 3.
				mBonusCount++;
				
				// Bonuses follow the streak outside Target mode: at 3 in a row (odd) +3 and the
				// next target is 8; at 8 (even) +5 and next is 11; at 11 +3 and next is 16, and so
				// on.
				if(mBonusCount == mBonusTarget && MainMenuHandler.mCurrentActivePlayMode != MainMenuHandler.EActivePlayMode.ETargetMode)
				{
					mBonusSprite.SetActive(true);
					// Negative gravity makes the bonus text float up from the box.
					mBonusSprite.GetComponent<Rigidbody2D>().gravityScale = -0.04f;

					mBonusSprite.transform.position = mMovingSprite[mBoxNo].transform.position;
					
					if(mBonusCount % 2 == 0)
					{
						GameObject.Find("BonusTextSprite").GetComponent<Text>().text = "+" + 5;
						mTrue += 5;
						mBonusTarget += 3;
					}
					else
					{
						GameObject.Find("BonusTextSprite").GetComponent<Text>().text = "+" + 3;
						mTrue += 3;
						mBonusTarget += 5;
					}
					
					int aRandomNo = Random.Range(1,4);
					string aGameObjName = string.Empty;
		
					if(aRandomNo == 1)
					{
						aGameObjName = "amazing";
					}
					else if(aRandomNo == 2)
					{
						aGameObjName = "excellent";
					}
					else
					{
						aGameObjName = "welldone";
					}
					
					mCelebrateSprite.SetActive(true);
					ChangeSpriteImage(mCelebrateSprite.name,"game_play/" + aGameObjName);
					
					if(BackgroundMusicHandler.mIsMusic)
					{
						GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(2);
					}
				}
				else
				{	
					if(BackgroundMusicHandler.mIsMusic)
					{
						GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(0);
					}
				}
				
				// A streak of exactly 10 restores one life outside Infinity mode: with mLife at 3,
				// LifeSprite3 goes back to full alpha and mLife becomes 4.
				if(mBonusCount == 10 && mLife < 4 && MainMenuHandler.mCurrentActivePlayMode != MainMenuHandler.EActivePlayMode.EInfinityMode)
				{
					GameObject.Find("LifeSprite" + mLife).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
					mLife++;
				}
				
				if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
				{
					mTotalScore++;
				}
				
				mTrue++;
				
				
				// The score stops at the goal: mTargetQues in Target mode, mTotalTimeCoins in Time
				// mode, so the end check can test for equality.
				if(mTrue >= mTargetQues && MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
				{
					mTrue = mTargetQues;
				}
				else if(mTrue >= mTotalTimeCoins && MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
				{
					mTrue = mTotalTimeCoins;
				}
				
				UpdateScore();
				ChangeSpriteImage(mSmileySprite[mBoxNo].name, "game_play/smiley");
				yield return new WaitForSeconds(0.3f);
			}
			else
			{	

				// A wrong answer in stage 1 costs no life: HelpHandler deals new sums and the bar
				// fades out after 0.55 seconds.
				if(GetHelpValue() == 1)
				{
					if(BackgroundMusicHandler.mIsMusic)
					{
						GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(1);
					}
					
					StartCoroutine(HelpHandler());
					yield return new WaitForSeconds(0.55f);
					HandleTouchEnd();
				}
				else
				{
					// A wrong answer in stage 2 breaks the streak and costs a life.
					mBonusTarget = 3;
					mBonusCount = 0;
					HandleLife();
				}
			}
			
			// The smiley and celebration stay 0.3 seconds before the box goes.
			if(GetHelpValue() == 2)
			{
				yield return new WaitForSeconds(0.3f);
				mCelebrateSprite.SetActive(false);
				mSmileySprite[mBoxNo].SetActive(false);
				HandleTouchEnd();
			}
		}
		else
		{ 
			if(GetHelpValue() == 1)
			{
				StartCoroutine(HelpHandler());
			}
			else
			{
				mBonusTarget = 3;
				mBonusCount = 0;
				yield return new WaitForSeconds(0.4f);
				HandleLife();
				ShowActiveQues(0);
			}
		}
		
		if(GetHelpValue() == 1)
		{
			yield return new WaitForSeconds(0.4f);
		}
		
		// The judged box is destroyed in every branch; the other slot's box keeps falling.
		DestroyImmediate(mMovingSprite[mBoxNo]);

		if(mTrue >= mTotalTimeCoins && MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
		{
			mTrue = mTotalTimeCoins;
		}

		// mLife reaching 1 means three misses. Outside Infinity mode a lost game or a reached goal
		// ends the game; Infinity only deals new sums, so it ends only through the pause popup.
		if(GetHelpValue() == 2)
		{
			if(mLife == 1 || mTrue == mTargetQues || mTrue == mTotalTimeCoins)
			{
				if(MainMenuHandler.mCurrentActivePlayMode != MainMenuHandler.EActivePlayMode.EInfinityMode)
				{
					GameOverAndPass();
				}
				else
				{
					RefreshBox();
				}
			}
			else
			{
				RefreshBox();
			}
		}


		// Only a saved best above 1 can be beaten here, and the banner plays once per scene.
		if(mLastScore > 1 && mTrue > mLastScore && !mIsBestScoreShown)
		{
			mIsBestScoreShown = true;
			StartCoroutine(HandleBestScore());

		}


	}
	
	/// <summary>
	/// Takes a life for a miss. Infinity mode has no visible lives and instead loses a point (never
	/// below 0), shown as a floating "-1" while points remain; other modes with lives left show the
	/// angry smiley, red grass and a dimmed life sprite.
	/// </summary>
	private void HandleLife()
	{
		if(BackgroundMusicHandler.mIsMusic)
		{
			GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(1);
		}
		
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
		{
			mTrue--;
		}
		
		if(mTrue < 0)
		{
			mTrue = 0;
		}
		
		mLife--;
		
		if(mTrue > 0 && MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
		{	
			mBonusSprite.SetActive(true);
			mBonusSprite.GetComponent<Rigidbody2D>().gravityScale = -0.04f;
			
			mBonusSprite.transform.position = mMovingSprite[mBoxNo].transform.position;
			
			GameObject.Find("BonusTextSprite").GetComponent<Text>().text = "-1";
		}

		if(mLife > 0 && MainMenuHandler.mCurrentActivePlayMode != MainMenuHandler.EActivePlayMode.EInfinityMode)
		{
			if(mSmileySprite[mBoxNo].activeSelf)
			{
				ChangeSpriteImage(mSmileySprite[mBoxNo].name, "game_play/angry");
			}
			
			if(mGreenStatusBar.activeSelf)
			{
				ChangeSpriteImage("GreenStatusSprite" , "game_play/red-grass");
			}
			
			if(MainMenuHandler.mCurrentActivePlayMode != MainMenuHandler.EActivePlayMode.EInfinityMode)
			{
				// After mLife-- the sprite with the new number is dimmed, so the first miss dims
				// LifeSprite3 and the third dims LifeSprite1.
				GameObject.Find("LifeSprite" + mLife ).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,100);
			}
		}
		
		UpdateScore();
	}

	/// <summary>
	/// Ends a Target or Time game: saves the best score, raises the stored goal on a pass, shows
	/// the pass or over text, removes the remaining box and waits for the animation's second event
	/// to go on.
	/// </summary>
	private void GameOverAndPass()
	{
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
		{
			SetBestScore(mTotalScore);
		}
		else
		{
			SetBestScore(mTrue);
		}
		
		// Resetting the judged count returns the next game to starting speed.
		mTotalCount = 0;
		
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
		{
			StopCoroutine(mTimer);
		}

		mGamePassOverAnim.SetActive(true);
		
		if(mTrue == mTargetQues && MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
		{
			int aTotalQues = GetQuesTarget();
			// A passed Target goal grows by a quarter, integer division: 10 becomes 12, and 12
			// becomes 15.
			int aIncreasedBy = aTotalQues + (aTotalQues * 25)/100;
				
			SetQuesTarget(aIncreasedBy);
			mGamePassOverAnim.GetComponent<Text>().text = "COMPLETED";
			
			if(BackgroundMusicHandler.mIsMusic)
			{
				GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(4);
			}
		}		
		else if(mTrue == mTotalTimeCoins && MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
		{
			int aTimeTarget = GetTimeTarget();
			int aTotalTimeCoins = GetTimeCoins();
			
			// Time goals grow in steps: the first pass moves 4 points in 30 seconds to 11 in 60;
			// each later pass adds 16 points and 30 seconds, so 11 in 60 becomes 27 in 90.
			if(aTotalTimeCoins == 4)
			{
				SetTimeCoins(11); //means 11 target point in 60 seconds
				aTimeTarget += 30;	
			}
			else if(aTotalTimeCoins >= 11)
			{
				aTotalTimeCoins += 16;
				SetTimeCoins(aTotalTimeCoins);
				aTimeTarget += 30;
			}
		
			SetTimeTarget(aTimeTarget);
			
			if(mTrue == mTotalTimeCoins)
			{
				mGamePassOverAnim.GetComponent<Text>().text = "COMPLETED";
			}
			else
			{
				mGamePassOverAnim.GetComponent<Text>().text = "TIME OVER";
			}
			
			
			if(BackgroundMusicHandler.mIsMusic)
			{
				GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(4);
			}
			
		}
		else
		{
			// A Time game that ends short of its goal has run out of time.
			mGamePassOverAnim.GetComponent<Text>().text = (MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)? "TIME OVER" : "GAME OVER";
			
			if(BackgroundMusicHandler.mIsMusic)
			{
				GameObject.Find("AudioSourceForEvents").GetComponent<AudioPlayerHandler>().PlayOneShotAudio(3);
			}
		}
		
		// The judged box was destroyed in CheckValue, so the box in the other slot is the one
		// still left.
		if(mBoxNo == 1)
		{
			DestroyImmediate(mMovingSprite[0]);
		}
		else
		{
			DestroyImmediate(mMovingSprite[1]);
		}
		
		SubmitScoreHandler.mGameCode = mScoreMode;
		GameObject.Find("Main Camera").GetComponent<TopScorerFetcher>().RefreshScore();
		
		// Cleared so GameOverAndPassEvent runs again for this game's end.
		mIsGameEventCalled = false;	
		// Removed first, so the handler is added once however many games end.
		AnimationEventHandler._AnimationEventSecond -= GameOverAndPassEvent;
		AnimationEventHandler._AnimationEventSecond += GameOverAndPassEvent;
	}
	
	/// <summary>
	/// Called by the end animation's event; hides the banner text, fades the status bar out if it
	/// is shown, and shows an interstitial whose close event builds the results popup.
	/// </summary>
	private void GameOverAndPassEvent()
	{
		if(mIsAdsOverlayShown)
		{
			return;
		}
			
		mIsAdsOverlayShown = true;	
		if(!mIsGameEventCalled)
		{
			mIsGameEventCalled = true;
			
			if(mGreenStatusBar.activeSelf)
			{
				HandleTouchEnd();
			}
			
			mGamePassOverAnim.SetActive(false);
			
			// Removed before adding, so HandleAdClose is registered once no matter how many games
			// end.
			RequestElnonorAdsFull._mClosedAd -= HandleAdClose;
			RequestElnonorAdsFull._mClosedAd += HandleAdClose;
			RequestElnonorAdsFull.GetInstance().ShowInterstitial();
			
			// Cleared so HandleAdClose builds the popup for this game.
			mIsAdsCalled = false;
		}
	}
	
	/// <summary>
	/// Builds the results popup after the ad. mIsAdsCalled stops it running twice if the close
	/// event comes again.
	/// </summary>
	private void HandleAdClose()
	{
		mIsAdsOverlayShown = false;
		
		if(!mIsAdsCalled)
		{
			mIsAdsCalled = true;
	
			RequestElnonorAdsFull.GetInstance().ShowBannerAds();
			mGamePopup.SetActive(true);
			
			mNextButton.SetActive(true);
			mBottomBackButton.SetActive(false);
			mTopBackButton.SetActive(true);

			// Infinity mode can lower the score, so it is floored at 0 before showing.
			if(mTrue < 0 )
			{
				mTrue = 0;
			}
		
			// Uses whatever top score TopScorerFetcher has cached from the RefreshScore call in
			// GameOverAndPass.
			GameObject.Find("GlobalScoreText").GetComponent<Text>().text = "Name: " + TopScorerFetcher.mGlobaltopScorerName +
																				 "\nCountry: " + TopScorerFetcher.mGlobaltopCountryName +
																				 "\nGlobal Score: " + TopScorerFetcher.mGlobaltopScore;
				
			if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
			{
				GameObject.Find("LocalScoreText").GetComponent<Text>().text =  "Current Score: " +mTrue+"\nTotal Score: " + mTotalScore;
			}
			else if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
			{
				GameObject.Find("LocalScoreText").GetComponent<Text>().text =  "Current Points: " + mTrue+ "\nTotal Points: " + mTotalTimeCoins + "\nTotal Time: " + mTotalTime;
			}
			
			// Both titles start at their saved heights; only a lost game raises them again below.
			SetScoreTextPos(mLocalScorePosY,"LocalScoreTitleText",false);
			SetScoreTextPos(mGlobalScorePosY,"GlobalScoreTitleText",false);
			
			mStarAnim.SetActive(true);
				
			if(mTrue == mTargetQues || mTrue == mTotalTimeCoins)
			{
				GameObject.Find("TitleText").GetComponent<Text>().text = "COMPLETED";
			}
			else
			{
				// Update sets mTargetTimeInSeconds to 0 only on a timeout, so 0 here tells a lost
				// Time game from one lost on lives.
				if(mTargetTimeInSeconds == 0)
				{
					GameObject.Find("TitleText").GetComponent<Text>().text = "TIME OVER";
				}
				else
				{
					GameObject.Find("TitleText").GetComponent<Text>().text = "GAME OVER";
				}
				
				mStarAnim.SetActive(false);
				mNextButton.SetActive(false);
				
				
				SetScoreTextPos(mLocalScorePosY,"LocalScoreTitleText",true);
				SetScoreTextPos(mGlobalScorePosY,"GlobalScoreTitleText",true);
				
				mBottomBackButton.SetActive(true);
				mTopBackButton.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Pads the score to two digits, so 7 shows "07" and, in Target mode with a goal of 12,
	/// "07/12".
	/// </summary>
	private void UpdateScore()
	{	
		string aNo = string.Empty,
				aTargetQues = string.Empty;
				
		if(mTrue.ToString().Length > 1)
		{
			aNo = string.Empty + mTrue;
		}
		else
		{
			aNo = "0" + mTrue; 	
		}
		
		
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
		{
			if(mTargetQues.ToString().Length > 1)
			{
				aTargetQues = string.Empty + mTargetQues;
			}
			else
			{
				aTargetQues = "0" + mTargetQues; 	
			}
			
			GameObject.Find("ScoreTextSprite").GetComponent<Text>().text = aNo + "/" + aTargetQues;
		}
		else
		{
			GameObject.Find("ScoreTextSprite").GetComponent<Text>().text = aNo;
		}		
	}
	
	/// <summary>
	/// Fades the status bar out. When the fade animation fires its event, AnimationEventOver swaps
	/// it for the red bar. The handler is removed before it is added, so it is on once;
	/// mIsEventCalled keeps the swap to once per fade.
	/// </summary>
	private void HandleTouchEnd()
	{
		mGreenStatusBar.GetComponent<Animator>().SetBool("GreenStatusFadeIn",false);
		mGreenStatusBar.GetComponent<Animator>().SetBool("GreenStatusFadeOut",true);

		ShowActiveQues(0);
		
		mIsEventCalled = false;
	    
		AnimationEventHandler._AnimationEventFirst -= AnimationEventOver;
		AnimationEventHandler._AnimationEventFirst += AnimationEventOver;
	}
	
	/// <summary>
	/// The static events would keep calling a destroyed game, so its handlers go with it.
	/// </summary>
	void OnDestroy()
	{
		AnimationEventHandler._AnimationEventFirst -= AnimationEventOver;
		AnimationEventHandler._AnimationEventSecond -= GameOverAndPassEvent;
		RequestElnonorAdsFull._mClosedAd -= HandleAdClose;
	}
	
	/// <summary>
	/// Deals new sums for the slot that did not just land; that box becomes the next one to answer.
	/// Opening the gate lets Update handle landings again.
	/// </summary>
	private void RefreshBox()
	{
		if(mBoxNo == 0)
		{
			
			SetValue(1);
		}
		else
		{
			SetValue(0);
		}
		
		mIsChecking = false;
	}
	
	/// <summary>
	/// Raised by the fade-out animation's first event; swaps the green bar for the red one.
	/// </summary>
	public void AnimationEventOver()
	{
		if(!mIsEventCalled)
		{	
			mIsEventCalled = true;
			
			mRadStatusBar.SetActive(true);
			
			mGreenStatusBar.SetActive(false);
		}
	}
	
	/// <summary>
	/// Loads the Time goal and writes the goal text and timer face: 90 seconds gives min "01" and
	/// sec "30", "Get 27 points in 01 minute and 30 seconds." and mTotalTime "00:01:30"; 30 gives
	/// "Get 4 points in 30 seconds.", 60 gives "... in 01 minute."
	/// </summary>
	private void RefreshTimeValue(bool aIsRefresh)
	{    
		int aCoins = GetTimeCoins();
		mTotalTimeCoins = aCoins;
		mTargetTimeInSeconds = GetTimeTarget();
		int minute = mTargetTimeInSeconds/60;
		int seconds = mTargetTimeInSeconds%60;
		
		string min = (minute.ToString().Length == 1)? ("0" + minute) : (string.Empty + minute);
	    string sec = (seconds.ToString().Length == 1)? ("0" + seconds) : (string.Empty + seconds);
	    
		
		// RESTART passes true: the goal and seconds are reloaded, but the popup text and
		// mTotalTime are kept.
		if(!aIsRefresh)
		{
			mTotalTime = "00:" + min + ":" + sec; 
		   	
		   	if(min.Equals("00"))
		   	{
		   		GameObject.Find("TargetText").GetComponent<Text>().text = "Get " + aCoins + " points in " + sec + " seconds."; 
		   	}
		   	else if(sec.Equals("00"))
		   	{
		   		GameObject.Find("TargetText").GetComponent<Text>().text = "Get " + aCoins + " points in " + min + " minute."; 
		   	}
		   	else
		  	{
		   		GameObject.Find("TargetText").GetComponent<Text>().text = "Get " + aCoins + " points in " + min + " minute and " + sec + " seconds."; 
		   	}
		}
	    
	    mTimerText.GetComponent<Text>().text = "00:00:00"; 
	}

	/// <summary>
	/// Loads the Target goal, writes it to the popup if shown, and resets the score box to
	/// "00/goal", padding a one-digit goal as "00/07".
	/// </summary>
	private void RefreshTargetValue()
	{
		mTargetQues = GetQuesTarget();
		
		if(mTargetPopup.activeSelf)
		{
			GameObject.Find("TargetText").GetComponent<Text>().text = "Solve " + mTargetQues + " equations.";
		}
		
		if(mTargetQues.ToString().Length > 1)
		{
			GameObject.Find("ScoreTextSprite").GetComponent<Text>().text =  "00" + "/" + mTargetQues;
		}
		else
		{
			GameObject.Find("ScoreTextSprite").GetComponent<Text>().text =  "00" + "/0" + mTargetQues;
		}
	}
	
	/// <summary>
	/// Handles every button in the play scene; each one plays the click sound first when music is
	/// on.
	/// </summary>
	public void ButtonClicked(int aButtonId)
	{
		if(BackgroundMusicHandler.mIsMusic)
		{
			GameObject.Find("OneShotAudioPlayer").GetComponent<OneShotAudioPlayer>().PlayOneShot(0);
		}
		
		
		switch(aButtonId)
		{
			case BUTTON_BACK : GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic1(0,true);
					
					 RequestElnonorAdsFull.GetInstance().ShowBannerAds(false);
					 Application.LoadLevel("Main_Menu_Scene");
					 break;

			// NEXT starts the next game after a result popup; the goal raised in GameOverAndPass
			// is read again when the target popup is filled.
			case BUTTON_NEXT :
					GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic1(0,true);

					if(MainMenuHandler.mCurrentActivePlayMode != MainMenuHandler.EActivePlayMode.EInfinityMode)
					{
						for(int i=1;i<4;i++)
						{
							GameObject.Find("LifeSprite" + i).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
						}	
					}	
						
					mTrue = mBonusCount = 0;
					mBonusTarget = 3;
					mLife = 4;
					GameObject.Find("ScoreTextSprite").GetComponent<Text>().text = "00";
					mGamePopup.SetActive(false);
					
					if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
					{
						RequestElnonorAdsFull.GetInstance().HideBannerAd();

						GetNewMoveBox(0);
						SetValue(0);

						if(mMovingSprite[1] != null)
						{
							DestroyImmediate(mMovingSprite[1]);
						}
					}
					else
					{
						mTargetPopup.SetActive(true);

						GameObject.Find("TitleText").GetComponent<Text>().text = "TARGET";
						if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
						{
							RefreshTargetValue();
						}
						else
						{
							RefreshTimeValue(false);
						}
					}
					
			break;
			
			// RESTART resets score, streak, speed and lives and starts a new game in slot 0
			// straight away, from the pause popup as well as the result popup.
			case BUTTON_RESTART : RequestElnonorAdsFull.GetInstance().HideBannerAd();
				
					mBonusCount = mTotalCount = mTrue = 0;
  					mBonusTarget = 3;
  					 
					GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic1(0,true);

					mLife = 4;
					GameObject.Find("ScoreTextSprite").GetComponent<Text>().text = "00";
					
					if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
					{
						RefreshTargetValue();
					}
					else if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
					{
						RefreshTimeValue(true);
			
						// In help stage 1 the countdown waits for the first right answer instead.
						if(GetHelpValue() == 2)
						{
							StartCoroutine(mTimer);
						}
					}
					
					mGamePopup.SetActive(false);
					
					if(MainMenuHandler.mCurrentActivePlayMode != MainMenuHandler.EActivePlayMode.EInfinityMode)
					{
						for(int i=1;i<4;i++)
						{
							GameObject.Find("LifeSprite" + i).GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
						}	
					}
					
					// From the pause popup the pause buttons are put away and the popup closed.
					if(mIsPause)
					{
						EntryExitDialogHandler.ReloadTextureOfAd();
						if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
						{
							mTargetTopButton.SetActive(false);
							mTargetSubmittButton.SetActive(false);
						}
						
						mTargetResumButton.SetActive(false);
						mTargetRestartButton.SetActive(false);

						mTargetPopup.SetActive(false);
						mIsPause = false;
					}
					
					if(mMovingSprite[1] != null)
					{
						DestroyImmediate(mMovingSprite[1]);
					}
					
					GetNewMoveBox(0);
					SetValue(0);
					
					mIsChecking = false;
					
			break;
			
			// PLAY closes the goal or pause popup and lets the boxes fall.
			case BUTTON_PLAY :
				
						RequestElnonorAdsFull.GetInstance().HideBannerAd();
						
						mTargetPopup.SetActive(false);
						if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
						{
							// mBoxNo is -1 before any landing; once a box has landed, new sums go
							// to the other slot.
							if(!mIsPause && mBoxNo != -1)
							{
								RefreshBox();
							}
						}
						else
						{
							if(!mIsPause)
							{
								GetNewMoveBox(0);
								ShowActiveQues(0);
								SetValue(0);

								if(mMovingSprite[1] != null)
								{
									DestroyImmediate(mMovingSprite[1]);
								}
							}
							
							if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
							{
								// Coming back from a pause restores the second saved by
								// HandleEscape.
								if(mIsPause)
								{
									mTargetTimeInSeconds = mCurrentTime;
									mIsPause = false;
								}
								
								if(GetHelpValue() == 2)
								{
									StartCoroutine(mTimer);
								}
							}
						}
						
						MoveBox(true);
						mIsChecking = false;
				
			break;
			
			// RESUME goes on from a pause without resetting anything; Time mode puts the saved
			// second back before the countdown continues.
			case BUTTON_RESUME : 
					
					if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETimeMode)
					{
						mTargetTimeInSeconds = mCurrentTime;
						
						if(GetHelpValue() == 2)
						{
							StartCoroutine(mTimer);
						}
						
						mTargetResumButton.SetActive(false);
						mTargetRestartButton.SetActive(false);
					}
					else if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
					{
						mTargetTopButton.SetActive(false);
						mTargetSubmittButton.SetActive(false);
					}
					else
					{  
						mTargetResumButton.SetActive(false);
						mTargetRestartButton.SetActive(false);
					}

					mTargetPopup.SetActive(false);
					mIsChecking = false;
					mIsPause = false;
					MoveBox(true);
			break;
			
			// Submits the Target total in Target mode and the current score in the other modes.
			case BUTTON_SUBMITT: SubmitScoreHandler.mGameCode = mScoreMode;
					
					if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
					{
						SubmitScoreHandler.getInstance().GetComponent<SubmitScoreHandler>().showSubmitScoreDialog(mTotalScore);
					}
					else
					{
						SubmitScoreHandler.getInstance().GetComponent<SubmitScoreHandler>().showSubmitScoreDialog(mTrue);
					}
			break;

			case BUTTON_ADS: GameObject textureLoader = GameObject.FindGameObjectWithTag("textureloadertag");
					textureLoader.GetComponent<TextureLoader>().OpenUrlOnClick();
					break;
		}
	}
	
	/// <summary>
	/// Switches each live box between kinematic, where gravity does not move it, and dynamic; false
	/// freezes play, true lets the boxes fall again.
	/// </summary>
	private void MoveBox(bool aStatus)
	{
		if(mMovingSprite[0] != null)
		{
			if(mMovingSprite[0].activeSelf)
			{
				if(aStatus)
				{
					mMovingSprite[0].GetComponent<Rigidbody2D>().isKinematic = false;
				}
				else
				{
					mMovingSprite[0].GetComponent<Rigidbody2D>().isKinematic = true;
				}
			}
		}
		
		if(mMovingSprite[1] != null)
		{
			if(mMovingSprite[1].activeSelf)
			{
				if(aStatus)
				{
					mMovingSprite[1].GetComponent<Rigidbody2D>().isKinematic = false;
				}
				else
				{
					mMovingSprite[1].GetComponent<Rigidbody2D>().isKinematic = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Turns every sum's highlight fully transparent, then makes the chosen one opaque; 0
	/// highlights none.
	/// </summary>
	private void ShowActiveQues(int aQuesNo)
	{
		for(int i = 1; i < 4; i++)
		{
			GameObject.Find("QuesText" + i).GetComponent<SpriteRenderer>().color = new Color(255f,255f,255f,0);
			GameObject.Find("QText" + i).GetComponent<Text>().color = Color.black;
		}
		
		if(aQuesNo != 0)
		{
			GameObject.Find("QuesText" + aQuesNo).GetComponent<SpriteRenderer>().color = new Color(255f,255f,255f,1f);
			GameObject.Find("QText" + aQuesNo).GetComponent<Text>().color = Color.black;
		}
	}
	
	/// <summary>
	/// Shows the time and then counts down once a second: starting at 30 it shows 00:00:30 down to
	/// 00:00:00, then leaves the field at -1 and ends after a last second, which Update takes as
	/// time over.
	/// </summary>
	public IEnumerator StartTimer() 
	{
		while(mTargetTimeInSeconds >= 0)
		{
			int minute = mTargetTimeInSeconds/60;
			int seconds = mTargetTimeInSeconds%60;
			
			string min = (minute.ToString().Length == 1)? ("0" + minute) : (string.Empty + minute);
		    string sec = (seconds.ToString().Length == 1)? ("0" + seconds) : (string.Empty + seconds);
		    
		   	mTimerText.GetComponent<Text>().text = "00:" + min + ":" + sec; 
		   	mTargetTimeInSeconds--;
		    yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Saves aScore as the mode's best only when it is higher than the stored best.
	/// </summary>
	private void SetBestScore(int aScore)
	{
		if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.EInfinityMode)
		{
			if(aScore >  GetInfinityScore())
			{
				SetInfiniteScore(aScore);
			}
		}
		else if(MainMenuHandler.mCurrentActivePlayMode == MainMenuHandler.EActivePlayMode.ETargetMode)
		{
			if(aScore > GetTargetScore())
			{
				SetTargetScore(aScore);
			}
		}	
		else
		{
			if(aScore > GetTimeScore())
			{
				SetTimeScore(aScore);
			}
		}
	}
	
	/// <summary>
	/// Loads a sprite from Resources and sets it on the named object; the object must be active,
	/// since Find skips inactive ones.
	/// </summary>
	private void ChangeSpriteImage(string aGameObjName, string aResourceName)
	{
		Sprite aSprite = (Sprite)Resources.Load(aResourceName,typeof(Sprite));
		GameObject.Find(aGameObjName).GetComponent<SpriteRenderer>().sprite = aSprite;
	}

	
	/// <summary>
	/// Bests, goals and the help stage are kept in PlayerPrefs, each under its own key, read with a
	/// default when unset.
	/// </summary>
	private void SetInfiniteScore(int aScore)
	{
		PlayerPrefs.SetInt("InfinityScore" , aScore);
	}
	
	private int GetInfinityScore()
	{
		return PlayerPrefs.GetInt("InfinityScore" , 0);
	}
	
	private void SetTargetScore(int aScore)
	{
		PlayerPrefs.SetInt("TargetScore" , aScore);
	}
	
	private int GetTargetScore()
	{
		return PlayerPrefs.GetInt("TargetScore" , 0);
	}
	
	private void SetQuesTarget(int aTotalQues)
	{
		PlayerPrefs.SetInt("TargetQuestions" , aTotalQues);
	}
	
	/// <summary>
	/// A first Target game asks for 10 sums.
	/// </summary>
	private int GetQuesTarget()
	{
		return PlayerPrefs.GetInt("TargetQuestions" , 10);
	}
	
	private void SetTimeTarget(int aTime)
	{
		PlayerPrefs.SetInt("TargetTime" , aTime);
	}
	
	/// <summary>
	/// A first Time game lasts 30 seconds.
	/// </summary>
	private int GetTimeTarget()
	{
		return PlayerPrefs.GetInt("TargetTime" , 30);
	}
	
	private void SetTimeCoins(int aCoins)
	{
		PlayerPrefs.SetInt("TimeCoins" , aCoins);
	}
	
	/// <summary>
	/// A first Time game asks for 4 points.
	/// </summary>
	private int GetTimeCoins()
	{
		return PlayerPrefs.GetInt("TimeCoins" , 4);
	}
	
	private void SetTimeScore(int aScore)
	{
		PlayerPrefs.SetInt("TimeScore", aScore);
	}
	
	private int GetTimeScore()
	{
		return PlayerPrefs.GetInt("TimeScore", 0);
	}

	/// <summary>
	/// Help stage: 0 until a sum is touched, 1 until the first right answer, 2 after that.
	/// </summary>
	private void SetHelpValue(int aValue)
	{
		PlayerPrefs.SetInt("HelpNotificationPrefeb", aValue);
	}
	
	private int GetHelpValue()
	{
		return PlayerPrefs.GetInt("HelpNotificationPrefeb", 0);
	}
}
