/*
 * Drives a radial button menu. StartMenu or BackToStartMenu lay the top-level buttons around a
 * ring through Menu1Formation. Buildmenu and Destroymenu fan three child buttons around a parent
 * through SubMenuFormation, and CloseEverything pulls every button back to the centre. These
 * methods only fill target positions and call MoveToPosition, which fills per-button parallel
 * arrays indexed like thebuttons. Update then eases each button along and shows or hides it when
 * it arrives. Update also rescales the menu from the camera distance and turns a mouse release
 * into a click on the button under the cursor, while clicks on wired tk2d buttons reach public
 * methods by object name.
 */
using UnityEngine;

public class radialmaster : MonoBehaviour {
	/// <summary>
	/// True from StartMenu or BackToStartMenu until EndMenu; a mouse release is raycast for buttons
	/// only while it is true.
	/// </summary>
	bool menuisactive = false;
	/// <summary>
	/// Set by DisableMenu so that Update calls EndMenu once the closing animation has finished; it
	/// is cleared when that happens or when a menu is opened.
	/// </summary>
	bool endmenu = false;
	
	/// <summary>
	/// Ring radius that both opening methods pass to Menu1Formation; the submenus use a fixed
	/// radius of 20 instead.
	/// </summary>
	public float desiredradius = 23f;
	/// <summary>
	/// True while any button may still be moving; Update clears it in the first frame where no
	/// animatebutton flag is set.
	/// </summary>
	bool animating = false;
	
	public Player playerscript;
	
	public Transform[] thebuttons;
	
	/// <summary>
	/// Per-button animation state, parallel to thebuttons: timedurations counts down the remaining
	/// time, totaltimes holds the full duration, and both feed the easing in Update.
	/// </summary>
	public bool[] animatebutton;
	public Vector3[] targetpositions;
	public Vector3[] startpositions;
	public float[] timedurations;
	public float[] totaltimes;
	
	/// <summary>
	/// Menu1Formation sets this to 1 and SubMenuFormation to its parent index; a value of 4 makes
	/// the rocket buttons send destroy instead of build requests.
	/// </summary>
	int mainmenu;
	
	public tk2dSprite[] buttonsprites;
	public tk2dSprite[] buttonsprites2;
	
	public vectorcircle[] buttoncircles;
	public Collider[] buttoncolliders;
	
	public Transform[] turningtexts;
	public tk2dSprite[] changetexts;
	public tk2dSprite[] bottomrings;
	public vectorlinks linemaster;
	
	/// <summary>
	/// Slot total and submenu anchor slots, written by Menu1Formation and read by SubMenuFormation
	/// to place a submenu at its parent's slot.
	/// </summary>
	int parentcnbr;
	int parentnbr;
	int parentdstnbr;
	int parentbldnbr;
	
	public Transform MainCam;
	float zoomfactor;
	/// <summary>
	/// While true, Update keeps the menu scale in step with the camera distance.
	/// </summary>
	bool zoommode= true;
	
	public bool isiphoneversion = false;
	
	// Use this for initialization
	void Start () {
	// Every array is sized to thebuttons, and the loops elsewhere index buttonsprites,
	// buttoncolliders and turningtexts with the same i, so those need at least as many entries.
	animatebutton= new bool[thebuttons.Length];
	targetpositions= new Vector3[thebuttons.Length];
	startpositions= new Vector3[thebuttons.Length];
	timedurations=new float[thebuttons.Length];
	totaltimes=new float[thebuttons.Length];		
	}
	
	// Update is called once per frame
	float oldcammag=0;
	
