/*
 * Drives one alliance's Subcommandante from a Unity component on a timer. Awake registers the
 * wrapper with AIGame, InitAI builds the Subcommandante, and StartGame sets up the alliance's
 * nations and starts a random countdown. Each time the countdown expires, Update calls SC.Act and
 * asks AIGame for the next delay, except in the player's wrapper. When the alliance has lost all
 * its nations, Update stops this wrapper and, if an enemy still has nations, raises a give-up
 * alert. A blinking coroutine highlights the alliance's nations through one shared outline
 * material.
 */
using UnityEngine;
using AI;
using System.Collections;

public class AIWrapper : MonoBehaviour {
    public Alliance.Name allianceName;
    public bool IsPlayer = false;
    public AIGame aiGame;

    //nation coloring
    public Material alliancenormal;
    public Material alliancebusy;
    public Material alliancehit;
    public Material neutralnormal;
    public Material neutralbusy;
    public Material neutralhit;
    //allianceflash
    public Color hlcolor;
    /// <summary>
    /// After StartGame every nation outline of this alliance uses this one material, so changing
    /// its color fades all outlines at once.
    /// </summary>
    public Material hlmaterial;

    Subcommandante _sc;
    Alliance alliance;
    /// <summary>
    /// Set by StopGame so the give-up alert in Update fires at most once.
    /// </summary>
    bool givenupblock = false;

    public tk2dSprite emblem;
    public bool _running = false;

    private bool blinkisactive = false;
    /// <summary>
    /// Seconds of scaled game time left before the next SC.Act; infinity keeps the AI idle.
    /// </summary>
    private float actionDelay;

    public int[] techTreeStart = new int[4];

    void Awake() {
        _running = false;
        aiGame.RegisterAI(this);
        actionDelay = float.PositiveInfinity;
    }

    void Update() {
        if(_running) {

            // The player's alliance is never driven by Act and also skips the empty-alliance check
            // below.
            if(IsPlayer) {
                return;
            }
            actionDelay -= Time.deltaTime;

            if(actionDelay <= 0.0f) {
                SC.Act();
                actionDelay = aiGame.GetActionDelay(AISettings.AI_INTERACTION_FEATHER);
            }


            if(SC.DME.NumNations == 0) {
                bool enemyIsPlaying = false;
                // Any enemy AI whose alliance still holds nations counts as still playing.
                foreach(AIWrapper ai in AIGame.Instance.EnemyAIs) {
                    if(ai.SC.DME.Alliance.Nations.Count > 0) {
                        enemyIsPlaying = true;
                    }
                }

                // The alert is raised only while some enemy keeps playing, and never after
                // StopGame has set givenupblock.
                if(enemyIsPlaying && !givenupblock) {
                    Debug.Log("I'm registering a give up alert in aiwrapper: " + alliance.AllianceName);
                    Shell.Instance.Menuswitcher.RegisterGiveUpAlert(SC.AssignedAllianceName, true);
                }
                StopGame();
            }
        }
    }

    /// <summary>
    /// Creates the Subcommandante only when this component is enabled; StartGame, ResetAI and the
    /// highlight code all use _sc, so this must run first.
    /// </summary>
    public void InitAI() {
        if(enabled) {
            _sc = new Subcommandante(allianceName, techTreeStart, this);
            alliance = _sc.DME.Alliance;
        }
    }

    public void ResetAI() {
        _sc.Reset();
        if(IsPlayer) {
            GameObject.Find("HUD").GetComponent<HUD>().Reset();
        }
    }

    public void StartGame() {
        emblem.gameObject.SetActiveRecursively(true);

        if(IsPlayer) {
            _sc.TechTree.SetAsPlayerTechTree();
            GameObject.Find("HUD").GetComponent<HUD>().Init(_sc);
        }

        // Each nation gets the alliance materials and tech tree before Init, and its outline
        // starts hidden but wired to the shared highlight material.
        foreach(Nation n in _sc.DME.Alliance.Nations) {
            n.ApplyColors(alliancenormal,alliancehit,alliancebusy);
			n.CurrentTechTree = _sc.TechTree;
            n.Init();
            n.outlinevisual.gameObject.SetActive(false);
            n.outlinevisual.enabled = false;
            n.outlinevisual.sharedMaterial = hlmaterial;
            n.outlinematerial = hlmaterial;
        }

        // The first act waits a random 1 to 5 seconds of game time; later delays come from AIGame
        // in Update.
        actionDelay = UnityEngine.Random.Range(AISettings.AI_INITAL_ACTION_DELAY_MIN, AISettings.AI_INITAL_ACTION_DELAY_MAX);
        _running = true;
    }

