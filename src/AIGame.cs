/*
 * Registered AIs collect in a shared list, and StartGame shuffles that list, gives the alliance
 * matching the player's choice to the human player, fills the enemy slots subject to the unlock
 * allowance and disables every other AI. It then sets up neutral nations and recalculates the
 * decision map every five seconds until StopGame or ResetForRestart cancels it. Awake must run
 * before RegisterAI, and RegisterPlayer must be called before StartGame because StartGame writes
 * to the player. Each player interaction updates a median interval, which bounds how long AI
 * actions wait.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using AI;

public class AIGame : MonoBehaviour
{
    #region Enums 
    public enum Mode
    {
        StandByAtBeginning,
        TowardsTrueEnding,
        Standard,
    }
    #endregion

    #region Fields
    public const bool AI_TEST_MODE = false;
    Mode _gameCommandMode;
    public UnlockManager unlocker;
    Player player;
    List<AIWrapper> _allAIs;
    List<AIWrapper> _enemyAIs;
    AIWrapper _playerAI;
    /// <summary>
    /// Set in Awake, so it holds the most recently awakened component and is null before any Awake.
    /// </summary>
    static AIGame _instance;
    int _numberOfPlayers;
    AI.Alliance.Name playerAllianceName;
    float lastUserInteraction, _userInteractionMedian;
    /// <summary>
    /// Holds at most the five most recent gaps between user interactions, in seconds.
    /// </summary>
    List<float> userInteractionInterval;
    Nation[] _allNations;
    int usedAdditionalCPUEnemies;
    #endregion

    #region Lifecycle
    void Awake()
    {
        _allAIs = new List<AIWrapper>();
        _instance = this;
        userInteractionInterval = new List<float>();
        lastUserInteraction = Time.time;
        // Starting guess used before any interaction, chosen inside the 2 to 4.5 second clamp so
        // the first delays are not clipped.
        _userInteractionMedian = 3.25f;
        _gameCommandMode = Mode.StandByAtBeginning;
    }

    void Start()
    {
        // Gathered once at Start, so nations created later are not in AllNations.
        _allNations = FindObjectsOfType(typeof(Nation)) as Nation[];
        usedAdditionalCPUEnemies = 0;
    }
    #endregion

    #region API
    public void RegisterAI(AIWrapper ai)
    {
        // Repeated registration of the same wrapper is ignored, so no AI is started twice.
        if (!_allAIs.Contains(ai))
        {
            _allAIs.Add(ai);
        }
    }
    
    public void RegisterPlayer(Player player)
    {
        // Unsubscribing the previous player keeps a replaced player from still feeding interaction
        // timings.
        if (this.player != null)
        {
            this.player.UserInteractionEvent -= OnUserInteraction;
            this.player = null;
        }
        this.player = player;
        this.player.UserInteractionEvent += OnUserInteraction;
    }

    ///<param name="maxAdditionalCPUEnemies">How many more CPU enemies to add if there aren't enough from the chosen Alliance.</param>
    ///<returns>Returns a List of the Nations of the player's Alliance.</returns>
    public List<Nation> StartGame(AI.Alliance.Name playerAllianceName, int userChosenCPUEnemies, int maxAdditionalCPUEnemies)
    {
        _gameCommandMode = Mode.StandByAtBeginning;
        
        this.playerAllianceName = playerAllianceName;
        _numberOfPlayers = userChosenCPUEnemies + 1;
        List<Nation> playerNations = null;

        _enemyAIs = new List<AIWrapper>();

        // The player's AI takes an index inside the loop, and enemies take theirs only after it,
        // so with one matching AI the player gets 0 and the enemies get 1 onward.
        int index = 0; // Create an index unique for each SC

        List<AIWrapper> AIQueue = _allAIs.ToList();
        AIQueue.Shuffle(); // Put the AIs in a random order

        usedAdditionalCPUEnemies = 0;

        foreach (var ai in AIQueue)
        {
            if (ai.allianceName == playerAllianceName)
            {
                _playerAI = ai;
                ai.InitAI();
                ai.SC.index = index++;
                ai.IsPlayer = true;
                player.AssignedAI = ai.SC;               
                playerNations = ai.SC.DME.Alliance.Nations;
                ai.StartGame();
                
            }
            else if (_enemyAIs.Count < userChosenCPUEnemies)
            {
                // Unlocked alliances always fill a free slot. Locked ones are admitted while
                // usedAdditionalCPUEnemies stays below userChosenCPUEnemies minus (unlocked count
                // − 1). For example, 4 chosen enemies and 3 unlocked nations allow 4 − 2 = 2
                // locked alliances.
                if (unlocker.isAllianceUnlocked(ai.allianceName))
                {
                _enemyAIs.Add(ai);
                }
                else if (usedAdditionalCPUEnemies < (userChosenCPUEnemies - ( unlocker.NrOfUnlockedNations() - 1 )))
                {
                    _enemyAIs.Add(ai);
                    usedAdditionalCPUEnemies++;
                }
                else
                {
                    // A locked alliance beyond the allowance sits out this game.
                    ai.DisableForThisGame();
                }
            }
            else
            {
                // Once the enemy slots are full, every remaining non-player AI is disabled.
                ai.DisableForThisGame();
            }
        }
        
        // Null tells the caller the shuffled AIs could not fill the chosen enemy count. The
        // player's AI has already been started by then, and no recalculation is scheduled.
        if (_enemyAIs.Count < userChosenCPUEnemies)
        {
            return null;
        }
        else
        {
            foreach (var enemy in _enemyAIs)
            {
                enemy.InitAI();
                enemy.SC.index = index++;
                enemy.StartGame();
            }
        }

        // This is done here on the AI comp because we can guarantee that the player AI have the tech network
        PlayerAI.SC.TechTree.RuntimeUpdateRecon2And4ForPlayer();

        // Set up neutrals
        foreach (var nation in AllNations)
        {
            if (nation.currentAllianceName == AI.Alliance.Name.neutral)
            {
                nation.Init();
            }
        }
        
        // Unity resolves the method by its name string, so renaming CallDecisionMapRecalculation
        // also requires updating this call and the CancelInvoke calls.
        InvokeRepeating("CallDecisionMapRecalculation", AISettings.DECISION_MAP_RECALC_INTERVAL, AISettings.DECISION_MAP_RECALC_INTERVAL);

        // Null if no registered AI carried the player's alliance.
        return playerNations;
    }

    public void StopGame()
    {
        CancelInvoke("CallDecisionMapRecalculation");
        foreach (var ai in _allAIs)
            ai.StopGame();
        // Clearing the history while keeping the median lets the next game start pacing from the
        // last estimate.
        userInteractionInterval = new List<float>();
        lastUserInteraction = Time.time;
    }
    
    /// <summary>
    /// Reuses the enemy selection and player alliance from the last StartGame, so StartGame must
    /// have run first. No AIs are reshuffled or re-enabled.
    /// </summary>
    public void ResetForRestart()
    {
        CancelInvoke("CallDecisionMapRecalculation");
        _gameCommandMode = Mode.StandByAtBeginning;
        usedAdditionalCPUEnemies = 0;
        foreach (var ai in _allAIs)
        {
            if (ai.allianceName == playerAllianceName)
            {
                ai.ResetAI();
                ai.StartGame();
                // Only the first AI with the player's alliance is reset.
                break;
            }
        }
        foreach (var enemy in _enemyAIs)
        {
            enemy.ResetAI();
            enemy.StartGame();
        }
        // This is done here on the AI comp because we can guarantee that the player AI have the tech network
        PlayerAI.SC.TechTree.RuntimeUpdateRecon2And4ForPlayer();
        foreach (var nation in AllNations)
        {
            if (nation.currentAllianceName == AI.Alliance.Name.neutral)
            {
                nation.Init();
            }
        }
        InvokeRepeating("CallDecisionMapRecalculation", AISettings.DECISION_MAP_RECALC_INTERVAL, AISettings.DECISION_MAP_RECALC_INTERVAL);
    }
    
    /// <summary>
    /// Change all AIs in and player to standard Mode.
    /// </summary>
    public void ChangeToStandardMode()
    {
        // Only the selected enemies and the player's AI change mode. AIs disabled for this game
        // keep theirs.
        _gameCommandMode = Mode.Standard;
        foreach (var enemy in _enemyAIs)
            enemy.SC.CommandMode = AI.Subcommandante.Mode.Standard;
        player.AssignedAI.CommandMode = AI.Subcommandante.Mode.Standard;
    }
    
    /// <summary>
    /// Change all AIs in and player to True ending Mode.
    /// </summary>
    public void ChangeToTowardsTrueEndingMode()
    {
        _gameCommandMode = Mode.TowardsTrueEnding;
        foreach (var enemy in _enemyAIs)
            enemy.SC.CommandMode = AI.Subcommandante.Mode.TowardsTrueEnding;
        player.AssignedAI.CommandMode = AI.Subcommandante.Mode.TowardsTrueEnding;
    }
    #endregion

    #region Non-API
    void CallDecisionMapRecalculation()
    {
        DecisionMap.Instance.Recalculate();
    }
    #endregion

    #region Event Handlers
    void OnUserInteraction(object sender, System.EventArgs args)
    {
        // Measured from the previous interaction, or from Awake or StopGame for the first one.
        userInteractionInterval.Add(Time.time - lastUserInteraction);
        lastUserInteraction = Time.time;
        while (userInteractionInterval.Count > 5)
        {
            userInteractionInterval.RemoveAt(0);
        }

        int count = userInteractionInterval.Count;
        // A value was just added, so this branch sees exactly one interval and the average is that
        // interval itself.
        if (count < 2)
        {
            _userInteractionMedian = userInteractionInterval.Sum() / count;
        }
        else
        {
            // Sorted as a copy: the history keeps its order, so the oldest interval is dropped.
            List<float> sorted = userInteractionInterval.OrderBy(v => v).ToList();
            // For 5 values the two indices are both 2, which gives the middle value. For 4 they
            // are 2 and 1, which averages the two middle values.
            _userInteractionMedian = sorted.ElementAt(count / 2) +
                sorted.ElementAt((count - 1) / 2);
            _userInteractionMedian /= 2f;
        }
    }
    #endregion

    #region Properties
    public static AIGame Instance
    {
        get
        { return _instance; }
    }

    // This is used to slow down AI actions so that they take about
    // the same time as user actions with some randomness
    // thrown in. The threshold values for datapointCount, min, and max
    // were chosen semi-empirically.
    /// <summary>
    /// Estimate the duration of user turns and ensure that the AI
    /// turns last about as long up to some maximum.
    /// The AI can then use this estimate to determine the AI action delay.
    /// </summary>
    /// <returns>The estimated length of the user turn, if between 2 and 4.5 seconds, otherwise 2 or 4.5</returns>
    public float GetActionDelay()
    {
        // For example, a median of 1.2 gives 2, a median of 6 gives 4.5, and the initial 3.25
        // passes through unchanged.
        return Mathf.Min( Mathf.Max( AISettings.AI_INTERACTION_INTERVAL_MIN, _userInteractionMedian ), AISettings.AI_INTERACTION_INTERVAL_MAX );
    }

    /// <param name="feather">Larger values randomize the delay time more</param>
    public float GetActionDelay(float feather)
    {
        float iMinActionDelay = Mathf.Min( Mathf.Max( AISettings.AI_INTERACTION_INTERVAL_MIN, _userInteractionMedian ), AISettings.AI_INTERACTION_INTERVAL_MAX );
        // With a base of 3 and feather 0.2, the delay is drawn from 2.4 to 3.6. A feather of 1 or
        // more lets the lower bound reach zero or below.
        return Random.Range(iMinActionDelay * ( 1 - feather ), iMinActionDelay * ( 1 + feather ));
    }
    
    public Nation[] AllNations
    {
        get
        { return _allNations; }
    }
    
    /// <summary>
    /// The number of players including the human player.
    /// </summary>
    public int NumberOfPlayers
    {
        get
        { return _numberOfPlayers; }
    }
    
    /// <summary>
    /// Returns the live list rather than a copy, so changes made by callers affect the registered
    /// AIs directly.
    /// </summary>
    public List<AIWrapper> AllAIs
    {
        get
        { return _allAIs; }
    }
    
    public List<AIWrapper> EnemyAIs
    {
        get
        { return _enemyAIs; }
    }
    
    public AIWrapper PlayerAI
    {
        get
        { return _playerAI; }
    }
    
    /// <summary>
    /// Stays StandByAtBeginning after StartGame or ResetForRestart until one of the Change methods
    /// runs.
    /// </summary>
    public Mode GameCommandMode
    {
        get
        { return _gameCommandMode; }
    }
    #endregion
}