	public vectorcircle[] circles;
	void Update () {
		if(zoommode){		
		// Rescales only when the camera distance, rounded to two decimals, differs from last
		// frame's; oldcammag starts at 0, so the first frame normally rescales.
		if(oldcammag!=Mathf.RoundToInt(MainCam.position.magnitude*100f)/100f){	
		// Scale grows linearly with distance from 0.5 at distance 100. At distance 200, zoomfactor
		// is 0.5 and totalfactor 1.0; with isiphoneversion set, zoomfactor becomes 0.85 and
		// totalfactor 1.35.
		zoomfactor=0.005f*(MainCam.position.magnitude-100);
		
		float iphonezoomfactor=0.5f;
		if(isiphoneversion){
			zoomfactor=zoomfactor*1.7f;
			iphonezoomfactor=0.5f;
		}
		float totalfactor=iphonezoomfactor+(1f*zoomfactor);
		transform.localScale=new Vector3(totalfactor,totalfactor,totalfactor);

			// Circles get the same factor, applied to their original radius, so repeated rescaling
			// does not compound.
			for(int i=0;i<circles.Length;i++){
			circles[i].AdjustRadius(totalfactor);	
			}
		}
		oldcammag=Mathf.RoundToInt(MainCam.position.magnitude*100f)/100f;	
		}
		if(animating){
		bool anychanging=false;
			for(int i=0;i<thebuttons.Length;i++){
			if(animatebutton[i]==true){
			// Dividing by timeScale turns scaled delta into real elapsed time, so menu tweens keep
			// normal speed under slowed or sped-up game time; while timeScale is 0 the timer does
			// not advance and buttons hold still.
			if(Time.timeScale>0f){
			timedurations[i]-=Time.deltaTime/Time.timeScale;
			}
			anychanging=true;
			
			// Each axis is eased separately from start to target, using elapsed time as totaltimes
			// minus timedurations; with 0.3 s total and 0.1 s left, 0.2 of 0.3 s has elapsed.
			float valuetoset1 = Easingfunctions.QuadEaseInOut(totaltimes[i]-timedurations[i], startpositions[i].x, targetpositions[i].x-startpositions[i].x, totaltimes[i]);
			float valuetoset2 = Easingfunctions.QuadEaseInOut(totaltimes[i]-timedurations[i], startpositions[i].y, targetpositions[i].y-startpositions[i].y, totaltimes[i]);
			float valuetoset3 = Easingfunctions.QuadEaseInOut(totaltimes[i]-timedurations[i], startpositions[i].z, targetpositions[i].z-startpositions[i].z, totaltimes[i]);
			thebuttons[i].localPosition= new Vector3(valuetoset1,valuetoset2,valuetoset3);
				// The last step can leave the timer slightly negative, so the button is snapped to
				// its exact target, which also makes the zero comparison below exact.
				if(timedurations[i]<=0){
				thebuttons[i].localPosition=targetpositions[i];
				animatebutton[i]=false;
				
				Renderer rendi = buttonsprites[i].renderer;
					// A button that ends at the centre is hidden with its text and collider; any
					// other target reveals them, and the formation methods rely on this to switch
					// texts and colliders back on.
					if(thebuttons[i].localPosition==Vector3.zero){
					rendi.enabled=false;
					turningtexts[i].gameObject.SetActiveRecursively(false);
					buttoncolliders[i].enabled=false;
				}
				else{
					rendi.enabled=true;
					turningtexts[i].gameObject.SetActiveRecursively(true);
					buttoncolliders[i].enabled=true;
				}
				}
			}
		}
		// When nothing moved this frame the animation pass stops, and a pending close from
		// DisableMenu finishes by deactivating the menu.
		if(!anychanging){
		animating=false;
		if(endmenu){endmenu=false;
		EndMenu();
		}
		}
		}
		
		// Draged lets other code keep a mouse release that ends a drag from counting as a click.
		if(menuisactive && Input.GetKeyUp(KeyCode.Mouse0) && !Draged){
		  Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		  RaycastHit hit = new RaycastHit();
		  // Only colliders on the layers in this bitmask are hit, up to 5000 units from the
		  // camera.
		  LayerMask buttonaimlayer = 2048;
		  if (Physics.Raycast(ray, out hit,5000f, buttonaimlayer))
		  {	// Do something with the object that was hit by the raycast.
		    tk2dUIItem buttui= hit.collider.gameObject.GetComponent<tk2dUIItem>();
			// Clicks the tk2dUIItem on the hit object through tk2d, so its handlers run as for a
			// normal press.
			buttui.SimulateClick();
		  }
		}
	}
	
	/// <summary>
	/// Starts a tween from the button's current local position, so a button interrupted mid-move
	/// continues from where it is. The duration fills both counters so elapsed time starts at zero,
	/// and setting animating wakes the pass in Update.
	/// </summary>
	void MoveToPosition(int button, Vector3 target, float duration){
	startpositions[button]=thebuttons[button].localPosition;
	targetpositions[button]=target;
	timedurations[button]=duration;
	totaltimes[button]=duration;
	animatebutton[button]=true;
	animating=true;
	}
	
