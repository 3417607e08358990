/*
 * Drives every menu screen as a set of MenuPage objects that fade in and out over a fixed number
 * of frames. Start builds the pages, each wiring its buttons to inspector-assigned UI elements,
 * and registers them in one static list. Update then advances them all each frame and eases the
 * camera background toward the active page's color. MenuPage.Go starts fading out the current page
 * and records the new one; when that fade-out ends, the old page hides its elements and calls
 * getIn on the new active page. Game state is read and written through
 * GameController.mainController and DataSave.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class UIManager : MonoBehaviour {

	
	/// <summary>
	/// Set in Start before any page is built, because every page constructor and button callback
	/// reaches its UI elements through this static reference.
	/// </summary>
	public static UIManager ui_mgr;

	public Button play;
	public Image logo;
	public Button[] actions;
	public Sprite soundon;
	public Sprite soundoff;


	public Button[] levels;
	public Image LevelsLogo;
	public Button toMainMenu;

	public Text score;

	public Image completed;
	public Image failed;
	public Button retry;
	public Button goLevels;
	public Button nextLevel;
	public Image joysmile;
	public Image sadsmile;



	public Image tutorialimage;
	public Button nextTip;
	public Sprite[] tips;
	public Color tutorialColor;

	public Text inf_logo;
	public Text inf_score;
	public Text inf_best;
	public Button inf_replay;
	public Button inf_levels;

	public Sprite[] numbers;
	public Image firstn;
	public Image secondn;

	public string android_rate_link = "market://details?id=YOUR_APP_ID";
	public string ios_rate_link = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";



	public GameUI gameui;
	public MainMenu mainmenu;
	public LevelMenu levelmenu;
	public GameOver gameover;
	public Tutorial tutorial;
	public InfinityOver infoover;

	/// <summary>
	/// The main menu is made active and faded in first; the other pages are registered but stay
	/// hidden until MenuPage.Go selects them. Lambdas such as the tutorial button read
	/// ui_mgr.tutorial only when clicked, so those pages can be built later.
	/// </summary>
	void Start(){
		ui_mgr = this;
		mainmenu = new MainMenu();
		MenuPage.Register(mainmenu);
		MenuPage.active = mainmenu;
		mainmenu.getIn();

		levelmenu = new LevelMenu();
		MenuPage.Register(levelmenu);

		gameui = new GameUI();
		MenuPage.Register(gameui);
		gameover = new GameOver();
		MenuPage.Register(gameover);

		tutorial = new Tutorial();
		MenuPage.Register(tutorial);

		infoover = new InfinityOver();
		MenuPage.Register(infoover);

	}

	void Update(){
		MenuPage.UpdateAll();
		// Moves the camera color a tenth of the way toward the target each frame, so a channel
		// going from 0 toward 1 takes the values 0.1, 0.19, 0.271 and so on.
		GameController.mainController.cam.backgroundColor = GameController.mainController.cam.backgroundColor - (GameController.mainController.cam.backgroundColor-MenuPage.active.background())/10;
	}


	/// <summary>
	/// Converts hue, saturation and lightness, each in 0..1, to an opaque color by splitting the
	/// hue circle into six sextants. Worked example with the values background() uses, s = l = 0.5:
	/// v = 0.75, m = 0.25, sv = 2/3; h = 0.25 gives h*6 = 1.5, sextant 1, fract 0.5, vsf = 0.25,
	/// mid2 = 0.5, so the color is (0.5, 0.75, 0.25).
	/// </summary>
	public static Color HSL2RGB(float h, float sl, float  l){
		float v;
		float r,g,b;
		
		r = l;   // default to gray
		g = l;
		b = l;
		v = (l <= 0.5f) ? (l * (1.0f + sl)) : (l + sl - l * sl);
		// v is the largest channel value; when it is 0 (l = 0), all channels keep the gray
		// default.
		if (v > 0){
			float m;
			float sv;
			int sextant;
			float fract, vsf, mid1, mid2;
			
			m = l + l - v;
			sv = (v - m ) / v;
			h *= 6.0f;
			// h must be below 1: h = 1 gives sextant 6, which no case handles, so the gray default
			// is returned.
			sextant = (int)h;
			fract = h - sextant;
			vsf = v * sv * fract;
			mid1 = m + vsf;
			mid2 = v - vsf;
			switch (sextant)
			{
			case 0:
				r = v;
				g = mid1;
				b = m;
				break;
			case 1:
				r = mid2;
				g = v;
				b = m;
				break;
			case 2:
				r = m;
				g = v;
				b = mid1;
				break;
			case 3:
				r = m;
				g = mid2;
				b = v;
				break;
			case 4:
				r = mid1;
				g = m;
				b = v;
				break;
			case 5:
				r = v;
				g = m;
				b = mid2;
				break;
			}
		}
		return new Color(){a = 1,r = r, g = g, b = b};
	}


	/// <summary>
	/// Base page with a fade state machine. getIn and getOut start an animation of all steps, and
	/// Update advances it. Subclasses fill the _getIn, _Update and _closed hooks to show, fade and
	/// hide their own elements.
	/// </summary>
	public class MenuPage {
		public bool visible;
		public int stage;
		public bool animate;
		/// <summary>
		/// Number of Update calls one fade lasts; a full page switch takes twice this, a fade-out
		/// followed by a fade-in.
		/// </summary>
		public int all = 40;
		/// <summary>
		/// Fade progress for subclasses: it counts up 1..all while fading in and down all-1..0
		/// while fading out, so realstage/all serves directly as the alpha.
		/// </summary>
		protected int realstage;
		/// <summary>
		/// Hue shared by every page that uses the default background, so the color cycle carries on
		/// across page changes.
		/// </summary>
		private static float cl = 0;

		public static MenuPage active = null;

		/// <summary>
		/// Holds every page built in Start; each is updated every frame in registration order, and
		/// pages that are not animating do nothing.
		/// </summary>
		static System.Collections.ArrayList registred = new System.Collections.ArrayList();
		/// <summary>
		/// visible stays false during the fade-in and flips to true when it ends; _getIn runs first
		/// so the elements are active before they fade in.
		/// </summary>
		public void getIn(){
			visible = false;
			animate = true;
			stage = 0;
			_getIn();
		}

		/// <summary>
		/// The elements stay active during the fade-out and are hidden only when _closed runs at
		/// its end.
		/// </summary>
		public void getOut(){
			visible = true;
			animate = true;
			stage = 0;
			_getOut();
		}

		public virtual Color background(){
			// Advances the hue by 0.0002 per call and wraps it, so a full cycle takes 5000 calls,
			// one per frame while this page is active.
			cl+= 0.0002f;
			cl %= 1;
			return UIManager.HSL2RGB(cl, 0.5f, 0.5f);
		}

		public void Update(){
			if (animate){
				stage ++;
				if (visible){
					realstage = all - stage;
				}
				else {
					realstage = stage;
				}
				_Update();
				// After all steps the visibility flips. A finished fade-out hides this page and
				// then fades in whichever page is active now, which is how Go hands over. Example:
				// main menu to level menu is 40 frames of fade-out, then LevelMenu.getIn starts
				// its own 40-frame fade-in.
				if (stage == all){
					animate = false;
					visible = !visible;
					if (!visible){
						_closed();
						active.getIn();
					}
				}
			}
		}

		virtual protected void _getIn(){}
		virtual protected void _getOut(){}
		virtual protected void _Update(){}
		virtual protected void _closed(){}

		/// <summary>
		/// Only records the new page; the switch completes when the old page's fade-out ends. Going
		/// to the page that is already active, as Tutorial does, fades it out and back in and runs
		/// its _getIn again.
		/// </summary>
		public static void Go(MenuPage page){
			active.getOut();
			active = page;
		}


		public static void Register(MenuPage page){
			registred.Add(page);
		}

		public static void UpdateAll(){
			foreach (MenuPage p in registred){
				p.Update();
			}
		}
	}

	/// <summary>
	/// Main menu. It wires the rate, play, tutorial, no-ads and sound buttons by their index in
	/// actions, so that array needs at least four entries in that order.
	/// </summary>
	public class MainMenu : MenuPage{
	
		public MainMenu(){
			ui_mgr.actions[0].onClick.AddListener(() => {
				// iPhone players get the iOS store link; every other platform gets the Android
				// one.
				Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? ui_mgr.ios_rate_link : ui_mgr.android_rate_link);
			});
			ui_mgr.play.onClick.AddListener(() => {
				MenuPage.Go(ui_mgr.levelmenu); 
			});
			ui_mgr.actions[1].onClick.AddListener(() => {
				// The tutorial returns to the main menu after its last tip.
				ui_mgr.tutorial.showTutorial(this); 
			});
			ui_mgr.actions[3].onClick.AddListener(() => {
				DataSave.sound = !DataSave.sound;
				setRightSoundSprite();
			});
			ui_mgr.actions[2].onClick.AddListener(() => {
				// A purchase starts only while ads are still enabled; Purchaser.ProcessPurchase
				// clears DataSave.Ads when the no-ads product is bought.
				if (DataSave.Ads){
					Purchaser.p.BuyNoAds();
				}
			});
			// If ads are already off, the no-ads button is disabled when the menu is built.
			if (!DataSave.Ads){
				ui_mgr.actions[2].interactable = false;
			}
			setRightSoundSprite();
		}

		public void setRightSoundSprite(){
			if (DataSave.sound){
				ui_mgr.actions[3].image.sprite = ui_mgr.soundon;

			}
			else {
				ui_mgr.actions[3].image.sprite = ui_mgr.soundoff;
			}
		}

		protected override void _getIn(){
			ui_mgr.play.image.gameObject.active = true;
			foreach (Button b in ui_mgr.actions){
				b.gameObject.active = true;
			}
			ui_mgr.logo.gameObject.active = true;
		}

		protected override void _getOut(){
		}

		protected override void _Update(){
			if (animate){
				Color white = Color.white;
				// The alpha is realstage/all, so at realstage 20 of 40 it is 0.5, halfway through
				// either fade.
				white.a = (realstage*1.0f)/all;
				ui_mgr.play.image.color = white;
				foreach (Button b in ui_mgr.actions){
					b.image.color = white;
				}
				ui_mgr.logo.color = white;
			}
		}

		protected override void _closed(){
			ui_mgr.play.image.gameObject.active = false;
			foreach (Button b in ui_mgr.actions){
				b.gameObject.active = false;
			}
			ui_mgr.logo.gameObject.active = false;
		}
	}

	/// <summary>
	/// Level select. Its constructor also wires the retry and next-level buttons that GameOver
	/// shows, since both lead into goLevel.
	/// </summary>
	public class LevelMenu : MenuPage{

		public LevelMenu(){
			ui_mgr.levels[0].onClick.AddListener(() => {
				// Level 0 shows the tutorial first, with the game page as its destination.
				// level_num is set right after that call, well before GameUI's _getIn runs at the
				// end of the tutorial.
				ui_mgr.tutorial.showTutorial(ui_mgr.gameui);
				GameController.mainController.level_num = 0;
			});
			ui_mgr.levels[1].onClick.AddListener(() => {
				goLevel(1);
			});
			ui_mgr.levels[2].onClick.AddListener(() => {
				goLevel(2);
			});
			ui_mgr.levels[3].onClick.AddListener(() => {
				goLevel(3);
			});
			ui_mgr.levels[4].onClick.AddListener(() => {
				goLevel(4);
			});
			ui_mgr.levels[5].onClick.AddListener(() => {
				goLevel(5);
			});
			ui_mgr.levels[6].onClick.AddListener(() => {
				goLevel(6);
			});	
			ui_mgr.levels[7].onClick.AddListener(() => {
				goLevel(7);
			});	
			ui_mgr.levels[8].onClick.AddListener(() => {
				goLevel(8);
			});	
			ui_mgr.levels[9].onClick.AddListener(() => {
				goLevel(9);
			});	
			ui_mgr.levels[10].onClick.AddListener(() => {
				goLevel(10);
			});	
			ui_mgr.levels[11].onClick.AddListener(() => {
				goLevel(11);
			});		

			ui_mgr.toMainMenu.onClick.AddListener(() => {
				MenuPage.Go(ui_mgr.mainmenu); 
			});

			ui_mgr.nextLevel.onClick.AddListener(() => {
				// GameOver decides whether this button is enabled.
				goLevel(GameController.mainController.level_num+1);
			});

			ui_mgr.retry.onClick.AddListener(() => {
				goLevel(GameController.mainController.level_num);
			});
		}

		protected override void _getIn(){
			print("what's wrong&");
			var levels = DataSave.levels;
			// Each button's enabled state comes from DataSave.levels at the same index, so that
			// collection needs at least as many entries as there are level buttons.
			for (int i=0; i<ui_mgr.levels.Length; i++){
				ui_mgr.levels[i].gameObject.active = true;
				ui_mgr.levels[i].interactable = levels[i];
			}
			ui_mgr.toMainMenu.gameObject.active = true;
			ui_mgr.LevelsLogo.gameObject.active = true;
		}

		/// <summary>
		/// The level is set before switching, so GameUI's _getIn, which starts the game, reads it
		/// once the level menu has faded out.
		/// </summary>
		public void goLevel(int level_number){
			GameController.mainController.level_num = level_number;
			MenuPage.Go(ui_mgr.gameui);
		}
		protected override void _getOut(){
		}

		protected override void _Update(){
			if (animate){
				Color white = Color.white;
				white.a = (realstage*1.0f)/all;
				foreach (Button b in ui_mgr.levels){
					b.image.color = white;
				}
				ui_mgr.toMainMenu.image.color = white;
				ui_mgr.LevelsLogo.color = white;

				
			}
		}

		protected override void _closed(){
			for (int i=0; i<ui_mgr.levels.Length; i++){
				ui_mgr.levels[i].gameObject.active = false;
			}
			ui_mgr.toMainMenu.gameObject.active = false;
			ui_mgr.LevelsLogo.gameObject.active = false;
			
		}
	}

	/// <summary>
	/// In-game page: fading in starts the game through GameController, and level 11 also shows the
	/// score text.
	/// </summary>
	public class GameUI : MenuPage{


		protected override void _getIn(){
			GameController.mainController.GameStart();
			if (GameController.mainController.level_num == 11){
				ui_mgr.score.gameObject.active = true;
			}
		}
		protected override void _getOut(){

		}

		/// <summary>
		/// Returning the camera's current color makes the easing in UIManager.Update change
		/// nothing, so the background is left as it is; level 11 uses the cycling hue instead.
		/// </summary>
		public override Color background(){
			if (GameController.mainController.level_num == 11){
				return base.background();
			}
			else {
				return GameController.mainController.cam.backgroundColor;
			}
		}

		protected override void _Update(){
			if (animate){
				Color white = Color.white;
				white.a = (realstage*1.0f)/all;
				ui_mgr.score.color = white;
			}
		}


		protected override void _closed(){
			ui_mgr.score.gameObject.active = false;
		}
	}

	/// <summary>
	/// Result screen after a level. It shows the happy or sad pair according to
	/// GameController.mainController.succes, along with the retry, next-level and level-select
	/// buttons.
	/// </summary>
	public class GameOver : MenuPage{
		public GameOver(){
			ui_mgr.goLevels.onClick.AddListener(() =>{
				MenuPage.Go(ui_mgr.levelmenu);
			});
		}
		protected override void _getIn(){
			// Next level is enabled from DataSave.levels at (level_num + 1) mod 13: level 10 reads
			// index 11, and level 12 wraps to index 0.
			ui_mgr.nextLevel.interactable = DataSave.levels[(GameController.mainController.level_num+1)%13];
			ui_mgr.nextLevel.gameObject.active = true;
			ui_mgr.retry.gameObject.active = true;
			ui_mgr.goLevels.gameObject.active = true;
			if (GameController.mainController.succes){
				ui_mgr.joysmile.gameObject.active = true;
				ui_mgr.completed.gameObject.active = true;
			}
			else{
				ui_mgr.sadsmile.gameObject.active = true;
				ui_mgr.failed.gameObject.active = true;
			}
		}

		protected override void _getOut(){
	
		}

		protected override void _Update(){
			if (animate){
				Color white = Color.white;
				white.a = (realstage*1.0f)/all;
				if (GameController.mainController.succes){
					ui_mgr.joysmile.color = white;
					ui_mgr.completed.color = white;
				}
				else{
					ui_mgr.sadsmile.color = white;
					ui_mgr.failed.color = white;
				}
				ui_mgr.nextLevel.image.color = white;
				ui_mgr.retry.image.color = white;
				ui_mgr.goLevels.image.color = white;
			}
		}

		protected override void _closed(){
			ui_mgr.nextLevel.gameObject.active = false;
			ui_mgr.retry.gameObject.active = false;
			ui_mgr.goLevels.gameObject.active = false;
			// Reads succes again, so the pair hidden here is the one shown in _getIn only while
			// succes is unchanged since then.
			if (GameController.mainController.succes){
				ui_mgr.joysmile.gameObject.active = false;
				ui_mgr.completed.gameObject.active = false;
			}
			else{
				ui_mgr.sadsmile.gameObject.active = false;
				ui_mgr.failed.gameObject.active = false;
			}
		}
	}
	/// <summary>
	/// Shows tips one at a time, then hands over to the page given to showTutorial.
	/// </summary>
	public class Tutorial : MenuPage{
		int tip = 0;
		/// <summary>
		/// The page to switch to after the last tip.
		/// </summary>
		MenuPage go = null;

		public Tutorial(){
			ui_mgr.nextTip.onClick.AddListener(() => {nextTip();});
		}

		/// <summary>
		/// Each tip change is a fade-out and fade-in of this same page, because _getIn loads the
		/// sprite for the current tip. With three tips, tip runs 0, 1, 2, and wrapping back to 0
		/// leaves for go.
		/// </summary>
		public void nextTip(){
			tip ++;
			tip %= ui_mgr.tips.Length;
			if (tip != 0){
				MenuPage.Go(this);
			}
			else {
				MenuPage.Go(go);
			}
		}

		protected override void _getIn(){
			ui_mgr.tutorialimage.sprite = ui_mgr.tips[tip];
			ui_mgr.nextTip.gameObject.active = true;
			ui_mgr.tutorialimage.gameObject.active = true;
		}

		/// <summary>
		/// Resetting tip here makes the tips start over every time the tutorial opens.
		/// </summary>
		public void showTutorial(MenuPage next){
			go = next;
			tip = 0;
			MenuPage.Go(this);
		}

		/// <summary>
		/// Uses a fixed inspector color instead of the cycling hue.
		/// </summary>
		public override Color background(){
			return ui_mgr.tutorialColor;
		}

		protected override void _getOut(){

		}

		protected override void _Update(){
			if (animate){
				Color white = Color.white;
				white.a = (realstage*1.0f)/all;
				ui_mgr.nextTip.image.color = white;
				ui_mgr.tutorialimage.color = white;
			}
		}


		protected override void _closed(){
			ui_mgr.nextTip.gameObject.active = false;
			ui_mgr.tutorialimage.gameObject.active = false;
		}
	}


	/// <summary>
	/// End screen for the endless mode: it records a new best score, shows the score and the best,
	/// and offers replay or level select.
	/// </summary>
	public class InfinityOver : MenuPage{

		public InfinityOver(){
			ui_mgr.inf_levels.onClick.AddListener(() =>{
				MenuPage.Go(ui_mgr.levelmenu);
			});
			ui_mgr.inf_replay.onClick.AddListener(() =>{
				MenuPage.Go(ui_mgr.gameui);
			});
		}

		protected override void _getIn(){
			// best only grows; an equal score leaves it unchanged.
			if (GameController.mainController.score > DataSave.best){
				DataSave.best = GameController.mainController.score;
			}
			ui_mgr.inf_score.text = GameController.mainController.score + string.Empty;
			ui_mgr.inf_best.text = "Best "+DataSave.best;
			// The two digit images show the tens and units of the score: 47 gives 4 and 7, and 123
			// gives 2 and 3. numbers therefore needs ten sprites indexed by digit.
			int first = (GameController.mainController.score/10)%10;
			int second = (GameController.mainController.score%10);
			ui_mgr.firstn.sprite = ui_mgr.numbers[first];
			ui_mgr.secondn.sprite = ui_mgr.numbers[second];
			ui_mgr.inf_logo.gameObject.active = true;
			ui_mgr.inf_best.gameObject.active = true;
			ui_mgr.inf_levels.gameObject.active = true;
			ui_mgr.inf_replay.gameObject.active = true;
			ui_mgr.firstn.gameObject.active = true;
			ui_mgr.secondn.gameObject.active = true;
		}

		protected override void _getOut(){
			
		}

		protected override void _Update(){
			if (animate){
				Color white = Color.white;
				white.a = (realstage*1.0f)/all;
				ui_mgr.inf_logo.color = white;
				ui_mgr.inf_score.color = white;
				ui_mgr.inf_best.color = white;
				ui_mgr.inf_levels.image.color = white;
				ui_mgr.inf_replay.image.color = white;
				ui_mgr.firstn.color = white;
				ui_mgr.secondn.color = white;
			}
		}
		
		
		/// <summary>
		/// Deactivates the elements only after the fade-out, so they stay visible while fading.
		/// </summary>
		protected override void _closed(){
			ui_mgr.inf_logo.gameObject.active = false;
			ui_mgr.firstn.gameObject.active = false;
			ui_mgr.secondn.gameObject.active = false;
			ui_mgr.inf_best.gameObject.active = false;
			ui_mgr.inf_levels.gameObject.active = false;
			ui_mgr.inf_replay.gameObject.active = false;
		}
	}








}