    /// <summary>
    /// The emblem test also fails for an unassigned or destroyed Unity object.
    /// </summary>
    public void StopGame() {
        if(emblem) {
            emblem.gameObject.SetActiveRecursively(false);
        }
        givenupblock = true;
        _running = false;
        actionDelay = float.PositiveInfinity;

    }

    /// <summary>
    /// Nations are matched by currentAllianceName across all nations, then returned to neutral
    /// colors, idle state and no alliance before being re-initialized; the running flag and timer
    /// are left as they are.
    /// </summary>
    public void DisableForThisGame() {
        emblem.gameObject.SetActiveRecursively(false);
        Nation[] ns = AIGame.Instance.AllNations;
        foreach(Nation n in ns) {
            if(n.currentAllianceName == allianceName) {
                n.ApplyColors(neutralnormal, neutralhit, neutralbusy);
                n.currentstate = Nation.State.idle;
                n.CurrentAlliance = null;
                n.Init();
            }
        }
    }

    public void HighlightAllianceNations() {

        // Only one BlinkHighlight coroutine runs at a time; the coroutine clears the flag when it
        // ends.
        if(blinkisactive == false) {
            blinkisactive = true;
            StartCoroutine(BlinkHighlight());

        }

    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so each 0.05 × timeScale wait lasts about 0.05 real
    /// seconds: at FAST_PLAY_TIMESCALE 3 it waits 0.15 game seconds. Ten such waits flash the
    /// outline alpha before the fades.
    /// </summary>
    public IEnumerator BlinkHighlight() {
        float infade = 1.0f;
        float waittime = 7.0f;
        float outfade = 5.0f;

        // Alpha is zeroed before the outlines are switched on, so they appear invisible rather
        // than at the previous alpha.
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.0f);
        foreach(Nation n in _sc.DME.Alliance.Nations) {
            n.outlinevisual.gameObject.SetActive(true);
            n.outlinevisual.enabled = true;
        }

        //pulsing
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.4f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.0f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.8f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.0f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.2f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.0f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.8f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.0f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.2f);
        yield return new WaitForSeconds(0.05f * Time.timeScale);
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 0.0f);

        //fade in
        float fadeinalpha = 0.0f;
        // Stepping by deltaTime / timeScale counts real time, so the fade-in takes about one real
        // second at any game speed.
        for(float i = 0; i < infade; i += (Time.deltaTime / Time.timeScale)) {
            fadeinalpha = i/infade;
            hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 fadeinalpha);
            yield return new WaitForEndOfFrame();
        }
        // After the fade-in, alpha is pinned to 1 and held for waittime, stepped in scaled time: 7
        // game seconds, about 2.3 real seconds at timescale 3.
        hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 1.0f);

        //wait
        for(float i = 0; i < waittime; i += Time.deltaTime) {
            yield return new WaitForEndOfFrame();
        }

        //fade out
        float fadeoutalpha = 0.0f;
        for(float i = 0; i < outfade; i += (Time.deltaTime / Time.timeScale)) {
            fadeoutalpha = i/outfade;
            hlmaterial.color = new Color(hlmaterial.color.r,
                                 hlmaterial.color.g,
                                 hlmaterial.color.b,
                                 1.0f - fadeoutalpha);
            yield return new WaitForEndOfFrame();
        }

        //now render blindly
        foreach(Nation n in _sc.DME.Alliance.Nations) {
            // Only the renderers are disabled; the outline objects stay active for the next blink.
            n.outlinevisual.enabled = false;
        }
        blinkisactive = false;

    }

    /// <summary>
    /// Overrides the countdown; a value of zero or less makes the next running Update call Act at
    /// once.
    /// </summary>
    public void SetActionDelay(float delay) {
        actionDelay = delay;
    }

    public AI.Subcommandante SC {
        get { return _sc; }
    }


    public bool IsRunning { get { return _running; } }
}