	/// <summary>
	/// Writes ammount evenly spaced points into targetpositions[0..ammount-1], starting at the top
	/// (angle pi/2), going counter-clockwise, at z -5; center is not applied.
	/// </summary>
	void getNPointsOnCircle(Vector3 center, float radius, int ammount){
		float direction = (2* Mathf.PI) / ammount;
		for(int i = 0; i < ammount; i++)
		{    float angle = direction * i + Mathf.PI /2 ;
		    Vector3 pos = new Vector3(Mathf.Cos(angle) * radius, (Mathf.Sin(angle) * radius), -5);
			targetpositions[i]= pos;
		}		
	}
	
	/// <summary>
	/// Returns slot number of ammount equal slots, counted counter-clockwise from the top, turned
	/// by adjust whole turns and offset by center; ammount 4, number 1, adjust 0 gives angle pi, so
	/// (-radius, 0, -5).
	/// </summary>
	Vector3 getPointOnCircle(Vector3 center, float radius, int ammount, int number, float adjust){
		float direction = (2* Mathf.PI) / ammount;
		float angle = direction * number + Mathf.PI /2 + adjust * 2 * Mathf.PI;
		Vector3 pos = new Vector3((Mathf.Cos(angle) * radius), (Mathf.Sin(angle) * radius), -5)+center;
		return pos;
	}
		
	
	/// <summary>
	/// Lays the top-level ring out in slots: each enabled option takes interval slots and each
	/// non-empty group adds one spacer slot, so the circle's division depends on what is enabled.
	/// Groups run counter-clockwise as expand/research/destroy, then build rockets, then
	/// attack/attack2/defend.
	/// </summary>
	void Menu1Formation(bool atk, bool atk2, bool def, bool bld, bool exp, bool rsr, bool dst, float radius, bool cruise, bool irbm, bool icbm, bool up1, bool up2, bool up3){
	
	int interval=6;
	
	mainmenu=1;
	int slotcount=0;
	int ammount2=0;
	int ammount3=0;
	// Rocket options count only when bld is also true. ammount2 ends as the build group's slots;
	// ammount3 gathers build, attack-group and expand/research slots plus two spacers, but not
	// dst.
	if(cruise && bld){
		slotcount+=interval;
		ammount2+=interval;
		ammount3+=interval;

	}
	if(irbm && bld){
		slotcount+=interval;
		ammount2+=interval;
		ammount3+=interval;

	}
	
	if(icbm && bld){
		slotcount+=interval;
		ammount2+=interval;
		ammount3+=interval;
	}
	
	//bauen
	slotcount+=1;
	ammount3+=1;
	// The spacer added above is taken back when its group is empty, so empty groups cost no slot;
	// the same add-then-undo pattern follows for the other groups.
	if(!bld){
	slotcount-=1;
	ammount3-=1;
	}

	//attack1
	if(atk){
		slotcount+=interval;
		ammount3+=interval;
	}
	//attack2
	if(atk2){
		slotcount+=interval;
		ammount3+=interval;
	}
	//verteidigen
	if(def){
		slotcount+=interval;
		ammount3+=interval;		
	}

	//forschen
	slotcount+=1;
	ammount3+=1;	
	if(!atk && !atk2 && !def){
	slotcount-=1;
	ammount3-=1;
	}
	
	//ausbauen
	if(exp){
		slotcount+=interval;
		ammount3+=interval;
	}	
	if(rsr){
		slotcount+=interval;
		ammount3+=interval;
	}
	if(dst){
		slotcount+=interval;
	}	
	
	slotcount+=1;
	if(!exp && !rsr && !dst){
	slotcount-=1;
	}
	
	// Example: bld with cruise and irbm, atk and exp gives slotcount 13+7+7 = 27, parentbldnbr 12
	// and parentdstnbr 26.
	parentnbr=slotcount;
	parentbldnbr=ammount2;
	parentdstnbr=ammount3;
	
	float turntextadjust=1f/slotcount/2f;
	
	float turnpositionadjust=-0.25f;
	turntextadjust=0;
	float oddcountoffset=0;
		// For an odd count every button turns back half a slot, as a fraction of a turn in
		// getPointOnCircle and as -0.5 slot in the text angle; even counts keep turntextadjust at
		// 0.
		if(slotcount%2!=0){
		turntextadjust-=1f/slotcount/2f;
		oddcountoffset=-0.5f;
		}
	
	int position=0;
	// The first slot is counted back from the top. For 27 slots it is -(round(20.25)-3) = -17, and
	// in the example above exp lands at -17, irbm at -10, cruise at -4 and atk at 3, ending at 10,
	// one full ring later.
	position-=Mathf.RoundToInt(slotcount*0.75f)-(interval/2);
	
	// The rocket buttons may still be children of a submenu parent, so they are moved back under
	// the menu and reset to its centre before layout.
	for(int i=5;i<8;i++){
	thebuttons[i].parent=this.gameObject.transform;
	thebuttons[i].localPosition=Vector3.zero;
	}

	//ausbauen
	if(exp){
		// Shown buttons hide their text now, and Update reveals it when the button arrives; the
		// text turns 360/slotcount degrees per slot of the button's position.
		thebuttons[2].gameObject.SetActiveRecursively(true);
		turningtexts[2].gameObject.SetActiveRecursively(false);
		targetpositions[2]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[2].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		position+=interval;
	}
	else{
		thebuttons[2].gameObject.SetActiveRecursively(false);
		// Disabled options target the centre, where Update keeps them hidden after their tween.
		targetpositions[2]= Vector3.zero;
	}
	if(rsr){
		thebuttons[3].gameObject.SetActiveRecursively(true);
		turningtexts[3].gameObject.SetActiveRecursively(false);
		targetpositions[3]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[3].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		position+=interval;
	}
	else{
		thebuttons[3].gameObject.SetActiveRecursively(false);
		targetpositions[3]= Vector3.zero;
	}
	if(dst){
		thebuttons[4].gameObject.SetActiveRecursively(true);
		turningtexts[4].gameObject.SetActiveRecursively(false);
		targetpositions[4]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[4].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		position+=interval;
	}
	else{
		thebuttons[4].gameObject.SetActiveRecursively(false);
		targetpositions[4]= Vector3.zero;
	}
	if(exp || rsr || dst){
	position+=1;	
	}
	
	//bauen
	if(icbm && bld){
		thebuttons[7].gameObject.SetActiveRecursively(true);
		turningtexts[7].gameObject.SetActiveRecursively(false);
		targetpositions[7]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[7].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		// The rocket label goes back to the build sprite, replacing the debuild sprite that
		// SubMenuFormation sets.
		changetexts[2].spriteId=changetexts[2].GetSpriteIdByName("03_build");
		position+=interval;	


		
	}
	else{
		thebuttons[7].gameObject.SetActiveRecursively(false);
		targetpositions[7]= Vector3.zero;
	}
	if(irbm && bld){
		thebuttons[6].gameObject.SetActiveRecursively(true);
		turningtexts[6].gameObject.SetActiveRecursively(false);
		targetpositions[6]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[6].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		changetexts[1].spriteId=changetexts[1].GetSpriteIdByName("03_build");
		position+=interval;
		
	}
	else{
		thebuttons[6].gameObject.SetActiveRecursively(false);
		targetpositions[6]= Vector3.zero;
	}
	if(cruise && bld){
		thebuttons[5].gameObject.SetActiveRecursively(true);
		turningtexts[5].gameObject.SetActiveRecursively(false);
		targetpositions[5]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[5].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		changetexts[0].spriteId=changetexts[0].GetSpriteIdByName("03_build");
		position+=interval;
	}
	else{
		thebuttons[5].gameObject.SetActiveRecursively(false);
		targetpositions[5]= Vector3.zero;
	}
	if(bld){
	position+=1;
	}
	
	//attack
	if(atk){
		thebuttons[0].gameObject.SetActiveRecursively(true);
		turningtexts[0].gameObject.SetActiveRecursively(false);
		targetpositions[0]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[0].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		position+=interval;
	}
	else{
		thebuttons[0].gameObject.SetActiveRecursively(false);
		targetpositions[0]= Vector3.zero;
	}
	if(atk2){
		thebuttons[1].gameObject.SetActiveRecursively(true);
		turningtexts[1].gameObject.SetActiveRecursively(false);
		targetpositions[1]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[1].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		position+=interval;
	}
	else{
		thebuttons[1].gameObject.SetActiveRecursively(false);
		targetpositions[1]= Vector3.zero;
	}
	if(def){
		thebuttons[8].gameObject.SetActiveRecursively(true);
		turningtexts[8].gameObject.SetActiveRecursively(false);
		targetpositions[8]=getPointOnCircle(Vector3.zero, radius, slotcount, position, turntextadjust);
		turningtexts[8].localEulerAngles=new Vector3(0f,0f,360f /slotcount*(position+(oddcountoffset)));
		position+=interval;
	}
	else{
		thebuttons[8].gameObject.SetActiveRecursively(false);
		targetpositions[8]= Vector3.zero;
	}
	if(atk || atk2 || def){
	position+=1;	
	}
	
	
	// Colliders stay off during the tween; Update turns each on as its button reaches a target
	// away from the centre.
	for(int i=0;i<buttonsprites.Length;i++){
	buttoncolliders[i].enabled=false;
	}
	
	for(int i=0;i<bottomrings.Length;i++){
	// Bottom rings keep their colour with alpha 0 and their renderers are enabled.
	bottomrings[i].color = new Color(bottomrings[i].color.r, bottomrings[i].color.g, bottomrings[i].color.b, 0);	
	bottomrings[i].renderer.enabled=true;
	}
	
	for(int i=0;i<thebuttons.Length;i++){
	// Durations are staggered by index, 0.2 s for button 0 up to 0.6 s for button 8, so buttons
	// fan out one after another.
	MoveToPosition(i,targetpositions[i],0.2f+0.05f*i);
	}
		
	}
	
