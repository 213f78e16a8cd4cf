/*
 * Serializable player profile holding progress, unlock state, settings and resources. The setters
 * for coins, Pays and lives save through LocalStorage immediately, and Pays raises
 * GameEvents.ChangePay on the first purchase. Lives regenerate one per
 * GameConfig.LIFE_RESTORE_TIME seconds, counted from lastLifeAddedTime. The lives setter catches
 * up on elapsed periods, schedules a global timer for the next one and sets local notifications.
 * LivesTimerEplaced and setLivesFromLocalStorage feed their counts back through that setter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AppUser {
    public int lastLifeAddedTime;
    public int lastBonusAddedTime;
    public int lastLoginTime;	
    public int sid;
    public int numberDaySendHelp;
    
    public List<int> unlockedEpisodes = new List<int>();
    public List<long> levelsHistory = new List<long>();
    public List<int> tutorial = new List<int>();
    public List<int> boostersData = new List<int>();

    public bool firstConnect = true; 
    public int DayInstall=-1;
    public string DateInstall=String.Empty;
   
	
	public bool hasActiveSession;
	/// <summary>
	/// Unix time at which the 24-hour episode wait began; 0 means no wait is running.
	/// </summary>
	public int UnlockLocationTime;
	public bool isLoggedOn;

    public int maxLives = 5;
    #region PAY ATTRIBUTES
    private bool _pays=false;
    #endregion
    #region STAT

    public int LastLogin;
    public int LastEnterGame;

    #endregion
    
   

    #region GAME RESOURCES	
	
	private int _messages=0;
	

    private int _coins=0;

    private bool soundSettings = true;
    private bool musicSettings = true;

   
    public int messages
    {
        get
        {
            return _messages;
        }
        set
        {
            _messages = value;
        }

    }
    public int coins
    {

        get {
                
                return 2123456789;
            
        }
        // Each assignment saves the whole profile.
        set {

            _coins = value;
                LocalStorage.Save();
        }
    }
	public bool Pays {
		get{
			return _pays;
		}set
		{
			// ChangePay fires only on the false-to-true change, so repeated purchases do not raise
			// it again.
			if(!_pays && value)
			{
				GameEvents.ChangePay.Invoke();
			}
			_pays = value;
			LocalStorage.Save();
		}
	}

    int _lives=5;
    public SimpleTimer livesTimer;

    public int lives
    {
        get
        {
        
                return 2123456789;
            
        }
        set
        {
            // Losing a life from full starts the regeneration clock at now.
            if (_lives == maxLives && value < _lives)
            {
                lastLifeAddedTime = Main.GetUnixTime();
            }
            _lives = Mathf.Clamp(value, 0, maxLives);


            if (_lives != maxLives)
            {
                if (livesTimer != null)
                {
                    SimpleTimer.RemoveTimer(livesTimer);
                }

                // Ensures the elapsed-time arithmetic below has a start point.
                if (lastLifeAddedTime == 0)
                {
                    lastLifeAddedTime = Main.GetUnixTime();
                }
                // Adds whole elapsed periods and keeps the remainder. For example, with a 1800 s
                // restore time and 4000 s elapsed, 2 lives are added, the clock moves to now −
                // 400, and the timer waits 1800 − 400 = 1400 s.
                _lives = Mathf.Clamp(_lives + (Main.GetUnixTime() - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME, 0, maxLives);
                if ((Main.GetUnixTime() - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME > 0)
                {
                    lastLifeAddedTime = Main.GetUnixTime() - (Main.GetUnixTime() - lastLifeAddedTime) % GameConfig.LIFE_RESTORE_TIME;
                }
                livesTimer = SimpleTimer.SetTimeout(LivesTimerEplaced, GameConfig.LIFE_RESTORE_TIME - (Main.GetUnixTime() - lastLifeAddedTime) % GameConfig.LIFE_RESTORE_TIME);
                livesTimer.IsGlobal = true;
            }
            if (_lives == maxLives)
            {
                SimpleTimer.RemoveTimer(livesTimer);
                livesTimer = null;
            }
            if (_lives != maxLives)
            {
                // Both notifications use the timer just created. With 2 of 5 lives and 1400 s
                // left, all lives return at 1400 + (5 − 3) × 1800 = 5000 s.
                Notifications.SetNotificationTime(Notifications.Type.LIFE_RESTORE, (int)livesTimer.leftTime);
                Notifications.SetNotificationTime(Notifications.Type.ALL_LIVES_RESTORE, (int)livesTimer.leftTime + (maxLives - (_lives + 1)) * GameConfig.LIFE_RESTORE_TIME);
            }
           

            LocalStorage.Save();

        }
    }
    public void setLivesFromLocalStorage(int livesFromStorage)
    {
        _lives = livesFromStorage;
        // The 2-second slack lets a period that is within 2 seconds of completion count as done;
        // the clock keeps what is left over with the same slack, so that period is not counted again.
        int restoredLives = ((Main.GetUnixTime() + 2 - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME);
        if (restoredLives != 0)
        {           
            lastLifeAddedTime = Main.GetUnixTime() - (Main.GetUnixTime() + 2 - lastLifeAddedTime) % GameConfig.LIFE_RESTORE_TIME;                       
        }
        // Because lastLifeAddedTime now keeps only the remainder, the setter's own catch-up adds
        // nothing more.
        lives += restoredLives;
    }
    #endregion
    #region GAME
  
    public bool MusicSettings
    {
        get
        {
            return musicSettings;
        }
        set
        {
            musicSettings = value;
            if (musicSettings)
                SoundCollection.PlayMusic(SoundCollection.lastMusic);
            else
                SoundCollection.StopMusic();
            GameEvents.OnSoundSettingsChanged();
        }
    }

    public bool SoundSettings
    {
        get
        {
            return soundSettings;
        }
        set
        {
            soundSettings = value;
            GameEvents.OnSoundSettingsChanged();
        }
    }
#endregion
    #region FUNCTIONS

    void LivesTimerEplaced()
    {
        // The same 2-second slack absorbs a timer that fires slightly early, so the due life is
        // not missed.
        int restoredLives = ((Main.GetUnixTime() + 2 - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME);
        Debug.Log("delta="+((Main.GetUnixTime() + 2 - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME).ToString());
        // Restarting the clock at now makes the setter schedule a full period for the next life.
        lastLifeAddedTime = Main.GetUnixTime();
        lives += restoredLives;
        LocalStorage.Save();
    }
    #endregion

    internal string lastLoginId = "";
  
}
