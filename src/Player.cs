using System;
using System.Linq;
using tk2dRuntime.TileMap;
using UnityEngine;
using AI;

public class Player : MonoBehaviour
{

	#region MemberVariables
	/// <summary>
	/// While true, Update skips its whole body, so totaltime, input handling and the tutorial timer
	/// all stand still.
	/// </summary>
	private bool paused = false;
    public Material playermats;
    public Alliance.Name playeralliance;
    public Nation selectednation;
    public Nation secondnation;
    /// <summary>
    /// Set by the radial Select* methods. While it is true, the next Update skips release handling
    /// and then clears it, so the release that pressed the menu button is not also read as a target
    /// pick.
    /// </summary>
    public bool sameframe = false;
    /// <summary>
    /// Current mode of the input state machine. Update's release switch branches on it, and
    /// CleanUpRequest or a finished action puts it back to none.
    /// </summary>
    public Command selectedcommand;
    public Transform fingeranimator;
    public Animation fingeranimation;
    public Animation firststrikeanimation;
    public Animation superanimation;
    public Transform radialmenu;   
    /// <summary>
    /// Set when a target release arrives while the matching targeting animation is still playing.
    /// The action is then not carried out, the ready state stays, and the next press treats a hit
    /// on an "atkcom" collider as a sphere disable instead of fresh feedback.
    /// </summary>
    public bool castisbufered = false;
    /// <summary>
    /// Each release in any of the three ready-targeting states disables all three spheres,
    /// whichever weapon was chosen.
    /// </summary>
    public Collider attacksphere;
    public Collider firststrikesphere;
    public Collider supersphere;
    public radialmaster radialscript;
    private Menuswitcher menuswitcher;
    public LookUpTextureColor colorLook;
    public Renderer fogofwarmesh;
    /// <summary>
    /// Their OnClickUIItem events are routed to OnTK2DClick while this component is enabled.
    /// </summary>
    public tk2dUIItem[] wiredButtons;
    public SoundMachine sm;
    /// <summary>
    /// Counts Updates during the tutorial phase; the tutorial checks run only when it is a multiple
    /// of 10.
    /// </summary>
    public int framecounter = 0;
    public bool tutorialsaredone = false;
    /// <summary>
    /// Scaled game seconds since the tutorial phase began, compared against the 2, 30 and 60 second
    /// brackets.
    /// </summary>
    public float timecounter = 0f;
    public bool bracket1done = false;
    public bool bracket2done = false;
    public bool bracket3done = false;
    public bool firsttimefirststrike = false;
    /// <summary>
    /// While true, both the release and the press handling in Update are skipped.
    /// </summary>
    public bool draged = false;
    /// <summary>
    /// Source of tech tree, first strike, superweapon and rocket count data. Reset(false) sets it
    /// to null, after which any menu or strike path would fail until it is assigned again.
    /// </summary>
    private AI.Subcommandante _assignedAI;

    private float timebevorepause = 1f;
    private AIGame aiGame;
    /// <summary>
    /// Accumulates scaled time only while unpaused; Reset zeroes it.
    /// </summary>
    public float totaltime = 0f;
    public float totaldamage = 0;

    /// <summary>
    /// The FirstStrikeController found in Start. It shows the cooldown bar after a first strike and
    /// re-enables its button when a first strike is cancelled on an own nation.
    /// </summary>
    private IHUDButton hudButton;
	#endregion
	
	/// <summary>
	/// Raised when the menu opens, with UserCommand set to selected, and after a completed action,
	/// with UserCommand set to none. Several cancel paths, such as clicking an own nation while
	/// aiming an attack or a failed expand, do not raise it.
	/// </summary>
	public event EventHandler UserInteractionEvent;

	/// <summary>
	/// Takes shared references from the Shell singleton and registers this object's Player
	/// component with the AIGame instance. It needs an object named exactly "Do_NewFirstStrike_"
	/// that carries a FirstStrikeController to exist at start.
	/// </summary>
	private void Start()
    {   
        menuswitcher = Shell.Instance.Menuswitcher;
		
		aiGame = AIGame.Instance;
		aiGame.RegisterPlayer(GetComponent<Player>());

		hudButton = GameObject.Find ("Do_NewFirstStrike_").GetComponent<FirstStrikeController>();
	    radialscript = Shell.Instance.Radialmaster;
        radialmenu = Shell.Instance.Radialmenu.transform;
    }

	#region UbiquitousCalls

	/// <summary>
	/// Each enable adds the handler once per wired button.
	/// </summary>
	private void OnEnable ()
	{
		foreach (tk2dUIItem item in wiredButtons) 
		{
			item.OnClickUIItem += OnTK2DClick;
		}
	}
	
	/// <summary>
	/// Removing the handler here keeps a single subscription per button across disable and enable
	/// cycles, so a click is never handled twice.
	/// </summary>
	private void OnDisable ()
	{
		foreach (tk2dUIItem item in wiredButtons) 
		{
			item.OnClickUIItem -= OnTK2DClick;
		}
	}
    
	#endregion