	/// <summary>
	/// Collapses the ring to the parent button given by original, moves it to half radius at its
	/// recorded slot, and fans the rocket buttons out as its children on a six-slot ring.
	/// </summary>
	void SubMenuFormation(int original, bool cruise, bool irbm, bool icbm, bool up1, bool up2, bool up3, float angle, float radius){
	int position=0;
	// The parent slot comes from Menu1Formation's counts: parentbldnbr for 1, parentdstnbr for 4,
	// otherwise 0.
	if(original==1){
	position=parentbldnbr;
	}
	else if(original==4){
	position=parentdstnbr;
	}	

	mainmenu=original;

	// Reparenting makes the rockets start at the chosen button's centre and move with it as it
	// travels.
	for(int i=5;i<8;i++){
	thebuttons[i].parent=thebuttons[original];
	thebuttons[i].localPosition=Vector3.zero;
	}
	
	//cruisemissile
	if(cruise){
		thebuttons[5].gameObject.SetActiveRecursively(true);
		turningtexts[5].gameObject.SetActiveRecursively(false);
		buttoncolliders[5].enabled=true;
		// Children sit at slots 0, 1 and 2 of six, turned back about a sixth of a turn and forward
		// by position/parentnbr of a turn, such as 12/27 for parentbldnbr 12 on a 27-slot ring.
		targetpositions[5]=getPointOnCircle(Vector3.zero, radius, 6, 0, -0.166f+1f/parentnbr*position);
		turningtexts[5].localEulerAngles=new Vector3(0f,0f,360/6*4);
		// Each rocket label gets the 03_debuild sprite, looked up by name through changetexts[2].
		changetexts[0].spriteId=changetexts[2].GetSpriteIdByName("03_debuild");

	}
	else{
		thebuttons[5].gameObject.SetActiveRecursively(false);
		turningtexts[5].gameObject.SetActiveRecursively(false);
		targetpositions[5]= Vector3.zero;
	}

	//irbm
	if(irbm){
		thebuttons[6].gameObject.SetActiveRecursively(true);
		turningtexts[6].gameObject.SetActiveRecursively(false);
		buttoncolliders[6].enabled=true;
		targetpositions[6]=getPointOnCircle(Vector3.zero, radius, 6, 1, -0.166f+1f/parentnbr*position);
		turningtexts[6].localEulerAngles=new Vector3(0f,0f,360/6*5);
		changetexts[1].spriteId=changetexts[2].GetSpriteIdByName("03_debuild");
	}
	else{
		thebuttons[6].gameObject.SetActiveRecursively(false);
		turningtexts[6].gameObject.SetActiveRecursively(false);
		targetpositions[6]= Vector3.zero;
	}
	//icbm
	if(icbm){
		thebuttons[7].gameObject.SetActiveRecursively(true);
		turningtexts[7].gameObject.SetActiveRecursively(false);
		buttoncolliders[7].enabled=true;
		targetpositions[7]=getPointOnCircle(Vector3.zero, radius, 6, 2, -0.166f+1f/parentnbr*position);
		turningtexts[7].localEulerAngles=new Vector3(0f,0f,360/6*6);
		changetexts[2].spriteId=changetexts[2].GetSpriteIdByName("03_debuild");
	}
	else{
		thebuttons[7].gameObject.SetActiveRecursively(false);
		turningtexts[7].gameObject.SetActiveRecursively(false);
		targetpositions[7]= Vector3.zero;
	}
	
	// This also clears the colliders set above; Update turns each back on when its button arrives.
	for(int i=0;i<buttonsprites.Length;i++){
	buttoncolliders[i].enabled=false;
	}
	
	// Of the first five buttons only original stays, placed at half radius on its own main-ring
	// slot; the rest collapse and hide at once.
	for(int i=0;i<5;i++){
	 if(i!=original){
	 targetpositions[i]=Vector3.zero;
	 buttoncolliders[i].enabled=false;
	 thebuttons[i].gameObject.SetActiveRecursively(false);
	 turningtexts[i].gameObject.SetActiveRecursively(false);
	 }
	 else{
	 targetpositions[i]=getPointOnCircle(Vector3.zero, radius/2, parentnbr, position,0f);
	 }
	}
	
	for(int i=0;i<thebuttons.Length;i++){
	MoveToPosition(i,targetpositions[i],0.2f+0.05f*i);
	}	
	}
	
	
	/// <summary>
	/// Plays sound 4 and hides every button, text and collider at once. It then tweens all buttons
	/// to the centre faster than the opening, at 0.1 s plus 0.03 s per index, and hides the bottom
	/// rings.
	/// </summary>
	void CloseEverything(){
	sm.StartExternalSoundPlay(4);	
	for(int i=0;i<thebuttons.Length;i++){
	targetpositions[i]=new Vector3(0,0,0);
	
	Renderer rendi = buttonsprites[i].renderer;
	rendi.enabled=false;
	turningtexts[i].gameObject.SetActiveRecursively(false);
	buttoncolliders[i].enabled=false;
	
	MoveToPosition(i,targetpositions[i],0.1f+0.03f*i);
	}
	
	for(int i=0;i<bottomrings.Length;i++){
	bottomrings[i].renderer.enabled=false;
	}
	
	}
	
