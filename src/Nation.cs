/*
 * Runs one territory node on the map. It holds the owning alliance, health, a three-slot rocket
 * stock with a capacity, and it turns player or AI requests into timed actions. Each action method
 * sets a busy State and starts a coroutine that counts frame time and drives the buildprogress
 * bar. When the timer ends, the coroutine changes the stock or the ownership, returns the node to
 * State.active and raises NationUpdateEvent. All these coroutines poll one shared coroutineexit
 * flag, which CoroutineKiller raises briefly to cancel them. Capacity, timings and upgrade flags
 * come from CurrentTechTree, whose update events feed back into capacity and health. Reset puts
 * the node back to the snapshot taken in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using AI;

/// <summary>
/// Start expects these objects to exist: children named after this GameObject with the suffixes
/// _NV, _HL and _OL, a child called Rocketbase, a WriteFogAlpha component two parents up, and a
/// scene object named Player1Control.
/// </summary>
public class Nation : MonoBehaviour {
    private string _name;
    /// <summary>
    /// The node's current phase. Every action method sets a busy value when it starts and puts
    /// State.active back when it finishes. Other nodes read this value to decide whether they may
    /// expand into this one.
    /// </summary>
    public State currentstate;
    /// <summary>
    /// A null owner means neutral. Assign it through CurrentAlliance so that currentAllianceName
    /// stays in step and listeners get NationUpdateEvent.
    /// </summary>
    private Alliance _currentalliance = null;
    public Player currentPlayer;
    /// <summary>
    /// Expansion, targeting and unlock checks all compare this name rather than the alliance
    /// object.
    /// </summary>
    public Alliance.Name currentAllianceName;
    private TechTree _currentTechTree = null;

    /// <summary>
    /// Init replaces this start value with the tech tree's MaxHealth. RecieveDamage then lowers it
    /// by one per hit and never below zero.
    /// </summary>
    public int health = 10;
    /// <summary>
    /// Stock per rocket slot. Slot 0 is fired with the cruise upgrade flag, slot 1 with the IRBM
    /// flag and slot 2 with the ICBM flag. Launch code picks the slot by distance band.
    /// </summary>
    public int[] rocketAmount = new int[3];

    /// <summary>
    /// Upper bound on the sum of rocketAmount. Init and expansion set it, and RecalculateCapacity
    /// shrinks it as health drops.
    /// </summary>
    private int _maxRocketCapacity;

    // references
    public Renderer nationvisual;
	public Renderer highlightvisual;
	public Renderer outlinevisual;
    public Material outlinematerial;
	/// <summary>
	/// Palette read by slot index. Slot 0 is the normal look and slot 1 the destroyed look. Slot 2
	/// is the selection highlight, slot 3 the busy look and slot 4 the destroyed highlight. A
	/// successful expansion copies all five slots onto the captured node.
	/// </summary>
	public Material[] testmaterials;
	/// <summary>
	/// Land neighbours. The Neighbors property joins these with neighborsSeabridge.
	/// </summary>
	public Nation[] neighbors;
	public Nation[] neighborsSeabridge;
	public RocketBase rocketbase;
	public Progressbar buildprogress;
	private WriteFogAlpha fogofwarwriter;
	public GameObject therings;
	/// <summary>
	/// The ring object spawned by DisplayRings. Anything that removes the rings clears or destroys
	/// it.
	/// </summary>
	public GameObject currentRing;
	public GameObject warningparticle;
    public GameObject expander;
    /// <summary>
    /// The visual that ExpandToSub spawns while an expansion runs. It is destroyed on completion,
    /// on cancel and when this node dies.
    /// </summary>
    public GameObject currentExpander;

	// privates
	private bool coroutineexit;
    private int currentlyresearching = -1;  // set and reset in Research and ResearchSub; used by RecieveDamage

    /// <summary>
    /// The AI reads these counters through NumAttacksOverall and NumExpansionsOverall. Reset and
    /// the node's destruction set them back to zero.
    /// </summary>
    private int _numAttacksOverall;
    private int _numExpansionsOverall;

    // store setup
    private Vector3 _position;
    /// <summary>
    /// These fields are filled by SaveStartValues and read back by RestoreStartValues.
    /// </summary>
    private Material idlematerial;
    private Material[] startmaterials;
    private int[] startRocketAmount;
    private Alliance _gameStartAlliance;
    private Alliance.Name _startAllianceName;
    private State startstate;	

    /// <summary>
    /// Raised after every completed action, after damage, and on any write to CurrentAlliance.
    /// </summary>
    public event EventHandler NationUpdateEvent;

    // reset menu
    private Menuswitcher menuswitcher;

	/// <summary>
	/// Awake runs before any Start, so Position already holds the placed location when other
	/// scripts ask for it early.
	/// </summary>
	void Awake() {
        _position = transform.position;
	}

	/// <summary>
	/// All lookups must finish before SaveStartValues, because the snapshot reads nationvisual.
	/// </summary>
	void Start () {
		nationvisual = transform.Find(gameObject.name+"_NV").GetComponent<Renderer>();
		highlightvisual = transform.Find(gameObject.name+"_HL").GetComponent<Renderer>();
		outlinevisual = transform.Find(gameObject.name+"_OL").GetComponent<Renderer>();
		rocketbase = transform.Find("Rocketbase").GetComponent<RocketBase>();
		fogofwarwriter = transform.parent.parent.GetComponent<WriteFogAlpha>();
        currentPlayer = GameObject.Find("Player1Control").GetComponent<Player>();
        menuswitcher = Shell.Instance.Menuswitcher;

        // The snapshot holds whatever the inspector and earlier scripts set before this point,
        // including alliance and stock.
        SaveStartValues();
	}

    void SaveStartValues() {
        idlematerial = nationvisual.sharedMaterial;

        // The values are copied into new arrays so that later writes to testmaterials and
        // rocketAmount leave the snapshot alone. The Material objects themselves are shared
        // references, not copies.
        startmaterials = new Material[testmaterials.Length];
        for (int i = 0; i < testmaterials.Length; i++) {
            startmaterials[i] = testmaterials[i];
        }

        startRocketAmount = new int[rocketAmount.Length];
        for (int i = 0; i < rocketAmount.Length; i++) {
            startRocketAmount[i] = rocketAmount[i];
        }

        startstate = currentstate;
        _gameStartAlliance = _currentalliance;
        _startAllianceName = currentAllianceName;
    }

    /// <summary>
    /// This writes the backing field directly, so unlike the CurrentAlliance setter it raises no
    /// NationUpdateEvent.
    /// </summary>
    void RestoreStartValues() {
        // alliance
        _currentalliance = _gameStartAlliance;
        currentAllianceName = _startAllianceName;
        // state
        currentstate = startstate;
        // texturing on map
        RestoreTextures();
        // rockets and capacity
        RestoreRockets();
    }

    public void RestoreTextures() {
        // Builds a fresh array from the snapshot, then shows the idle material captured in
        // SaveStartValues.
        testmaterials = new Material[startmaterials.Length];
        for (int i = 0; i < startmaterials.Length; i++) {
            testmaterials[i] = startmaterials[i];
        }

        nationvisual.material = idlematerial;
    }

    public void RestoreRockets() {
        // Gives back the starting stock. Capacity is left as it was until Init or
        // RecalculateCapacity runs.
        rocketAmount = new int[startRocketAmount.Length];
        for (int i = 0; i < startRocketAmount.Length; i++) {
            rocketAmount[i] = startRocketAmount[i];
        }
    }

	/// <summary>
	/// Call this only once CurrentTechTree is usable, because health and capacity are read from it.
	/// Only active nodes show their counts and upgrade flags; every other state gets an all-zero
	/// display.
	/// </summary>
	public void Init() {
        health = CurrentTechTree.MaxHealth;
        _maxRocketCapacity = CurrentTechTree.MaxRocketCapacityStart;
        
        if ( currentstate == State.active ) {
            buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade, CurrentTechTree.Icbmupgrade,false,false, 0);
		} else {
			buildprogress.UpdateRocketCount(0,0,0,0,false,false,false,false,false,0);
		}
		UpdateMisslesDisplay();

	}

    // kills and resets
	public void Reset(bool isSoftReset) {
		// stop all coroutines
		StartCoroutine(CoroutineKiller());
		
		// set texture		
		highlightvisual.material = testmaterials[2];
		// The CoroutineKiller started above cancels any running action on its next frame. The
		// highlight gets the selection material but stays hidden, and the outline material is
		// dropped because the node has no owner.
		highlightvisual.enabled = false;
        outlinematerial = null; // this node has no owner

        // destroy any rings
        DestroyRings();
        // DestroyRings destroys the ring object but does not clear the field, so it is cleared
        // here.
        currentRing = null;
		
		// restore current state
		RestoreStartValues();

        _numAttacksOverall = 0;
        _numExpansionsOverall = 0;

        // if this is a hardreset, reset tech tree
        if (!isSoftReset)
        {
            // A hard reset swaps in a new tree through the setter, which moves the
            // TTNationUpdateEvent subscription over to it. A soft reset keeps the current tree and
            // its progress.
            CurrentTechTree = new TechTree();
            UpdateMisslesDisplay();
        }
	}

	/// <summary>
	/// Same test as CanBuildRockets: the stock must be strictly below capacity. With a capacity of
	/// 6, a stock of 5 passes and a stock of 6 fails. A capacity of 0 always fails.
	/// </summary>
	public bool CheckBuildCapacity() {
		int currentrockets = 0;
		for ( int i = 0; i < rocketAmount.Length; i ++ ) {
			currentrockets += rocketAmount[i];
		}
		
		if ( currentrockets < MaxRocketCapacity ) {
			return true;
		} 

		return false;
	}

	/// <summary>
	/// Checks reach without firing, using straight-line distance. Beyond 95 nothing can reach.
	/// Above 76 only an ICBM works, and only with Icbmupgrade. Above 52 any ICBM works. Above 35 an
	/// IRBM or an ICBM works. Above 10 any type works. At 10 or less nothing can fire. Example: a
	/// target 40 away with only cruise stock returns false.
	/// </summary>
	public bool CheckAttackPossibility(Vector3 target) {
		bool canlaunch = false;
        float dist = (target - transform.position).magnitude;
        if (dist > 95) {
            // cannot reach that far
        } else if (dist > 76) {
            if ( CurrentTechTree.Icbmupgrade == true && rocketAmount[2] > 0) {
				canlaunch = true;
			} 
        } else if (dist > 52) {
			if ( rocketAmount[2] > 0) {
				canlaunch = true;
			} 
		} else if (dist > 35) {
			if ( rocketAmount[1] > 0 ) {
				canlaunch = true;
			} else if ( rocketAmount[2] > 0) {
				canlaunch = true;
			}
		} else if ( dist > 10) {
            if (rocketAmount[0] > 0) {
                canlaunch = true;
            } else if ( rocketAmount[1] > 0 ) {
				canlaunch = true;
			} else if ( rocketAmount[2] > 0) {
				canlaunch = true;
			}
		}
		
		return canlaunch;
	}

	/// <summary>
	/// Nothing is checked here; callers are expected to have tested capacity and unlocks first, for
	/// example with CanBildRocketOfType.
	/// </summary>
	public void BuildRocket(Agent agent, int type) {
		currentstate = State.building;
		if ( CurrentTechTree.Blockvisibility == true ) buildprogress.Activate("build");
        // The dual build needs room for two rockets. With a capacity of 6, a stock of 4 gives 4 <
        // 5 and takes this branch; a stock of 5 falls through to the single build.
        if (type==0 && CurrentTechTree.Dualcruisebuild && rocketAmount[0]+rocketAmount[1]+rocketAmount[2]<MaxRocketCapacity-1)
        {
            // special rule for dual cruise attack upgrade: when building a crise missile, one can build two. This has no effect 2 cruises right away. But if there appears a build queue this should have an effect.
            rocketAmount[type]++;
            rocketAmount[type]++;
            // Both increments only feed this display call and are undone straight after. The
            // stored stock changes only when BuildRocketSub finishes.
            buildprogress.UpdateDualRocketCount(rocketAmount[0], rocketAmount[1], rocketAmount[2], MaxRocketCapacity, CurrentTechTree.Cruiseupgrade, CurrentTechTree.Irbmupgrade, CurrentTechTree.Icbmupgrade, true,false, type);
            rocketAmount[type]--;
            rocketAmount[type]-=1;
        }
        else
        {
            rocketAmount[type]++;
            // The same preview for a single rocket: the bar shows the count plus one, then the
            // count is put back.
            buildprogress.UpdateRocketCount(rocketAmount[0], rocketAmount[1], rocketAmount[2], MaxRocketCapacity, CurrentTechTree.Cruiseupgrade, CurrentTechTree.Irbmupgrade, CurrentTechTree.Icbmupgrade, true, false, type);
            rocketAmount[type]-=1;
        }			

		// start watying, difference for each type
		switch (type) {
			// Each slot has its own build time in the tech tree.
			case 0:
				StartCoroutine(BuildRocketSub(agent, CurrentTechTree.TimeToBuildCruise, type));
				break;
			case 1:
				StartCoroutine(BuildRocketSub(agent, CurrentTechTree.TimeToBuildIRBM, type));
				break;
			case 2:
				StartCoroutine(BuildRocketSub(agent, CurrentTechTree.TimeToBuildICBM, type));
				break; 
		}

		// Shows the busy material while the tech tree's Blockvisibility flag is set.
		UpdateBlockVisibility();
	}
	
	/// <summary>
	/// Adds scaled frame time until it reaches waitTime, checking coroutineexit once per frame. On
	/// cancel the stock stays as it was and a driving agent is told the act failed.
	/// </summary>
	IEnumerator BuildRocketSub(Agent agent, float waitTime, int type) {
		float waiting = 0;
		while (waiting<waitTime) {	
			waiting += Time.deltaTime;
			if (coroutineexit) {
                buildprogress.Deactivate();
                if (agent != null) agent.OnCurrentActFailed();
				yield break;
			}
			yield return new WaitForEndOfFrame();
            // The bar fraction is elapsed time over total time. For example, waitTime 4 and
            // waiting 1 give 0.25.
            if (CurrentTechTree.Blockvisibility == true) buildprogress.Updatepercentage(1f/waitTime*waiting);
		}
		
		rocketAmount[type]++;
        // The second cruise is added only if there is still room after the first. With a capacity
        // of 6 and a stock of 4, the first cruise makes 5, and 5 < 6 allows a second, giving 6.
        if (type == 0 && CurrentTechTree.Dualcruisebuild && rocketAmount[0] + rocketAmount[1] + rocketAmount[2] < MaxRocketCapacity)
        {
            // special rule for dual cruise attack upgrade: when building a crise missile, one can build two. This has no effect 2 cruises right away. But if there appears a build queue this should have an effect.
            rocketAmount[type]++;
        }
        // The normal look from slot 0 replaces the busy look.
        nationvisual.material = testmaterials[0];
		buildprogress.Deactivate();
		buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false,false, 0);
		currentstate = State.active;
        if (NationUpdateEvent != null) {
            NationUpdateEvent(this, new System.EventArgs());
        }
    }

	/// <summary>
	/// The bar is not activated here. The display call flags the slot being disarmed instead.
	/// </summary>
	public void DisarmRocket(Agent agent, int rocketType) {
		currentstate = State.destroying;
		buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false, true, rocketType);
		StartCoroutine(DisarmRocketSub(agent, CurrentTechTree.TimeToDestroy, rocketType));
		UpdateBlockVisibility();
	}
	
	IEnumerator DisarmRocketSub(Agent agent, float waitTime, int rocketType) {
		float waiting = 0;
		while (waiting<waitTime) {	
			waiting += Time.deltaTime;
			if (coroutineexit) {
				buildprogress.Deactivate();
                if (agent != null) agent.OnCurrentActFailed();
				yield break;
			}
			yield return new WaitForEndOfFrame();
            if (CurrentTechTree.Blockvisibility) buildprogress.Updatepercentage(1f/waitTime*waiting);
		}
		rocketAmount[rocketType]--;
		// The count is clamped so that disarming an empty slot still completes without going
		// negative.
		if (rocketAmount[rocketType]<0) rocketAmount[rocketType]=0;

		buildprogress.Deactivate();
		buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false, false,0);
		nationvisual.material = testmaterials[0];
		currentstate = State.active; 

        // The menu is told of the smaller arsenal only while the owning alliance's AI runs in
        // TowardsTrueEnding mode.
        if (CurrentAlliance.AI.CommandMode == Subcommandante.Mode.TowardsTrueEnding && menuswitcher != null) {
            menuswitcher.RegisterAlert(currentAllianceName.ToString().ToLower(), "null", Menuswitcher.AlertTypes.ArsenalReduction);
        }

        if (NationUpdateEvent != null) {
            NationUpdateEvent(this, new System.EventArgs());
        }
    }

	/// <summary>
	/// Does nothing when the target is not expandable; in that case the state stays unchanged and
	/// no agent callback happens.
	/// </summary>
	public void ExpandTo(Agent agent, Nation targetnation) {
		// new logic:
		// it is possible t expand into countries that are occupied by defeated alliances
		bool isexpandable = false;
		
		// Two kinds of target qualify. One is a neutral node that nobody is already taking. The
		// other is a destroyed node of another alliance that is not already being taken. Destroyed
		// nodes of the own alliance are refused.
		if (targetnation.currentAllianceName==Alliance.Name.neutral && targetnation.currentstate != State.getaquired) {
			isexpandable = true;
		} else if (targetnation.CurrentAlliance!=CurrentAlliance && targetnation.currentstate != State.getaquired) {
			if (targetnation.currentstate==State.destroyed) {
				isexpandable = true;		
			} 
		}
		
		if (isexpandable == true) {
			// Captured before the target's state is overwritten below. Destroyed targets take
			// three times as long, so a TimeToAquire of 5 becomes 15.
			bool wasdestroyed = targetnation.currentstate == State.destroyed;
			currentstate = State.aquiring;
			// Marking the target getaquired makes other ExpandTo calls refuse it while this one
			// runs.
			targetnation.currentstate = State.getaquired;
            if (CurrentTechTree.Blockvisibility == true) buildprogress.Activate("expand");

			if (wasdestroyed) {
                StartCoroutine(ExpandToSub(agent, CurrentTechTree.TimeToAquire*3, targetnation));
			} else {
                StartCoroutine(ExpandToSub(agent, CurrentTechTree.TimeToAquire, targetnation));
			}

			UpdateBlockVisibility();
		}
	}
	
	/// <summary>
	/// Runs on the expanding node but also writes the target's state, health, stock, palette and
	/// ownership.
	/// </summary>
	IEnumerator ExpandToSub(Agent agent, float waitTime, Nation target) {
        // The expander visual appears only when Blockvisibility is on.
        if (CurrentTechTree.Blockvisibility == true)
        {
            currentExpander = Instantiate(expander, transform.position, transform.rotation) as GameObject;
            currentExpander.GetComponent<ExpandSetup>().LookToCountry(target.transform.position);
        }

		float waiting = 0;
		while (waiting<waitTime) {	
			waiting += Time.deltaTime;
			if (coroutineexit) {
				buildprogress.Deactivate();
				if ( currentExpander ) Destroy ( currentExpander );
                if (agent != null) agent.OnCurrentActFailed();
				// On cancel the target goes back to destroyed with the destroyed highlight if it
				// has no health, and otherwise to idle.
				if ( target.health <= 0 ) {
                    target.currentstate = State.destroyed;
                    target.highlightvisual.material = testmaterials[4];
                    target.highlightvisual.enabled = true;
                } else {
					target.currentstate = State.idle;
				}
				yield break;
			}
			yield return new WaitForEndOfFrame();
            if (CurrentTechTree.Blockvisibility == true) buildprogress.Updatepercentage(1f/waitTime*waiting);
		}
		
		target.nationvisual.material = testmaterials[0];
		buildprogress.Deactivate();
		buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false,false, 0);
		if ( currentExpander ) Destroy ( currentExpander );
		// Health and capacity use this nation's tech tree values. A node taken from the destroyed
		// state gets half of each, so a MaxHealth of 10 gives 5.
		if ( target.health <= 0 ) {
			target.health = Mathf.RoundToInt(CurrentTechTree.MaxHealth/2f);
			target.MaxRocketCapacity = Mathf.RoundToInt(CurrentTechTree.MaxRocketCapacityStart/2f);
            target.highlightvisual.enabled = false;
        } else {
			target.health = CurrentTechTree.MaxHealth;
			target.MaxRocketCapacity = CurrentTechTree.MaxRocketCapacityStart;
		}
		// A captured node always starts with an empty stock.
		target.rocketAmount[0] = 0;
		target.rocketAmount[1] = 0;
		target.rocketAmount[2] = 0;
		target.currentstate = State.active;

        // Ownership moves by removing the target from its old alliance, unless it was neutral, and
        // then adding it to ours.
        if (target.currentAllianceName != Alliance.Name.neutral) {
            target.CurrentAlliance.LooseNation(target);
        }
        CurrentAlliance.AddNation(target);

        target.UpdateMisslesDisplay();
		target.buildprogress.UpdateRocketCount(target.rocketAmount[0],target.rocketAmount[1],target.rocketAmount[2],target.MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false, false, 0);

		nationvisual.material = testmaterials[0];
		
		// update materials/textures in target
		target.testmaterials[0] = testmaterials[0];
		target.testmaterials[1] = testmaterials[1];
		target.testmaterials[2] = testmaterials[2];
		target.testmaterials[3] = testmaterials[3];
        target.testmaterials[4] = testmaterials[4];
		
		currentstate = State.active;
		
        // A null agent marks a player-issued action. Only those actions reveal fog around the
        // captured node.
        if (agent == null) {
            fogofwarwriter.WriteAnArea(target.transform.position + target.transform.up * 5);
        }

        _numExpansionsOverall++;
        // Takes over our outline material and shows it on the target's outline.
        target.outlinematerial = outlinematerial; // take over the outline material
        target.outlinevisual.sharedMaterial = target.outlinematerial; // update visible outline material

        // Unlock checks run only for player-issued expansions, and each block handles one player
        // alliance with one continent. The continent is identified by the name of the target's
        // parent object. When every Nation under that parent now carries the player's alliance
        // name, the block sets the flag, shows the unlock menu and saves. The flag check stops the
        // block from firing a second time.
        if (agent == null) {
            if (currentPlayer.playeralliance == Alliance.Name.USA)
            {
                UnlockManager unlock = UnlockManager.Instance;
                if (!unlock.conqueredSouthAmerica && target.transform.parent.name == "02_Continent_SA")
                {
                    bool itisdone = true;
                    Nation[] nations = target.transform.parent.GetComponentsInChildren<Nation>();
                    foreach (Nation nat in nations)
                    {
                        if (nat.currentAllianceName != currentPlayer.playeralliance)
                        {
                            itisdone = false;
                        }
                    }

                    if (itisdone)
                    {
                        unlock.conqueredSouthAmerica = true;
                        StartCoroutine(menuswitcher.ShowUnlockMenu(Alliance.Name.Brasil));
                        unlock.SaveState();
                    }
                }
            }


            // The same continent check as above for a different alliance and continent.
            if (currentPlayer.playeralliance == Alliance.Name.WesternEurope)
            {
                UnlockManager unlock = UnlockManager.Instance;
                if (!unlock.conqueredAfrica && target.transform.parent.name == "04_Continent_AF")
                {
                    bool itisdone = true;
                    Nation[] nations = target.transform.parent.GetComponentsInChildren<Nation>();
                    foreach (Nation nat in nations)
                    {
                        if (nat.currentAllianceName != currentPlayer.playeralliance)
                        {
                            itisdone = false;
                        }
                    }

                    if (itisdone)
                    {
                        unlock.conqueredAfrica = true;
                        StartCoroutine(menuswitcher.ShowUnlockMenu(Alliance.Name.SouthAfrica));
                        unlock.SaveState();
                    }
                }
            }


            // The same continent check as above for a third alliance and continent.
            if (currentPlayer.playeralliance == Alliance.Name.NorthKorea)
            {
                UnlockManager unlock = UnlockManager.Instance;
                if (!unlock.conqueredOzeania && target.transform.parent.name == "07_Continent_OZ")
                {
                    bool itisdone = true;
                    Nation[] nations = target.transform.parent.GetComponentsInChildren<Nation>();
                    foreach (Nation nat in nations)
                    {
                        if (nat.currentAllianceName != currentPlayer.playeralliance)
                        {
                            itisdone = false;
                        }
                    }

                    if (itisdone)
                    {
                        unlock.conqueredOzeania = true;
                        StartCoroutine(menuswitcher.ShowUnlockMenu(Alliance.Name.Australia));
                        unlock.SaveState();
                    }
                }
            }
        }

        if (NationUpdateEvent != null) {
            NationUpdateEvent(this, new System.EventArgs());
        }
	}

	/// <summary>
	/// The branch is locked before the timer starts so it cannot be researched twice at once.
	/// currentlyresearching lets RecieveDamage release the lock if the node dies mid-research.
	/// </summary>
	public void Research(Agent agent, TechTree.Branches branch) {
		currentstate = State.researching;
		CurrentTechTree.LockBranch(branch);
        if (CurrentTechTree.Blockvisibility == true) buildprogress.Activate("research");
        currentlyresearching = (int)branch;
        StartCoroutine(ResearchSub(agent, CurrentTechTree.TimeToResearch, branch));
        UpdateBlockVisibility();
	}
	
	IEnumerator ResearchSub(Agent agent, float waitTime, TechTree.Branches branch) {
		float waiting = 0;
		while (waiting<waitTime) {	
			waiting += Time.deltaTime;
			if (coroutineexit) {
				buildprogress.Deactivate();
                if (agent != null) agent.OnCurrentActFailed();
				yield break;
			}
			yield return new WaitForEndOfFrame();
            if (CurrentTechTree.Blockvisibility == true) buildprogress.Updatepercentage(1f/waitTime*waiting);
		}

        if (agent == null && menuswitcher != null) {
            // The alert name is looked up with five entries per branch, using the level read
            // before UpdateResearch raises it. For example, branch 2 at level 1 reads entry 11.
            menuswitcher.RegisterAlert(menuswitcher.uglyhctechname[(int)branch*5+CurrentTechTree.GetLevel(branch)], "null", Menuswitcher.AlertTypes.ResearchCompleded);            
        }

        // The research takes effect only here, after the full wait; a cancelled run never reaches
        // this line.
        CurrentTechTree.UpdateResearch(branch);
		buildprogress.Deactivate();
		buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false,false, 0);
        currentlyresearching = -1;
		nationvisual.material = testmaterials[0];
		currentstate = State.active;

        if (NationUpdateEvent != null) {
            NationUpdateEvent(this, new System.EventArgs());
        }
    }

	/// <summary>
	/// Picks a slot by distance band, preferring the shortest-range type that has stock, then
	/// decrements it and adds a fixed amount per type to currentPlayer.totaldamage. Above 76,
	/// firing needs Icbmupgrade, an ICBM, and a distance below 98. Example: at distance 40 with no
	/// IRBM and 2 ICBMs, an ICBM is fired and 1 is left.
	/// </summary>
	public bool RequestRocketLaunch(Agent agent, Vector3 target, Nation targetNation) {
		bool isallowed = false;
        float dist = (target - transform.position).magnitude;

        if (dist > 76) {
            if (CurrentTechTree.Icbmupgrade && rocketAmount[2] > 0 && dist < 98f) {
                rocketbase.FireRocket(target, CurrentTechTree.Icbmupgrade, 2, this, targetNation);
                rocketAmount[2]--;
                currentPlayer.totaldamage += 9f;
                isallowed = true;
            }
        } else if (dist > 52) {
			if ( rocketAmount[2] > 0) {
                rocketbase.FireRocket(target, CurrentTechTree.Icbmupgrade, 2, this, targetNation);
                rocketAmount[2]--;
				currentPlayer.totaldamage += 9f;
				isallowed = true;
			} 
		} else if (dist > 35) {
			if ( rocketAmount[1] > 0 ) {
                rocketbase.FireRocket(target, CurrentTechTree.Irbmupgrade, 1, this, targetNation);
                rocketAmount[1]--;
				if ( CurrentTechTree.Irbmupgrade == true ) {
					currentPlayer.totaldamage += 14.1f;
				} else {
					currentPlayer.totaldamage += 4.7f;
				} 
				isallowed = true;
			} else if ( rocketAmount[2] > 0) {
                rocketbase.FireRocket(target, CurrentTechTree.Icbmupgrade, 2, this, targetNation);
                rocketAmount[2]--;
				currentPlayer.totaldamage += 9f;
				isallowed = true;
			}
		} else if (dist > 10) {
            if (rocketAmount[0] > 0) {
                rocketbase.FireRocket(target, CurrentTechTree.Cruiseupgrade, 0, this, targetNation);
                rocketAmount[0]--;
                currentPlayer.totaldamage += 0.85f;
                isallowed = true;
            } else if ( rocketAmount[1] > 0 ) {
                rocketbase.FireRocket(target, CurrentTechTree.Irbmupgrade, 1, this, targetNation);
                rocketAmount[1]--;
				if ( CurrentTechTree.Irbmupgrade == true ) {
					currentPlayer.totaldamage += 14.1f;
				} else {
					currentPlayer.totaldamage += 4.7f;
				} 
				isallowed = true;
			} else if ( rocketAmount[2] > 0) {
                rocketbase.FireRocket(target, CurrentTechTree.Icbmupgrade, 2, this, targetNation);
                rocketAmount[2]--;
				currentPlayer.totaldamage += 9f;
				isallowed = true;
			}
		}
			
		if (isallowed == true) {
            // A successful launch puts the node into a fixed cooldown of 30. A failed launch only
            // notifies the agent and leaves the state alone.
            _numAttacksOverall++;
            currentstate = State.cooldown;
            StartCoroutine(WaitAfterLaunch(agent, 30)); // we ignore the tech tree switch on this one
            UpdateBlockVisibility();
            buildprogress.UpdateRocketCount(rocketAmount[0], rocketAmount[1], rocketAmount[2], MaxRocketCapacity, CurrentTechTree.Cruiseupgrade, CurrentTechTree.Irbmupgrade, CurrentTechTree.Icbmupgrade, false, false, 0);

            if (CurrentTechTree.Blockvisibility == true) buildprogress.Activate("cooldown");
		} else {
            if (agent != null) agent.OnCurrentActFailed();
        }

        return isallowed;
	}

    /// <summary>
    /// Both cooldowns use this coroutine: 30 after an attack and 15 after an interception.
    /// </summary>
    IEnumerator WaitAfterLaunch(Agent agent, float waitTime) {
        float waiting = 0;
        while (waiting<waitTime) {	
			waiting += Time.deltaTime;
			if (coroutineexit) {
                buildprogress.Deactivate();
                if (agent != null) agent.OnCurrentActFailed();
                yield break;
			}
			yield return new WaitForEndOfFrame();
            if (CurrentTechTree.Blockvisibility == true) buildprogress.Updatepercentage(1f/waitTime*waiting);
		}
        buildprogress.Deactivate();
		buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false,false, 0);
        nationvisual.material = testmaterials[0];
        currentstate = State.active;
        if (NationUpdateEvent != null)
        {
            NationUpdateEvent(this, new System.EventArgs());
        }
    }

    /// <summary>
    /// Interceptors come out of the cruise slot. Flagging the weapon makes CheckForEnemyRocket and
    /// RequestQuickDefend skip it afterwards.
    /// </summary>
    public void RequestInterceptorLaunch(Agent agent, Weapon weapon) {
        if (rocketAmount[0] > 0) {
            rocketbase.FireInterceptRocket(weapon.InterceptTargetGO, CurrentTechTree.Cruiseupgrade);
            weapon.FlagForInterception();
            rocketAmount[0]--;
            currentstate = State.cooldown;
            StartCoroutine(WaitAfterLaunch(agent, 15));
            UpdateBlockVisibility();
            buildprogress.UpdateRocketCount(rocketAmount[0], rocketAmount[1], rocketAmount[2], MaxRocketCapacity, CurrentTechTree.Cruiseupgrade, CurrentTechTree.Irbmupgrade, CurrentTechTree.Icbmupgrade, false, false, 0);
            if (CurrentTechTree.Blockvisibility) buildprogress.Activate("cooldown");
        } else {
            if (agent != null) agent.OnCurrentActFailed();
        }
    }

	
	/// <summary>
	/// Shows or hides the missile display according to the tech tree's Displaymissiles flag.
	/// </summary>
	public void UpdateMisslesDisplay() {
		buildprogress.DisplayMissiles(CurrentTechTree.Displaymissiles);
	}

    /// <summary>
    /// Capacity scales with the share of health left, plus one, and never exceeds the starting
    /// maximum. Example: MaxRocketCapacityStart 6, MaxHealth 10 and health 4 give floor(2.4) + 1 =
    /// 3. At full health, floor(6) + 1 = 7 is capped to 6. Zero health gives zero capacity.
    /// </summary>
    void RecalculateCapacity() {
        // recalculate capacity for health
        if (health>0) {
            _maxRocketCapacity=Mathf.Min(CurrentTechTree.MaxRocketCapacityStart, Mathf.FloorToInt((float)CurrentTechTree.MaxRocketCapacityStart / (float)CurrentTechTree.MaxHealth * health) + 1);
        } else {
            _maxRocketCapacity = 0;
        }
        // Chop off rockets if necessary
        while (TotalRockets > MaxRocketCapacity && MaxRocketCapacity >0) {
            if (rocketAmount[2]>0) {
                rocketAmount[2]--;
            } else if (rocketAmount[1]>0) {
                rocketAmount[1]--;
            } else if (rocketAmount[0]>0) {
                rocketAmount[0]--;
            }
        }
        buildprogress.UpdateRocketCount(rocketAmount[0],rocketAmount[1],rocketAmount[2],MaxRocketCapacity, CurrentTechTree.Cruiseupgrade,CurrentTechTree.Irbmupgrade,CurrentTechTree.Icbmupgrade,false,false, 0);
        UpdateMisslesDisplay();
    }

	/// <summary>
	/// A destroyed node ignores further hits. Each other hit costs exactly one health point and
	/// recomputes capacity.
	/// </summary>
	public void RecieveDamage() {
		// lower health by 1, recalculate capacity
		if ( currentstate != State.destroyed ) {
			health = Mathf.Max(0,health - 1);
            RecalculateCapacity();
			
			if (health <= 0 ) {  // we are dead
                // research cleanup, have to do that here, since onTTUpdate works only for non-nation based TTs
                if (currentstate == State.researching && currentlyresearching >= 0) {
                    CurrentTechTree.ReleaseBranch(TechTree.GetBranchEnumByInt(currentlyresearching));
                    currentlyresearching = -1;
                }

                // set dead health
                currentstate = State.destroyed;
				nationvisual.material = testmaterials[1];

                _numAttacksOverall = 0;
                _numExpansionsOverall = 0;

                highlightvisual.material = testmaterials[4];
				highlightvisual.enabled = true;
                outlinematerial = null;
                outlinevisual.enabled = false;                

				if ( currentRing ) {
					DestroyRings();
				}

				if ( currentExpander ) {
					Destroy ( currentExpander );
				}

                // Removing the node from its alliance may leave that alliance empty. If it does
                // and a player controls the alliance, the end animation starts; for an AI alliance
                // the game-over check runs instead.
                if (CurrentAlliance != null) {
                    Alliance oldAlliance = CurrentAlliance;
                    CurrentAlliance.LooseNation(this);
                    // Check to see if we need to to end the game
                    if (oldAlliance.Nations.Count == 0) {
                        // End game, since no nations are left.
                        if (oldAlliance.AI.Wrapper.IsPlayer) {
                            // end game, call animation
                            StartCoroutine(menuswitcher.EndAnimation(false));
                        } else {
                            // delay game over for AI based defeats
                            GameOver.Instance.CheckForGameOver();
                        } 
                    }
                }
				
				// Cancels any action still running on this node, such as a build or a cooldown.
				StartCoroutine(CoroutineKiller());
			}

            if (NationUpdateEvent != null) {
                NationUpdateEvent(this, new System.EventArgs());
            }
        }
		
	}

	/// <summary>
	/// The alert and the warning particle appear only once menuswitcher has been found.
	/// </summary>
	public void RecieveAttackWarning(Weapon weapon) {
        // This will be called on prospective target nodes
        if (menuswitcher != null) {
            menuswitcher.RegisterAlert("null", "null", Menuswitcher.AlertTypes.ProspectiveImpact);
            if (warningparticle) {
                Instantiate(warningparticle, transform.position, transform.rotation);
            }
        }
    }

	/// <summary>
	/// Uses the selection material from slot 2.
	/// </summary>
	public void Select() {
		highlightvisual.material = testmaterials[2];
		highlightvisual.enabled = true;
	}

    // For AI:
    public string Name {
        get {
            return _name;
        }
        set {
            _name = value;
        }
    }

    /// <summary>
    /// True while the total stock is strictly below capacity.
    /// </summary>
    public bool CanBuildRockets {
        get {
            return rocketAmount.Sum() < MaxRocketCapacity;
        }
    }

    /// <summary>
    /// Slot 0 only needs free capacity. Slots 1 and 2 also need their unlock flag in the tech tree.
    /// Any other value returns false.
    /// </summary>
    public bool CanBildRocketOfType(Int32 rocketType) {
        if (CanBuildRockets) {
            bool canBuild = false;
            switch (rocketType) {
                case 0:
                    canBuild = true;
                    break;
                case 1:
                    canBuild = CurrentTechTree.Irbmunlock;
                    break;
                case 2:
                    canBuild = CurrentTechTree.Icbmunlock;
                    break;
                default:
                    canBuild = false;
                    break;
            }
            return canBuild;
        } else {
            return false;
        }
    }

    /// <summary>
    /// rocketType must be a valid index into rocketAmount, or the array access throws.
    /// </summary>
    public bool HasRocketOfType(Int32 rocketType) {
        return rocketAmount[rocketType] > 0;
    }

    public int TotalRockets {
        get {
            return rocketAmount.Sum();
        }
    }

    public int NumRocketsOfType(Int32 type) {
        return rocketAmount[type];
    }

    /// <summary>
    /// Returns a new list on every access, with land neighbours first and sea-bridge neighbours
    /// after them.
    /// </summary>
    public List<Nation> Neighbors {
        get {
            List<Nation> nbors = neighbors.ToList<Nation>();
            nbors.AddRange(neighborsSeabridge.ToList<Nation>());
            return nbors;
        } 
    }

    /// <summary>
    /// True if any neighbour is neutral and not being taken, or is destroyed. Unlike ExpandTo, this
    /// does not check the destroyed neighbour's alliance.
    /// </summary>
    public bool CanExpand {
        get {
            bool isexpandable = false;
            
            for (int i=0;i<Neighbors.Count;i++) {
                if (Neighbors[i].currentAllianceName==Alliance.Name.neutral && Neighbors[i].currentstate != State.getaquired) {
			        isexpandable = true;
		        } else if (Neighbors[i].currentstate==State.destroyed) {
			        isexpandable = true;		
		        }
            }
            

            return isexpandable;
	    }
    }

	//Actions & Misc
	public IEnumerator CoroutineKiller() {
		// The flag stays up for 0.2 seconds of scaled time. Every action coroutine polls it once
		// per frame, so a running action sees it on its next frame, and an action started within
		// that window is also cancelled.
		coroutineexit=true;
		yield return new WaitForSeconds(0.2f*Time.timeScale);
		coroutineexit=false;
	}

	/// <summary>
	/// Spawns the range rings. If the node has cruise stock, it also enables the target markers on
	/// enemy rockets and bombers within 42 units so they can be picked for interception.
	/// </summary>
	public void DisplayRings(bool regularattack) {
		currentRing = Instantiate(therings,transform.position,transform.rotation) as GameObject;
		ringadjuster ring = currentRing.GetComponent<ringadjuster>();
		   
		bool Icruise = false;
		if ( rocketAmount[0] > 0 ) Icruise = true;
		bool Iirbm = false;
		if ( rocketAmount[1] > 0 ) Iirbm = true;
		bool Iicbm = false;
		if ( rocketAmount[2] > 0 ) Iicbm = true;
		
		// The last argument is true when the rings are drawn for something other than a regular
		// attack.
		StartCoroutine(ring.DrawTheLines(Icruise, Iirbm, Iicbm, CurrentTechTree.Icbmupgrade, !regularattack));
        
		if ( rocketAmount[0] > 0 ) {
            // find target rockets:
            GameObject[] rockets = GameObject.FindGameObjectsWithTag("rocket");
            foreach (var go in rockets) {
                if ((go.transform.position - transform.position).magnitude < 42f) {
                    Rocket ro = go.GetComponent<Rocket>();
                    if (ro && ro.allianceName != currentAllianceName) {
                        GameObject target = go.transform.Find("GameObject/nuke/Target").gameObject;
                        target.collider.enabled = true;
                        target.renderer.enabled = true;
                    }
                }
            }

            // find target stealth bomber:
            GameObject[] bombers = GameObject.FindGameObjectsWithTag("air");
            foreach (var go in bombers) {
                if ((go.transform.position - transform.position).magnitude < 42f) {
                    // The object tagged air sits three levels below the object holding
                    // StealthBomber. Its marker is a sibling found under its parent.
                    StealthBomber stb = go.transform.parent.parent.parent.gameObject.GetComponent<StealthBomber>();
                    if (stb && stb.allianceName != currentAllianceName) {
                        GameObject target = go.transform.parent.Find("Target").gameObject;
                        if (target!=null) {
                            target.collider.enabled = true;
                            target.renderer.enabled = true;
                        }
                    }
                }
            }
            
        }
	}

    /// <summary>
    /// Uses the same 42-unit radius as DisplayRings. It also skips targets already flagged for
    /// interception and cloaked bombers, and it needs cruise stock.
    /// </summary>
    public bool CheckForEnemyRocket() {
        if (HasRocketOfType(0)) {
            // find target rockets:
            GameObject[] rockets = GameObject.FindGameObjectsWithTag("rocket");
            foreach (var go in rockets) {
                if ((go.transform.position - transform.position).magnitude < 42f) {
                    Rocket ro = go.GetComponent<Rocket>();
                    if (ro && !ro.IsFlaggedForInterception && ro.allianceName != currentAllianceName) {
                        return true;
                    }
                }
            }

            // find target stealth bomber:
            GameObject[] bombers = GameObject.FindGameObjectsWithTag("air");
            foreach (var go in bombers) {
                if ((go.transform.position - transform.position).magnitude < 42f) {
                    StealthBomber stb = go.transform.parent.parent.parent.gameObject.GetComponent<StealthBomber>();
                    if (stb && !stb.IsFlaggedForInterception  && stb.allianceName != currentAllianceName && !stb.cloacked) { // dont shot cloaked bombers
                        return true;
                    }
                }
            }
            return false;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Uses the filter of CheckForEnemyRocket and picks the closest match. Without cruise stock it
    /// does nothing.
    /// </summary>
    public void RequestQuickDefend() {
        float closestDist = float.PositiveInfinity;
        GameObject closestTarget = null;
        if (HasRocketOfType(0)) {
            // find target rockets:
            GameObject[] rockets = GameObject.FindGameObjectsWithTag("rocket");
            foreach (var go in rockets) {
                if ((go.transform.position - transform.position).magnitude < 42f) {
                    Rocket ro = go.GetComponent<Rocket>();
                    if (ro && !ro.IsFlaggedForInterception && ro.allianceName != currentAllianceName) {
                        if ((go.transform.position - transform.position).magnitude < closestDist) {
                            closestTarget = go;
                            closestDist = (go.transform.position - transform.position).magnitude;
                        }
                    }
                }
            }

            // find target stealth bomber:
            GameObject[] bombers = GameObject.FindGameObjectsWithTag("air");
            foreach (var go in bombers) {
                if ((go.transform.position - transform.position).magnitude < 42f) {
                    StealthBomber stb = go.transform.parent.parent.parent.gameObject.GetComponent<StealthBomber>();
                    if (stb && !stb.IsFlaggedForInterception  && stb.allianceName != currentAllianceName && !stb.cloacked) { // dont shot cloaked bombers
                        if ((go.transform.position - transform.position).magnitude < closestDist) {
                            // For bombers the root object is kept, so the Weapon lookup below runs
                            // on the object that holds StealthBomber.
                            closestTarget = go.transform.parent.parent.parent.gameObject;
                            closestDist = (go.transform.position - transform.position).magnitude;
                        }
                    }
                }
            }

            if (closestTarget != null) {
                // Passes no agent, so a failed interception notifies nobody.
                RequestInterceptorLaunch(null, closestTarget.GetComponent<Weapon>());
            } else {
                Debug.Log("there are no more rockets to defend against");
            }
        }
    }


	/// <summary>
	/// Sets the normal slot 0 and the busy slot 3, then shows the normal look.
	/// </summary>
	public void ApplyColors(Material normal,Material hurt, Material busy) {
		testmaterials[0] = normal;
		
		testmaterials[3] = busy;
		nationvisual.material = testmaterials[0];
	}
	
	
	/// <summary>
	/// Hides every rocket and bomber marker in the scene, whatever its owner or distance.
	/// </summary>
	public void DestroyRings() {
		if ( currentRing ) {
			Destroy(currentRing);
		}

        GameObject[] rockets = GameObject.FindGameObjectsWithTag("rocket");
        foreach (var go in rockets) {
            Rocket ro = go.GetComponent<Rocket>();
            if (ro) {
                GameObject target = go.transform.Find("GameObject/nuke/Target").gameObject;
                target.collider.enabled = false;
                target.renderer.enabled = false;
            }
        }

        GameObject[] bombers = GameObject.FindGameObjectsWithTag("air");
        foreach (var go in bombers) {
            GameObject target = go.transform.parent.Find("Target").gameObject;
            target.collider.enabled = false;
            target.renderer.enabled = false;
        }
	}
	

	/// <summary>
	/// Hides this node's own highlight and lights up each neighbour that passes the CanExpand test.
	/// Returns whether any neighbour qualified.
	/// </summary>
	public bool HighlightNeighbors() {
		bool isexpandable = false;
		highlightvisual.enabled = false;
		for (int i=0;i<Neighbors.Count;i++) {
			// it is possible t expand into countries that are either neutral or occupied by a destroyed alliance
			if (Neighbors[i].currentAllianceName==Alliance.Name.neutral && Neighbors[i].currentstate != State.getaquired) {
                Neighbors[i].highlightvisual.material = testmaterials[2];
				Neighbors[i].highlightvisual.enabled = true;
				isexpandable = true;
			} else if (Neighbors[i].currentstate==State.destroyed) {
                Neighbors[i].highlightvisual.material = testmaterials[2];
				Neighbors[i].highlightvisual.enabled = true;
				isexpandable = true;		
			} 
		}
		return isexpandable;
	}

	
	/// <summary>
	/// Destroyed neighbours keep a visible highlight but switch to the destroyed material in slot
	/// 4.
	/// </summary>
	public void DeselectWithNeighbors() {
		highlightvisual.enabled = false;
		for (int i=0;i<Neighbors.Count;i++) {
			if (Neighbors[i].currentstate != State.destroyed) {
                Neighbors[i].highlightvisual.enabled = false;
			} else {
                Neighbors[i].highlightvisual.material = testmaterials[4];
			}
		}
	}
    

    // alliances
    public Alliance CurrentAlliance {
        get {
            return _currentalliance;
        }
        // Keeps currentAllianceName in step, using neutral for null, and notifies listeners.
        set {
            _currentalliance = value;

            if (_currentalliance == null) {
                currentAllianceName = Alliance.Name.neutral;
            } else {
                currentAllianceName = _currentalliance.AllianceName;
            }

            if (NationUpdateEvent != null) {
                NationUpdateEvent(this, new System.EventArgs());
            }
        }
    }


    /// <summary>
    /// A node with no alliance lazily gets its own tree. An owned node returns whatever was
    /// assigned, which can be null.
    /// </summary>
    public TechTree CurrentTechTree {
        get {
            if (CurrentAlliance == null && _currentTechTree == null) {
                // This writes the field directly, so the lazily created tree gets no
                // OnTechTreeUpdate subscription.
                _currentTechTree = new TechTree();
            }
            return _currentTechTree;
        }
        // Moves the update subscription from the old tree to the new one, so this node only reacts
        // to events from its current tree.
        set {
            // unsubsribe from previous tech tree
            if (_currentTechTree != null) {
                _currentTechTree.TTNationUpdateEvent -= OnTechTreeUpdate;
            }
            _currentTechTree = value;
            // subscribe to current tech tree
            if (_currentTechTree != null) {
                _currentTechTree.TTNationUpdateEvent += OnTechTreeUpdate;
            }
        }
    }


    /// <summary>
    /// Reacts to tree-wide changes with node-level effects: recomputing capacity, scaling up
    /// health, or refreshing the busy look.
    /// </summary>
    protected void OnTechTreeUpdate(object sender, TTNationUpdateArgs args) {
        switch (args.UpdateType) {
            case TechTree.TTNationUpdateTypes.RECALCUTLATE_CAPACITY:
                RecalculateCapacity();
                break;
            case TechTree.TTNationUpdateTypes.INCREASE_MAX_HEALTH:
                // Health grows by half and is capped at the new maximum. For example, 4 becomes 6.
                health = Mathf.Min(Mathf.RoundToInt(health*1.5f), CurrentTechTree.MaxHealth);
                break;
            case TechTree.TTNationUpdateTypes.UPDATE_BLOCK_VISIBLITY:
                // Block visibility is handled in UpdateBlockvisiblity();
                if (!(currentstate == State.active || currentstate == State.idle || currentstate == State.destroyed)) UpdateBlockVisibility();
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// ExpandToSub sets this on captured nodes. The setter does not trim the stock;
    /// RecalculateCapacity does that.
    /// </summary>
    public int MaxRocketCapacity {
        get {
            return _maxRocketCapacity;
        }
        set {
            _maxRocketCapacity = value;
        }
    }

    /// <summary>
    /// This only ever switches the busy look on. The action coroutines switch it back to slot 0
    /// when they finish.
    /// </summary>
    public void UpdateBlockVisibility() {
		if ( CurrentTechTree.Blockvisibility == true ) {
			nationvisual.material = testmaterials[3];
		}
	}

    public int NumAttacksOverall {
        get {
            return _numAttacksOverall;
        }
    }

    public int NumExpansionsOverall {
        get {
            return _numExpansionsOverall;
        }
    }

    /// <summary>
    /// The action methods set building, researching, aquiring, destroying and cooldown, and the
    /// target of an expansion is set to getaquired. RecieveDamage sets destroyed, and a cancelled
    /// expansion can put its target back to idle.
    /// </summary>
    public enum State {
        idle,
        active,
        building,
        researching,
        aquiring,
        destroying,
        getaquired,
        destroyed,
        cooldown // usually after attacking
    }

    /// <summary>
    /// Holds the placed position captured in Awake unless another script overwrites it.
    /// </summary>
    public Vector3 Position {
        get {
            return _position;
        }
        set { _position = value; }
    }

    /// <summary>
    /// The alliance name from the Start snapshot, which Reset restores.
    /// </summary>
    public Alliance.Name StartAllianceName {
        get {
            return _startAllianceName;
        }
    }
}