    private void Update()
    {
		if(!paused)
		{
            totaltime += Time.deltaTime;
            // Release handling runs only when the left button comes up outside a drag and outside
            // the one Update in which sameframe is set.
            if (Input.GetKeyUp(KeyCode.Mouse0) && !draged && !sameframe)
            {
                // A release whose first touch is still moving counts as a swipe, not a pick. All
                // three targeting animations are cancelled, the buffer is cleared, and the return
                // leaves Update at once, skipping the press handling and the tutorial step for
                // this frame.
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        attacksphere.enabled = false;
                        fingeranimation.Play("nothing");
                        // Dividing by timeScale keeps the clip at a steady real-time rate while
                        // game time is slowed. At timeScale 0.25 the speed becomes 6, so the clip
                        // still plays 1.5 times faster than its authored length in real seconds.
                        fingeranimation["nothing"].speed = 1.5f / Time.timeScale;

                        firststrikesphere.enabled = false;
                        firststrikeanimation.Play("nothing2");
                        firststrikeanimation["nothing2"].speed = 1.5f / Time.timeScale;

                        supersphere.enabled = false;
                        superanimation.Play("nothing4");
                        superanimation["nothing4"].speed = 1.5f / Time.timeScale;

                        castisbufered = false;
                        return;
                    }
                }

                // The release meaning depends on the current mode: open a menu, retarget or
                // cancel, fire, expand, or nothing.
                switch (selectedcommand)
                {

                    // The nation under the cursor is found by colour lookup, not by physics. Only
                    // a nation of the player's own alliance in the active state opens the menu;
                    // any other result leaves the state at none.
                    case Command.none:
                        selectednation = null;
                        selectednation = colorLook.MakeColorCast(Input.mousePosition);
                        if (selectednation != null && selectednation.currentAllianceName == playeralliance && selectednation.currentstate == Nation.State.active)
                        {

                            // These flags decide which radial entries StartMenu offers. Attack and
                            // destroy both need at least one rocket, expand and build come from
                            // the nation itself, and the last five arguments come from the tech
                            // tree unlocks and upgrades.
                            bool canAttack = false;
                            canAttack = (selectednation.TotalRockets > 0) ? true : false;
                            bool canFirstStrike = false;
                            bool enemy_rocket_present = false;
                            enemy_rocket_present = selectednation.CheckForEnemyRocket();
                            bool canExpand = false;
                            canExpand = selectednation.CanExpand;
                            bool canBuild = false;
                            canBuild = selectednation.CanBuildRockets;
                            bool canResearch = false;

                            canResearch = CanResearch;

                            canResearch = true;
                            bool canDestroy = false;
                            canDestroy = selectednation.TotalRockets > 0;
                            // The menu is put at the nation, turned to face the world origin, then
                            // moved 2 units back along its local z axis, which places it 2 units
                            // farther from the origin than the nation.
                            radialmenu.position = selectednation.transform.position;
                            radialmenu.LookAt(Vector3.zero);
                               
                            radialmenu.Translate(0f, 0f, -2f);
                            radialscript.StartMenu(canAttack, canFirstStrike, enemy_rocket_present, canBuild, canExpand, canResearch, canDestroy, true, _assignedAI.TechTree.Irbmunlock, _assignedAI.TechTree.Icbmunlock, _assignedAI.TechTree.Cruiseupgrade, _assignedAI.TechTree.Irbmupgrade, _assignedAI.TechTree.Icbmupgrade);
                            selectednation.Select();
                            Shell.Instance.Menuswitcher.DisableFastPlay();
						    // Game time slows to the tech tree's menu scale while the menu is
						    // open. fixedDeltaTime follows as 0.02 times the scale, so with a
						    // scale of 0.2 it becomes 0.004 and the number of physics steps per
						    // real second does not change.
						    Time.timeScale = _assignedAI.TechTree.TimeScaleInMenu;
						    Time.fixedDeltaTime = Time.timeScale*0.02f;
                            selectedcommand = Command.selected;


							if(UserInteractionEvent != null)
							{
								UserInteractionEventArgs args = new UserInteractionEventArgs();
								args.UserCommand = selectedcommand;
								UserInteractionEvent(this, args);
							}

                        }
                        break;
                    case Command.selected:
                        CheckReselection();
                        break;
                    // Aiming an attack. A raycast hit on a "rotarg"-tagged collider means an
                    // interceptor shot at that weapon; otherwise the release is read against the
                    // colour map.
                    case Command.readyattack:
                        attacksphere.enabled = false;
                        firststrikesphere.enabled = false;
                        supersphere.enabled = false;
                        RaycastHit hit;
                        Camera cam = Camera.main;
                        Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit);
                        if (hit.collider && hit.collider.gameObject.tag == "rotarg")
                        {

                            // The Weapon is taken from the collider's great-grandparent, so
                            // "rotarg" colliders must sit exactly three levels below the object
                            // that holds the Weapon.
                            selectednation.RequestInterceptorLaunch(null, hit.collider.transform.parent.parent.parent.gameObject.GetComponent<Weapon>());
                            selectednation.DeselectWithNeighbors();
                            selectednation.DestroyRings();
                            selectedcommand = Command.none;
                            radialscript.DisableMenu();
                            Shell.Instance.Menuswitcher.DisableFastPlay();
                            Time.timeScale = 1f;
						    Time.fixedDeltaTime = Time.timeScale*0.02f;
                            fingeranimation.Play("nothing");
                            fingeranimation["nothing"].speed = 1.5f / Time.timeScale;

                            if(UserInteractionEvent != null)
                            {
								UserInteractionEventArgs args = new UserInteractionEventArgs();
								args.UserCommand = selectedcommand;
								UserInteractionEvent(this, args);
                            }

                        }
                        else
                        {

                            // Used both to cancel on an own nation and to name the rocket's
                            // target; it is null when the cursor is over no nation.
                            Nation targetnation = colorLook.MakeColorCast(Input.mousePosition);

                            // Releasing on any own-alliance nation cancels the attack without
                            // firing and without raising the event.
                            if ((targetnation != null)&&(targetnation.currentAllianceName == playeralliance))
                            {
                                selectednation.DeselectWithNeighbors();
                                selectednation.DestroyRings();
                                selectednation = null;
                                radialscript.DisableMenu();
                                selectedcommand = Command.none;
                                Shell.Instance.Menuswitcher.DisableFastPlay();
                                Time.timeScale = 1f;
								Time.fixedDeltaTime = Time.timeScale*0.02f;
                                fingeranimation.Play("nothing");
                                fingeranimation["nothing"].speed = 1.5f / Time.timeScale;
                            }
                            else if (fingeranimation.isPlaying)
                            {
                                castisbufered = true;
							}
							else
							{
								castisbufered = false;
								attacksphere.enabled = false;
								fingeranimation.Play("nothing");
								fingeranimation["nothing"].speed = 1.5f / Time.timeScale;

								// The rocket is sent to the raycast point together with
								// targetnation, which may be null.
								selectednation.RequestRocketLaunch(null, hit.point, targetnation);
								
								selectednation.DeselectWithNeighbors();
								selectednation.DestroyRings();
								radialscript.DisableMenu();
								selectedcommand = Command.none;
								Shell.Instance.Menuswitcher.DisableFastPlay();
								Time.timeScale = 1f;
								Time.fixedDeltaTime = Time.timeScale*0.02f;
								
								// Any completed launch puts the game's command mode back to
								// Standard.
								if(aiGame.GameCommandMode != AIGame.Mode.Standard) 
								{
									aiGame.ChangeToStandardMode();
                                }
                                if(UserInteractionEvent != null)
                                {
									UserInteractionEventArgs args = new UserInteractionEventArgs();
									args.UserCommand = selectedcommand;
									UserInteractionEvent(this, args);
                                }
							}
                        }
							
                        break;
                    // Aiming a first strike. An enemy nation fires, an own nation cancels, and
                    // empty space still fires with a null target nation, unlike the superweapon
                    // branch.
                    case Command.readyfirststrike:
                        attacksphere.enabled = false;
                        firststrikesphere.enabled = false;
                        supersphere.enabled = false;
                        RaycastHit hit2;
                        Camera cam2 = Camera.mainCamera;
                        Physics.Raycast(cam2.ScreenPointToRay(Input.mousePosition), out hit2);

                        Nation targetnation2 = colorLook.MakeColorCast(Input.mousePosition);


                        if (targetnation2 != null)
                        {
                            if (targetnation2.currentAllianceName != playeralliance)
                            {

                                if (firststrikeanimation.isPlaying)
                                {
                                    castisbufered = true;
                                }
                                else
                                {
                                    castisbufered = false;
                                    firststrikesphere.enabled = false;
                                    firststrikeanimation.Play("nothing2");
                                    firststrikeanimation["nothing2"].speed = 1.5f / Time.timeScale;
                                    // The strike is requested through the assigned AI rather than
                                    // the selected nation, so it does not need a selected nation;
                                    // the later deselect is guarded for that reason.
                                    _assignedAI.RequestFirstStrike(hit2.point, targetnation2, menuswitcher, false);
                                    // Starts the HUD cooldown display for the length given by
                                    // AISettings.HUD_FIRSTSTRIKE_COOLDOWN.
                                    hudButton.ShowProgressBar(AISettings.HUD_FIRSTSTRIKE_COOLDOWN);


                                    if (aiGame.GameCommandMode != AIGame.Mode.Standard)
                                    {
                                        aiGame.ChangeToStandardMode();
                                    }

                                    if (selectednation)
                                    {
                                        selectednation.DeselectWithNeighbors();
                                        selectednation.DestroyRings();
                                    }

                                    radialscript.DisableMenu();
                                    selectedcommand = Command.none;
                                    Shell.Instance.Menuswitcher.DisableFastPlay();
                                    Time.timeScale = 1f;
                                    Time.fixedDeltaTime = Time.timeScale * 0.02f;

                                    if (UserInteractionEvent != null)
                                    {
                                        UserInteractionEventArgs args = new UserInteractionEventArgs();
                                        args.UserCommand = selectedcommand;
                                        UserInteractionEvent(this, args);
                                    }
                                }
                            }
                            else
                            {

                                // Cancelling on an own nation hands the first strike button back
                                // through EnableButton and raises no event.
                                castisbufered = false;
                                firststrikesphere.enabled = false;
                                firststrikeanimation.Play("nothing2");
                                firststrikeanimation["nothing2"].speed = 1.5f / Time.timeScale;
                                hudButton.EnableButton();

                                if (selectednation)
                                {
                                    selectednation.DeselectWithNeighbors();
                                    selectednation.DestroyRings();
                                    selectednation = null;
                                }

                                radialscript.DisableMenu();
                                selectedcommand = Command.none;
                                Shell.Instance.Menuswitcher.DisableFastPlay();
                                Time.timeScale = 1f;
                                Time.fixedDeltaTime = Time.timeScale * 0.02f;
                            }
                        }
                        else if (firststrikeanimation.isPlaying)
                        {
                            castisbufered = true;
                        }
                        else
                        {
                            castisbufered = false;
                            firststrikesphere.enabled = false;
                            firststrikeanimation.Play("nothing2");
                            firststrikeanimation["nothing2"].speed = 1.5f / Time.timeScale;

                            _assignedAI.RequestFirstStrike(hit2.point, targetnation2, menuswitcher, false);
                            hudButton.ShowProgressBar(AISettings.HUD_FIRSTSTRIKE_COOLDOWN);

                            if (aiGame.GameCommandMode != AIGame.Mode.Standard)
                            {
                                aiGame.ChangeToStandardMode();
                            }

                            if (selectednation)
                            {
                                selectednation.DeselectWithNeighbors();
                                selectednation.DestroyRings();
                            }

                            radialscript.DisableMenu();
                            selectedcommand = Command.none;
                            Shell.Instance.Menuswitcher.DisableFastPlay();
                            Time.timeScale = 1f;
							Time.fixedDeltaTime = Time.timeScale*0.02f;

							if(UserInteractionEvent != null)
                            {
								UserInteractionEventArgs args = new UserInteractionEventArgs();
								args.UserCommand = selectedcommand;
								UserInteractionEvent(this, args);
							}
                        }
                        break;
                    // Aiming the superweapon. Only an enemy nation uses it, by a request plus
                    // ConfirmSuperWeaponUse. An own nation or empty space ends in
                    // AbortSuperWeaponUse instead.
                    case Command.readysuperweapon:
                        attacksphere.enabled = false;
                        firststrikesphere.enabled = false;
                        supersphere.enabled = false;
                        RaycastHit hit3;
                        Camera cam3 = Camera.mainCamera;
                        Physics.Raycast(cam3.ScreenPointToRay(Input.mousePosition), out hit3);

                        Nation targetnation3 = colorLook.MakeColorCast(Input.mousePosition);

                        if (targetnation3 != null)
                        {
                            if (targetnation3.currentAllianceName != playeralliance)
                            {

                                if (superanimation.isPlaying)
                                {
                                    castisbufered = true;
                                }
                                else
                                {
                                    castisbufered = false;
                                    supersphere.enabled = false;
                                    superanimation.Play("nothing4");
                                    superanimation["nothing4"].speed = 1.5f / Time.timeScale;

                                    _assignedAI.RequestSuperWeapon(hit3.point, targetnation3, menuswitcher);
                                    _assignedAI.DME.Alliance.SuperWeaponManager.ConfirmSuperWeaponUse();

                                    if (aiGame.GameCommandMode != AIGame.Mode.Standard)
                                    {
                                        aiGame.ChangeToStandardMode();
                                    }

                                    if (selectednation)
                                    {
                                        selectednation.DeselectWithNeighbors();
                                        selectednation.DestroyRings();
                                    }

                                    radialscript.DisableMenu();
                                    selectedcommand = Command.none;
                                    Shell.Instance.Menuswitcher.DisableFastPlay();
                                    Time.timeScale = 1f;
                                    Time.fixedDeltaTime = Time.timeScale * 0.02f;

                                    if (UserInteractionEvent != null)
                                    {
                                        UserInteractionEventArgs args = new UserInteractionEventArgs();
                                        args.UserCommand = selectedcommand;
                                        UserInteractionEvent(this, args);
                                    }

                                }
                            }
                            else
                            {

                                castisbufered = false;
                                supersphere.enabled = false;
                                superanimation.Play("nothing4");
                                superanimation["nothing4"].speed = 1.5f / Time.timeScale;
                                if (selectednation)
                                {
                                    selectednation.DeselectWithNeighbors();
                                    selectednation.DestroyRings();
                                }
                                selectednation = null;
                                radialscript.DisableMenu();
                                selectedcommand = Command.none;
                                Shell.Instance.Menuswitcher.DisableFastPlay();
                                Time.timeScale = 1f;
                                Time.fixedDeltaTime = Time.timeScale * 0.02f;

                                // The manager is told the use was abandoned, so the weapon remains
                                // unspent.
                                _assignedAI.DME.Alliance.SuperWeaponManager.AbortSuperWeaponUse();
                            }
                        }
                        else if (superanimation.isPlaying)
                        {
                            castisbufered = true;
                        }
                        else
                        {
                            castisbufered = false;
                            supersphere.enabled = false;
                            superanimation.Play("nothing4");
                            superanimation["nothing4"].speed = 1.5f / Time.timeScale;

                            if (aiGame.GameCommandMode != AIGame.Mode.Standard)
                            {
                                aiGame.ChangeToStandardMode();
                            }

                            if (selectednation)
                            {
                                selectednation.DeselectWithNeighbors();
                                selectednation.DestroyRings();
                            }

                            radialscript.DisableMenu();
                            selectedcommand = Command.none;
                            Shell.Instance.Menuswitcher.DisableFastPlay();
                            Time.timeScale = 1f;
							Time.fixedDeltaTime = Time.timeScale*0.02f;

							_assignedAI.DME.Alliance.SuperWeaponManager.AbortSuperWeaponUse();

							if(UserInteractionEvent != null)
                            {
								UserInteractionEventArgs args = new UserInteractionEventArgs();
								args.UserCommand = selectedcommand;
								UserInteractionEvent(this, args);
							}
                        }
                        break;
                    // Choosing where to expand. A release over no nation leaves the state at
                    // readyexpand, so the player can try again.
                    case Command.readyexpand:
                        secondnation = null;
                        secondnation = colorLook.MakeColorCast(Input.mousePosition);

                        if (secondnation != null)
                        {

                            bool expandable = false;
                            // The target must be a neighbour of the selected nation and not
                            // already being acquired. It must then be neutral, or belong to
                            // another alliance and be destroyed. For example, a destroyed enemy
                            // neighbour qualifies, but a living enemy neighbour does not.
                            for (int i = 0; i < selectednation.Neighbors.Count; i++)
                            {
                                if (selectednation.Neighbors[i] == secondnation)
                                {
                                    if (secondnation.currentAllianceName == Alliance.Name.neutral && secondnation.currentstate != Nation.State.getaquired)
                                    {
                                        expandable = true;
                                    }
                                    else if (secondnation.CurrentAlliance != selectednation.CurrentAlliance && secondnation.currentstate != Nation.State.getaquired &&
                                            secondnation.currentstate == Nation.State.destroyed)
                                    {
                                        expandable = true;
                                    }

                                }
                            }

                                if (expandable)
                                {
                                    selectednation.ExpandTo(null, secondnation);
                                    selectednation.DeselectWithNeighbors();
                                    selectedcommand = Command.none;
                                    Shell.Instance.Menuswitcher.DisableFastPlay();
                                    Time.timeScale = 1f;
									Time.fixedDeltaTime = Time.timeScale*0.02f;
                                    radialscript.DisableMenu();

                                    if (aiGame.GameCommandMode != AIGame.Mode.Standard)
                                    {
                                        aiGame.ChangeToStandardMode();
                                    }

                                    if(UserInteractionEvent != null)
                                    {
										UserInteractionEventArgs args = new UserInteractionEventArgs();
										args.UserCommand = selectedcommand;
										UserInteractionEvent(this, args);
                                    }
                                }
                                else
                                {
                                    // A failed expand only deselects and closes the menu, with no
                                    // event; the reset just below still returns the state to none.
                                    selectednation.DeselectWithNeighbors();
                                    radialscript.DisableMenu();
                                }
                                expandable = false;

                            // On any release over a nation, success or not, the mode returns to
                            // none and time to scale 1.
                            selectedcommand = Command.none;
                            Shell.Instance.Menuswitcher.DisableFastPlay();
                            Time.timeScale = 1f;
							Time.fixedDeltaTime = Time.timeScale*0.02f;
                            radialscript.DisableMenu();
                        }
                        break;
                    // In the build and destroy submenus, map releases only act as reselection or
                    // cancel; the submenu's own buttons do the work.
                    case Command.readybuild:
                        CheckReselection();
                        break;
                    case Command.readyresearch:
                        //Mouse input disabled while research screen is up
                        break;
                    case Command.readydestroy:
                        CheckReselection();
                        break;

                }

            }
            // Clearing sameframe after the release block means it blocks exactly one release
            // check.
            if (sameframe)
            {
                sameframe = false;
            }
            // A press only gives visual feedback at the pointer. Firing waits for the matching
            // release handled above.
            if (Input.GetKeyDown(KeyCode.Mouse0) && !draged)
            {
                switch (selectedcommand)
                {

                    case Command.readyattack:

                        // When a release was buffered, a press on an "atkcom" collider only turns
                        // off the attack sphere, and a press that hits no collider does nothing.
                        if (castisbufered)
                        {
                            RaycastHit hit2;
                            Camera cam = Camera.mainCamera;
                            Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit2);
                            if(hit2.collider != null){
                                if (hit2.collider.gameObject.tag == "atkcom")
                                {
                                    attacksphere.enabled = false;
                                }
                                else
                                {
                                    Camera cam2 = Camera.mainCamera;
                                    RaycastHit hit3;
                                    Physics.Raycast(cam2.ScreenPointToRay(Input.mousePosition), out hit3);
                                    // The clip shows whether the selected nation can reach the
                                    // point: "Targeting" at double speed or "denied" at normal
                                    // speed, both divided by timeScale.
                                    if (selectednation.CheckAttackPossibility(hit3.point))
                                    {
                                        // The finger marker is placed at the hit point, turned
                                        // toward the origin, and moved 1 unit back along its local
                                        // z axis, so it sits 1 unit farther from the origin than
                                        // the hit.
                                        fingeranimator.position = hit3.point;
                                        fingeranimator.LookAt(Vector3.zero);
                                        fingeranimator.Translate(0f, 0f, -1f);
                                        fingeranimation.Stop();
                                        fingeranimation.Play("Targeting");
                                        fingeranimation["Targeting"].speed = 2f / Time.timeScale;
                                    }
                                    else
                                    {
                                        fingeranimator.position = hit3.point;
                                        fingeranimator.LookAt(Vector3.zero);
                                        fingeranimator.Translate(0f, 0f, -1f);
                                        fingeranimation.Stop();
                                        fingeranimation.Play("denied");
                                        fingeranimation["denied"].speed = 1f / Time.timeScale;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Camera cam2 = Camera.mainCamera;
                            RaycastHit hit3;
                            Physics.Raycast(cam2.ScreenPointToRay(Input.mousePosition), out hit3);
                            if (selectednation.CheckAttackPossibility(hit3.point))
                            {
                                fingeranimator.position = hit3.point;
                                fingeranimator.LookAt(Vector3.zero);
                                fingeranimator.Translate(0f, 0f, -1f);
                                fingeranimation.Stop();
                                fingeranimation.Play("Targeting");
                                fingeranimation["Targeting"].speed = 2f / Time.timeScale;
                            }
                            else
                            {
                                fingeranimator.position = hit3.point;
                                fingeranimator.LookAt(Vector3.zero);
                                fingeranimator.Translate(0f, 0f, -1f);
                                fingeranimation.Stop();
                                fingeranimation.Play("denied");
                                fingeranimation["denied"].speed = 1f / Time.timeScale;
                            }
                        }



                        break;
                    // First strike feedback is the same but makes no reachability check and always
                    // plays the "firststrike" clip.
                    case Command.readyfirststrike:

                        if (castisbufered)
                        {
                            RaycastHit hit2;
                            Camera cam = Camera.mainCamera;
                            Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit2);
                            if(hit2.collider != null){
                                if (hit2.collider.gameObject.tag == "atkcom")
                                {
                                    firststrikesphere.enabled = false;
                                }
                                else
                                {
                                    Camera cam2 = Camera.mainCamera;
                                    RaycastHit hit3;
                                    Physics.Raycast(cam2.ScreenPointToRay(Input.mousePosition), out hit3);
                                    fingeranimator.position = hit3.point;
                                    fingeranimator.LookAt(Vector3.zero);
                                    fingeranimator.Translate(0f, 0f, -1f);
                                    firststrikeanimation.Stop();
                                    firststrikeanimation.Play("firststrike");
                                    firststrikeanimation["firststrike"].speed = 1.5f / Time.timeScale;
                                }
                            }
                        }
                        else
                        {
                            Camera cam2 = Camera.mainCamera;
                            RaycastHit hit3;
                            Physics.Raycast(cam2.ScreenPointToRay(Input.mousePosition), out hit3);
                            fingeranimator.position = hit3.point;
                            fingeranimator.LookAt(Vector3.zero);
                            fingeranimator.Translate(0f, 0f, -1f);
                            firststrikeanimation.Stop();
                            firststrikeanimation.Play("firststrike");
                            firststrikeanimation["firststrike"].speed = 1.5f / Time.timeScale;
                        }

                        break;

                    // Superweapon feedback always plays "superattack" at double real-time speed,
                    // with no reachability check.
                    case Command.readysuperweapon:

                        if (castisbufered)
                        {
                            RaycastHit hit2;
                            Camera cam = Camera.mainCamera;
                            Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit2);
                            if(hit2.collider != null){
                                if (hit2.collider.gameObject.tag == "atkcom")
                                {
                                    supersphere.enabled = false;
                                }
                                else
                                {
                                    Camera cam2 = Camera.mainCamera;
                                    RaycastHit hit3;
                                    Physics.Raycast(cam2.ScreenPointToRay(Input.mousePosition), out hit3);
                                    fingeranimator.position = hit3.point;
                                    fingeranimator.LookAt(Vector3.zero);
                                    fingeranimator.Translate(0f, 0f, -1f);
                                    superanimation.Stop();
                                    superanimation.Play("superattack");
                                    superanimation["superattack"].speed = 2f / Time.timeScale;
                                }
                            }
                        }
                        else
                        {
                            Camera cam2 = Camera.mainCamera;
                            RaycastHit hit3;
                            Physics.Raycast(cam2.ScreenPointToRay(Input.mousePosition), out hit3);
                            fingeranimator.position = hit3.point;
                            fingeranimator.LookAt(Vector3.zero);
                            fingeranimator.Translate(0f, 0f, -1f);
                            superanimation.Stop();
                            superanimation.Play("superattack");
                            superanimation["superattack"].speed = 2f / Time.timeScale;
                        }

                        break;
                }
            }

            // Tutorials are scheduled from scaled game time. The else-if chain starts at most one
            // bracket per check, trying the latest first. If the first check comes at 65 seconds,
            // bracket 3 starts then, bracket 2 ten frames later and bracket 1 after that.
            if (!tutorialsaredone)
            {
                timecounter += Time.deltaTime;
                framecounter++;
                if (framecounter%10 == 0)
                {
                    if (timecounter > 60f && !bracket3done)
                    {
                        StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[]{ 10, 11, 12, 13, 19, 14 }, true));
                        bracket3done = true;
                    }
                    else if (timecounter > 30f && !bracket2done)
                    {
                        StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[]{ 4, 5, 6, 7 }, true));
                        bracket2done = true;
                    }
                    else if (timecounter > 2f && !bracket1done)
                    {
                        StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[] { 1, 2, 3 }, true));
                        bracket1done = true;
                    }

                    // Shown once the AI holds more than 9 rockets in total, which means at least
                    // 10, independent of the time brackets.
                    if (!firsttimefirststrike && _assignedAI.DME.NumRocketsTotal > 9)
                    {
                        StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[] { 15, 16 }, true));
                        firsttimefirststrike = true;
                    }


                    // The phase ends only after all three time brackets and the first strike
                    // tutorial have started; until then the counters keep running.
                    if (firsttimefirststrike && bracket1done && bracket2done && bracket3done)
                    {
                        tutorialsaredone = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a map release while a menu or submenu is open. Releasing on the selected nation
    /// closes everything. Releasing on another own active nation moves the selection and rebuilds
    /// the start menu there. An enemy nation or no nation leaves the state unchanged. No event is
    /// raised on this path.
    /// </summary>
    private void CheckReselection()
    {
        Nation targetnation = colorLook.MakeColorCast(Input.mousePosition);
        if (targetnation != null)
        {
            if (targetnation == selectednation)
            {
                selectedcommand = Command.none;
                Shell.Instance.Menuswitcher.DisableFastPlay();
                Time.timeScale = 1f;
				Time.fixedDeltaTime = Time.timeScale*0.02f;
                radialscript.DisableMenu();
                selectednation.DeselectWithNeighbors();
                selectednation = null;
            }
            else if (targetnation.currentAllianceName == playeralliance && targetnation.currentstate == Nation.State.active)
            {
                // The old nation's highlight is cleared before the new one is selected, so only
                // one nation shows as selected.
                selectednation.DeselectWithNeighbors();
                selectednation = null;
                selectednation = targetnation;
                if (selectednation.currentstate == Nation.State.active)
                {

                    bool canAttack = false;
                    canAttack = (selectednation.TotalRockets > 0) ? true : false;
                    bool canFirstStrike = false;
                    bool enemy_rocket_present = false;
                    enemy_rocket_present = selectednation.CheckForEnemyRocket();
                    bool canExpand = false;
                    canExpand = selectednation.CanExpand;
                    bool canBuild = false;
                    canBuild = selectednation.CanBuildRockets;
                    bool canResearch = false;

                    canResearch = CanResearch;

                    canResearch = true;
                    bool canDestroy = false;
                    canDestroy = selectednation.TotalRockets > 0;

                    radialmenu.position = selectednation.transform.position;

                    radialmenu.LookAt(Vector3.zero);

                    radialmenu.Translate(0f, 0f, -2f);

                   

                    radialscript.StartMenu(canAttack, canFirstStrike, enemy_rocket_present, canBuild, canExpand, canResearch, canDestroy, true, _assignedAI.TechTree.Irbmunlock, _assignedAI.TechTree.Icbmunlock, _assignedAI.TechTree.Cruiseupgrade, _assignedAI.TechTree.Irbmupgrade, _assignedAI.TechTree.Icbmupgrade);
                    selectednation.Select();
                    Shell.Instance.Menuswitcher.DisableFastPlay();
                    // Re-entering the start menu applies the menu time scale again, in case the
                    // submenu had changed it.
                    Time.timeScale = _assignedAI.TechTree.TimeScaleInMenu;
					Time.fixedDeltaTime = Time.timeScale * 0.02f;
                    selectedcommand = Command.selected;

                   

                }
            }

        }
    }
	#region Buttoncalls
	
	/// <summary>
	/// A button's name picks the method. The last character is always dropped; if that character is
	/// a digit, it is passed as the single int argument. "BuildRequest2" calls BuildRequest(2),
	/// while "SelectAttack_" calls SelectAttack() with no arguments.
	/// </summary>
	private void OnTK2DClick(tk2dUIItem uiItem)
	{
		string buttonFunction = uiItem.name.Substring(0, uiItem.name.Length-1 );
		string dummyLevel = uiItem.name.Substring(uiItem.name.Length-1, 1);
		int buttonLevel;
		// Only a single trailing digit is read, so levels range from 0 to 9.
		if (int.TryParse(dummyLevel, out buttonLevel))
		{
			try
			{
				// GetMethod returns null when no public method has that name, and the
				// NullReferenceException from invoking it is swallowed, so unknown button names do
				// nothing. Exceptions thrown inside the called method arrive wrapped in
				// TargetInvocationException and are not caught here.
				typeof(Player).GetMethod(buttonFunction).Invoke(this, new object[]{buttonLevel});
			}
			catch (System.NullReferenceException)
			{
			}
			
		}
		else
		{
			try
			{
				typeof(Player).GetMethod(buttonFunction).Invoke(this, null);
			}
			catch (System.NullReferenceException)
			{
			}
			
			
		}
	}
	#region Radialactions	
	/// <summary>
	/// Enters attack aiming only if the nation has rockets, showing its range rings; with no
	/// rockets the whole selection is cleaned up.
	/// </summary>
	public void SelectAttack()
	{
        if (selectednation.TotalRockets > 0)
        {
            radialscript.AttackMenu();
            selectednation.DisplayRings(true);
            selectedcommand = Command.readyattack;
            sameframe = true;
        }
        else
        {
            CleanUpRequest();
        }
	}
	
	/// <summary>
	/// Enters first strike aiming with no rocket or cooldown check of its own.
	/// </summary>
	public void SelectFirstStrike()
	{
            radialscript.AttackMenu();
            selectedcommand = Command.readyfirststrike;
            sameframe = true;
    }

    /// <summary>
    /// Superweapon aiming needs either the TSAR or the STEALTHBOMBER weapon to be in the CanUse
    /// state; otherwise the selection is closed.
    /// </summary>
    public void SelectSuperWeapon()
    {
        if (_assignedAI.TechTree.GetSuperWeaponState(TechTreeSuperWeapon.WeaponTypes.TSAR) == TechTreeSuperWeapon.WeaponStates.CanUse || _assignedAI.TechTree.GetSuperWeaponState(TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER) == TechTreeSuperWeapon.WeaponStates.CanUse)
        {
            radialscript.AttackMenu();
            selectedcommand = Command.readysuperweapon;
            sameframe = true;
        }
        else
        {
            CleanUpRequest();
        }
    }
	
	/// <summary>
	/// A quick defend carries out at once and closes the menu.
	/// </summary>
	public void SelectDefend()
	{
            selectednation.RequestQuickDefend();
        CleanUpRequest();
	}
	
	/// <summary>
	/// Expansion mode is entered only if HighlightNeighbors reports success; otherwise the menu
	/// closes.
	/// </summary>
	public void SelectExpand()
	{
        radialscript.ExpandMenu();
		if (selectednation.HighlightNeighbors())
		{
			selectedcommand = Command.readyexpand;
            sameframe = true;
        }
		else
		{
            CleanUpRequest();
        }
		
	}
	
	/// <summary>
	/// Works as a toggle. The first press opens the build submenu if the nation can build. A second
	/// press while in readybuild rebuilds the start menu with fresh flags and returns to selected.
	/// It does not set sameframe, because a release in readybuild only checks reselection.
	/// </summary>
	public void SelectBuild()
	{
        if (selectedcommand != Command.readybuild)
        {
            if (selectednation.CanBuildRockets)
            {
                radialscript.Buildmenu(true, _assignedAI.TechTree.Irbmunlock, _assignedAI.TechTree.Icbmunlock, _assignedAI.TechTree.Cruiseupgrade, _assignedAI.TechTree.Irbmupgrade, _assignedAI.TechTree.Icbmupgrade);
                selectedcommand = Command.readybuild;
            }
            else
            {
                CleanUpRequest();
            }
        }
        else
        {
            bool canAttack = false;
            canAttack = (selectednation.TotalRockets > 0) ? true : false;
            bool canFirstStrike = false;
            bool enemy_rocket_present = false;
            enemy_rocket_present = selectednation.CheckForEnemyRocket();
            bool canExpand = false;
            canExpand = selectednation.CanExpand;
            bool canBuild = false;
            canBuild = selectednation.CanBuildRockets;
            bool canResearch = false;

            canResearch = CanResearch;

            canResearch = true;
            bool canDestroy = false;
            canDestroy = selectednation.TotalRockets > 0;

         

            radialscript.BackToStartMenu(canAttack, canFirstStrike, enemy_rocket_present, canBuild, canExpand, canResearch, canDestroy, true, _assignedAI.TechTree.Irbmunlock, _assignedAI.TechTree.Icbmunlock, _assignedAI.TechTree.Cruiseupgrade, _assignedAI.TechTree.Irbmupgrade, _assignedAI.TechTree.Icbmupgrade);
            selectedcommand = Command.selected;
        }
	}
	
	/// <summary>
	/// Toggle like SelectBuild. The submenu shows disarm options for rocket types 0, 1 and 2, with
	/// the last three options always off.
	/// </summary>
	public void SelectDestroy()
	{
        if (selectedcommand != Command.readydestroy)
        {
            radialscript.Destroymenu(selectednation.HasRocketOfType(0), selectednation.HasRocketOfType(1), selectednation.HasRocketOfType(2), false, false, false);
            selectedcommand = Command.readydestroy;
        }
        else
        {
            bool canAttack = false;
            canAttack = (selectednation.TotalRockets > 0) ? true : false;
            bool canFirstStrike = false;
            bool enemy_rocket_present = false;
            enemy_rocket_present = selectednation.CheckForEnemyRocket();
            bool canExpand = false;
            canExpand = selectednation.CanExpand;
            bool canBuild = false;
            canBuild = selectednation.CanBuildRockets;
            bool canResearch = false;

            canResearch = CanResearch;

            canResearch = true;
            bool canDestroy = false;
            canDestroy = selectednation.TotalRockets > 0;

         

            radialscript.BackToStartMenu(canAttack, canFirstStrike, enemy_rocket_present, canBuild, canExpand, canResearch, canDestroy, true, _assignedAI.TechTree.Irbmunlock, _assignedAI.TechTree.Icbmunlock, _assignedAI.TechTree.Cruiseupgrade, _assignedAI.TechTree.Irbmupgrade, _assignedAI.TechTree.Icbmupgrade);
            selectedcommand = Command.selected;
        }
	}

	/// <summary>
	/// Cancels every targeting clip and clears the buffered release when a drag starts; it does not
	/// set the draged flag itself.
	/// </summary>
	public void RegisterDrag()
	{
        fingeranimation.Play("nothing");
        fingeranimation["nothing"].speed = 1.5f / Time.timeScale;
        firststrikeanimation.Play("nothing2");
        firststrikeanimation["nothing2"].speed = 1.5f / Time.timeScale;
        superanimation.Play("nothing4");
        superanimation["nothing4"].speed = 1.5f / Time.timeScale;
        castisbufered = false;
	}

	/// <summary>
	/// Opens the research screen at near-frozen time: scale 0.01 gives a fixedDeltaTime of 0.0002.
	/// Map releases are ignored in readyresearch until AbortResearch or a research request cleans
	/// up.
	/// </summary>
	public void SelectResearch()
	{

        Shell.Instance.Menuswitcher.DisableFastPlay();
		Time.timeScale = 0.01f;
		Time.fixedDeltaTime = Time.timeScale*0.02f;
        menuswitcher.Do_ToMenu((int)Menuswitcher.MainMenus.Research);
        radialscript.DisableMenu();
		selectedcommand = Command.readyresearch;
	}
	
	
	
	#endregion
	
	#region Buildmenu

    public void AbortResearch()
    {
        CleanUpRequest();
    }
	
	/// <summary>
	/// The level from the button suffix is 1-based and is passed on 0-based, so "BuildRequest1"
	/// builds type 0. A build puts the game back into Standard mode.
	/// </summary>
	public void BuildRequest(int level)
	{
        selectednation.BuildRocket(null, level - 1);
        if (aiGame.GameCommandMode != AIGame.Mode.Standard)
        {
            aiGame.ChangeToStandardMode();
        }
        CleanUpRequest();
	}
	#endregion
	#region Researchmenu
    /// <summary>
    /// Research is requested only while the branch is below level 5, but the menu closes either
    /// way.
    /// </summary>
    public void ResearchRequest(AI.TechTree.Branches branch)
    {
        if (_assignedAI.TechTree.GetLevel(branch) < 5)
        {
            selectednation.Research(null, branch);
        }
        CleanUpRequest();
    }

    /// <summary>
    /// Starts superweapon research only when that type can be researched and the alliance's manager
    /// has no weapon assigned yet; the menu closes in every case.
    /// </summary>
    public void ResearchSuperWeaponRequest(TechTreeSuperWeapon.WeaponTypes type)
    {
        if (_assignedAI.TechTree.GetSuperWeaponState(type) == TechTreeSuperWeapon.WeaponStates.CanResearch && _assignedAI.DME.Alliance.SuperWeaponManager.AssignedType == TechTreeSuperWeapon.WeaponTypes.NONE)
        {
            _assignedAI.DME.Alliance.SuperWeaponManager.ResearchSuperWeapon(type);
        }
        CleanUpRequest();
    }
    #endregion

    #region Destroymenu
	
	/// <summary>
	/// Disarms a rocket of type level minus 1. Unlike the other actions, this moves the game out of
	/// Standard mode, into TowardsTrueEnding mode.
	/// </summary>
	public void DestroyRequest (int level)
	{
        selectednation.DisarmRocket(null, level - 1);
        if (aiGame.GameCommandMode == AIGame.Mode.Standard) {
            aiGame.ChangeToTowardsTrueEndingMode();
        }
        CleanUpRequest();
    }
	#endregion
	#endregion
	
	/// <summary>
	/// Shared exit for menu actions. State and time scale are reset only if a nation is selected;
	/// with none selected, only the radial menu is disabled and selectedcommand and timeScale keep
	/// their values.
	/// </summary>
	public void CleanUpRequest()
	{
        if (selectednation != null)
        {
            selectednation.DeselectWithNeighbors();
            selectedcommand = Command.none;
            selectednation = null;
            Shell.Instance.Menuswitcher.DisableFastPlay();
            Time.timeScale = 1f;
			Time.fixedDeltaTime = Time.timeScale*0.02f;

        }
        radialscript.DisableMenu();
    }

    /// <summary>
    /// True if any tech tree branch is below level 5, or if no superweapon has been chosen. With
    /// every branch at 5 but the chosen weapon NONE, it is still true.
    /// </summary>
    private bool CanResearch
    {
        get
        {
			bool retval = false;
			foreach(AI.TechTree.Branches branch in Enum.GetValues(typeof(AI.TechTree.Branches)))
			{
				if(_assignedAI.TechTree.GetLevel(branch) < 5)
				{
					retval = true;
				}
			}
			
			if(_assignedAI.TechTree.ChosenSuperWeapon == TechTreeSuperWeapon.WeaponTypes.NONE)
			{
				retval = true;
			}
			
			return retval;
		}
	}

	/// <summary>
	/// Flips the flag Update checks, freezing or resuming this component's input and timers without
	/// touching Time.timeScale.
	/// </summary>
	public void TogglePause()
	{
        paused = !paused;
    }

    public void SetPause(bool isPaused)
    {
        paused = isPaused;
    }
    public bool GetPause()
    {
        return paused;
    }

    /// <summary>
    /// Read and written by outside input code; while true, Update ignores both presses and
    /// releases.
    /// </summary>
    public bool Draged
    {
        get { return draged; }
        set { draged = value; }
    }

    /// <summary>
    /// Ends the fog and closes any open selection, then zeroes the counters. A hard reset, with
    /// isSoftReset false, also drops the assigned AI, so it must be assigned again before the next
    /// interaction.
    /// </summary>
    public void Reset(bool isSoftReset)
    {
		EndFog();
        CleanUpRequest();
		totaltime = 0f;
		totaldamage = 0f;
        timebevorepause = 1f;
        castisbufered = false;
        if (false == isSoftReset)
        {
            _assignedAI = null;
        }
    }

    /// <summary>
    /// The fog coroutine runs on this component, so it stops if this object is deactivated before
    /// it finishes.
    /// </summary>
    public void EndFog()
    {
        StartCoroutine(menuswitcher.fowmanager.EndFog());
    }

    public AI.Subcommandante AssignedAI
    {
        get { return _assignedAI; }
        set { _assignedAI = value; }
    }
	#region SubclassesAndEnums
	/// <summary>
	/// Carries the mode selectedcommand holds at the moment UserInteractionEvent fires.
	/// </summary>
	public class UserInteractionEventArgs : EventArgs
	{
		public Command UserCommand { get; set;}
	}
    /// <summary>
    /// Modes of the input state machine. none waits for a nation pick, selected shows the radial
    /// menu, and each ready value means a release will complete or cancel that action.
    /// </summary>
    public enum Command
    {
        none,
        selected,
        readyattack,
        readyexpand,
        readybuild,
        readyresearch,
        readydestroy,
        readyfirststrike,
        readysuperweapon
    };
	#endregion
}