	void EndMenu(){
	menuisactive=false;
	// Deactivating the object also runs OnDisable, which detaches the click handlers.
	this.gameObject.SetActiveRecursively(false);	
	}
	
	
	//ab hier eigentlicher spielcode mit menu

	public void StartMenu(bool atk, bool atk2, bool def, bool bld, bool exp, bool rsr, bool dst, bool cruise, bool irbm, bool icbm, bool up1, bool up2, bool up3){
	// Plays sound 3 and activates the object first so OnEnable attaches click handlers. It then
	// snaps every button to the centre and clears its timers so the ring opens from the middle.
	sm.StartExternalSoundPlay(3);	
	this.gameObject.SetActiveRecursively(true);
	endmenu=false;
	menuisactive=true;
	
	for(int i=0;i<thebuttons.Length;i++){
	thebuttons[i].localPosition=Vector3.zero;
	buttoncolliders[i].enabled=false;
	animatebutton[i]=false;
	timedurations[i]=0;
	totaltimes[i]=0;
	}
	Menu1Formation(atk, atk2, def, bld, exp, rsr, dst, desiredradius, cruise, irbm, icbm, up1, up2, up3);
	}
	
	public void BackToStartMenu(bool atk, bool atk2, bool def, bool bld, bool exp, bool rsr, bool dst, bool cruise, bool irbm, bool icbm, bool up1, bool up2, bool up3){
	// Like StartMenu but with no sound or snap to the centre, so buttons glide from their submenu
	// places into the ring; texts stay hidden until Update shows them on arrival.
	this.gameObject.SetActiveRecursively(true);
	endmenu=false;
	menuisactive=true;
	
	for(int i=0;i<thebuttons.Length;i++){
	buttoncolliders[i].enabled=false;
	turningtexts[i].gameObject.SetActiveRecursively(false);
	animatebutton[i]=false;
	timedurations[i]=0;
	totaltimes[i]=0;
	}
	Menu1Formation(atk, atk2, def, bld, exp, rsr, dst, desiredradius, cruise, irbm, icbm, up1, up2, up3);
	}
	
	
	public void Buildmenu(bool r1, bool r2, bool r3, bool upg1, bool upg2, bool upg3){
	// Opens the submenu around button 1 at radius 20; Destroymenu does the same around button 4.
	SubMenuFormation(1, r1, r2, r3, upg1, upg2, upg3, 0, 20);
	}
	
	public void Destroymenu(bool r1, bool r2, bool r3, bool upg1, bool upg2, bool upg3){
	SubMenuFormation(4, r1, r2, r3, upg1, upg2, upg3, 0, 20);	
	}
	
	public void AttackMenu(){
	CloseEverything();
	}
	public void ResearchMenu(){
	}
	public void DisableMenu(){
	// The close starts first and endmenu marks it as final, so Update runs EndMenu once every
	// button has reached the centre.
	CloseEverything();
	endmenu=true;	
	}
	
	
	public void ExpandMenu(){
	CloseEverything();	
	}
	

	
	
	//press button functions
	
	public void PressAttack(){
	playerscript.SelectAttack();
	}	
	public void PressBuild(){
	playerscript.SelectBuild();	
	}
	public void PressRocket1(){
	// mainmenu 4 means the destroy submenu is open, so the rocket buttons request removal; any
	// other value requests a build.
	if(mainmenu!=4){
	playerscript.BuildRequest(1);
	}
	else{
	playerscript.DestroyRequest(1);
	}
	}
	public void PressRocket2(){
	if(mainmenu!=4){
	playerscript.BuildRequest(2);
	}
	else{
	playerscript.DestroyRequest(2);
	}	
	}
	public void PressRocket3(){
	if(mainmenu!=4){
	playerscript.BuildRequest(3);
	}
	else{
	playerscript.DestroyRequest(3);
	}	
	}
	
	
	public void PressExpand(){
	playerscript.SelectExpand();
	}
	public void PressDefend(){
	playerscript.SelectDefend();
	}	
	public void PressResearch(){
	playerscript.SelectResearch();
	}
	
	public void PressDestroy(){
	playerscript.SelectDestroy();	
	}
	
	
	public SoundMachine sm;
	
	bool draged=false;
	/// <summary>
	/// Written from outside; while true, a mouse release is not turned into a button click.
	/// </summary>
	public bool Draged {
	get {return draged;}
	set {draged=value;}
	}
	
	public tk2dUIItem[] wiredButtons;
	
	void OnEnable() {
	  // OnEnable and OnDisable tie the subscription to the object's active state, so repeated open
	  // and close cycles do not attach the handler twice.
	  foreach (tk2dUIItem t in wiredButtons) {
		t.OnClickUIItem += OnTK2DClick;
	  }
	}
	
	void OnDisable() {
	  foreach (tk2dUIItem t in wiredButtons) {
		t.OnClickUIItem -= OnTK2DClick;
	  }
	}
	
	void OnTK2DClick(tk2dUIItem uiItem) {
		// Dispatches by the clicked object's name: the last character is split off. If it is a
		// digit, the rest names a public method called with that digit as an int, so a name Foo3
		// calls Foo(3); otherwise the rest is called with no arguments.
		string namer=uiItem.name.Substring(0,uiItem.name.Length-1);
		string ender=uiItem.name.Substring(uiItem.name.Length-1,1);
		int result;
		
		bool hasnumber = System.Int32.TryParse( ender , out result );
		 if(hasnumber){
			try{
			// GetMethod returns null for an unknown name, and calling Invoke on null throws the
			// NullReferenceException logged below.
			typeof (radialmaster).GetMethod(namer).Invoke(this, new object[]{result});
			}
			catch (System.NullReferenceException) {
			Debug.LogWarning("No Method found with Name: "+namer);
			}
		}
		else{
			try{
			typeof (radialmaster).GetMethod(namer).Invoke(this, null);
			}
			catch (System.NullReferenceException) {
			Debug.LogWarning("No Method found with Name: "+namer);	
			}
		}
	}
}
