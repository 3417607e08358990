/*
 * Runs rounds of a ball-bouncing game: each tap adds a platform, the ball bounces off platforms,
 * each new bounce scores, and falling too far below the newest platform ends the round. Start
 * builds the level sets. GameStart picks levelsets[level_num] and resets the ball, camera and
 * platforms. Update raises the newest platform, tests bounces, steps BallPhysics, moves the camera
 * and checks for a fall. Score changes drive progression: reaching the set's count wins and
 * unlocks the next set through DataSave, and each even score swaps in another Level, whose nested
 * classes restyle or turn the camera through the static mainController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameController mainController;
    public GameObject ball;
    public GameObject block;
    public Camera cam;
    public ArrayList blocks;
    public bool game = true;
    /// <summary>
    /// Half-width of the bounce window: vertical distance must be under delta plus the ball's u_y,
    /// and horizontal distance under delta plus 0.2.
    /// </summary>
    private float delta = 0.3f;
    /// <summary>
    /// Per-frame rise of the newest platform; it also sets how far below the last platform the next
    /// one spawns.
    /// </summary>
    public float upward_speed = 0.0003f;
    /// <summary>
    /// Added to upward_speed on each scoring bounce while upward_speed is at most 0.1.
    /// </summary>
    public float upward_acc = 0.00006f;
    /// <summary>
    /// Index in blocks of the platform last scored on, so repeated contacts with it add no points;
    /// -1 means none yet.
    /// </summary>
    private int forbidden = -1;

    public BallPhysics ball_ph;
    public Text score_label;
    private int score_;
    /// <summary>
    /// Setting the score updates the label and drives progression, so assign it rather than score_.
    /// </summary>
    public int score
    {
        get
        {
            return score_;
        }
        set
        {
            score_ = value;
            score_label.text = "" + score_;
            // Reaching the set's count wins: GameOver runs first, then the next set is unlocked
            // and saved. For example, winning set 2 unlocks levels[3].
            if (levelsets[level_num].count == score)
            {
                succes = true;
                bool[] levels = DataSave.levels;
                GameOver();
                // Winning set 5 also unlocks the random set 11.
                if (level_num == 5) levels[11] = true;
                levels[level_num + 1] = true;
                DataSave.levels = levels;
            }
            // Every even score that did not win moves to levels[score / 2]. For example, score 4
            // activates levels[2], and score 0 activates levels[0].
            else if (score_ % 2 == 0) { setActiveLevel(levels[score_ / 2]); }
        }
    }
    /// <summary>
    /// Builds the default level list and twelve level sets; each set pairs its Level sequence with
    /// the score that wins it. colors needs at least 28 entries, because index 27 is read.
    /// </summary>
    private void loadLevels()
    {
        levels = new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[0]),new FirstLevel()}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[1]),new RotatedLevel(new Vector3(0,0,0))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[2]),new RotatedLevel(new Vector3(0,0,180))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[3]),new RotatedLevel(new Vector3(0,0,0))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[4]),new MovingLevel(new Vector3(0,0,0.5f))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[5]),new RotatedLevel(new Vector3(0,0,90))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[6]),new RotatedLevel(new Vector3(0,0,0))}),
        };

        levelsets = new LevelSet[12];
        levelsets[0] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[0]),new FirstLevel()}),
            new ColoredLevel(colors[1]),
            new ColoredLevel(colors[2]),
        },5);
        levelsets[1] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[3]),new FirstLevel()}),
            new RotatedLevel(new Vector3(0,0,0)),
            new ColoredLevel(colors[4]),
            new ColoredLevel(colors[5]),
        },8);
        levelsets[2] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[6]),new FirstLevel()}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[7]),new RotatedLevel(new Vector3(0,0,0))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[8]),new RotatedLevel(new Vector3(0,180,0))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[9]),new RotatedLevel(new Vector3(0,0,0))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[10]),new RotatedLevel(new Vector3(0,180,0))})
        },10);
        levelsets[3] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[10]),new FirstLevel()}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[11]),new RotatedLevel(new Vector3(0,0,0))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[12]),new RotatedLevel(new Vector3(0,0,180))}),
            new ColoredLevel(colors[12]),
            new ColoredLevel(colors[13]),
            new ColoredLevel(colors[14])
        }, 12);
        levelsets[4] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[14]),new FirstLevel()}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[13]),new RotatedLevel(new Vector3(0,180,180))}),
            new ColoredLevel(colors[12]),
            new ColoredLevel(colors[11]),
            new ColoredLevel(colors[10]),
        },9);
        levelsets[5] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[15]),new FirstLevel()}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[16]),new RotatedLevel(new Vector3(0,180,90))}),
            new ColoredLevel(colors[17]),
            new ColoredLevel(colors[18]),
            new LevelComposer(new Level[]{new ColoredLevel(colors[19]),new RotatedLevel(new Vector3(0,180,270))}),
            new ColoredLevel(colors[20]),
            new ColoredLevel(colors[21])
        }, 13);
        levelsets[6] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[21]),new FirstLevel()}),
            new ColoredLevel(colors[20]),
            new ColoredLevel(colors[19]),
            new LevelComposer(new Level[]{new ColoredLevel(colors[18]),new MovingLevel(new Vector3(0,0,0.3f))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[17]),new RotatedLevel(new Vector3(0,180,0))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[16]),new MovingLevel(new Vector3(0,0,-0.3f))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[15]),new RotatedLevel(new Vector3(0,180,0))}),
            new ColoredLevel(colors[14]),
        }, 15);
        levelsets[7] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[19]),new FirstLevel()}),
            new ColoredLevel(colors[20]),
            new LevelComposer(new Level[]{new ColoredLevel(colors[21]),new MovingLevel(new Vector3(0,0,0.2f))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[22]),new MovingLevel(new Vector3(0,0,0.3f))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[23]),new MovingLevel(new Vector3(0,0,0.5f))}),
            new LevelComposer(new Level[]{new ColoredLevel(colors[24]),new MovingLevel(new Vector3(0,0,0.7f))}),
            new RotatedLevel(new Vector3(0,180,0)),
            new ColoredLevel(colors[25]),
            new RotatedLevel(new Vector3(0,0,0)),
            new ColoredLevel(colors[27]),
        }, 19);
        levelsets[9] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[3]),new FirstLevel()}),
            new ColoredLevel(colors[5]),
            new RotatedLevel(new Vector3(0,0,0)),
            new ColoredLevel(colors[7]),
            new RotatedLevel(new Vector3(0,0,180)),
            new MovingLevel(new Vector3(0,0,0.5f)),
            new MovingLevel(new Vector3(0,0,-0.5f)),
            new MovingLevel(new Vector3(0,0,0.5f)),
            new MovingLevel(new Vector3(0,0,-0.5f)),
            new RotatedLevel(new Vector3(0,0,0)),
            new ColoredLevel(colors[9]),
        },21);
        levelsets[8] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[12]),new FirstLevel()}),
            new ColoredLevel(colors[15]),
            new ColoredLevel(colors[17]),
            new MovingLevel(new Vector3(0,0,0.5f)),
            new RotatedLevel(new Vector3(0,180,45)),
            new ColoredLevel(colors[19]),
            new RotatedLevel(new Vector3(0,180,135)),
            new ColoredLevel(colors[20]),
            new RotatedLevel(new Vector3(0,180,0)),
            new ColoredLevel(colors[2]),
            new RotatedLevel(new Vector3(0,0,0)),
            new ColoredLevel(colors[4]),
            new MovingLevel(new Vector3(0,0,-0.5f)),
        },25);
        levelsets[10] = new LevelSet(new Level[]
        {
            new LevelComposer(new Level[]{new ColoredLevel(colors[0]),new FirstLevel()}),
            new ColoredLevel(colors[1]),
            new ColoredLevel(colors[2]),
            new ColoredLevel(colors[3]),
            new ColoredLevel(colors[4]),
            new ColoredLevel(colors[5]),
            new RotatedLevel(new Vector3(0,180,180)),
            new RotatedLevel(new Vector3(0,180,0)),
            new RotatedLevel(new Vector3(0,0,0)),
            new MovingLevel(new Vector3(0,0,0.5f)),
            new MovingLevel(new Vector3(0,0,0.5f)),
            new MovingLevel(new Vector3(0,0,0.5f)),
            new MovingLevel(new Vector3(0,0,0.5f)),
            new MovingLevel(new Vector3(0,0,-0.5f)),
            new MovingLevel(new Vector3(0,0,-0.5f)),
            new MovingLevel(new Vector3(0,0,-0.5f)),
            new MovingLevel(new Vector3(0,0,-0.5f)),
        }, 33);
        // Set 11 opens with FirstLevel and repeats one shared RandomLevel instance in every other
        // slot; its winning count is the array length.
        Level[] lvs = new Level[23456789];
        Level rnd = new RandomLevel();
        lvs[0]=new FirstLevel();
        for (long i = 1; i < lvs.Length; i++)
            lvs[i] = rnd;
        levelsets[11] = new LevelSet(lvs, lvs.Length);
    }

    /// <summary>
    /// Registers the static mainController that nested Level classes use to reach the camera and
    /// ball; no round runs until GameStart sets game.
    /// </summary>
    void Start()
    {
        loadLevels();
        blocks = new ArrayList();
        mainController = this;
        game = false;
    }

    /// <summary>
    /// A sequence of levels indexed by score / 2, plus count, which is both the winning score and,
    /// outside set 11, the platform cap in createBlock.
    /// </summary>
    public class LevelSet
    {
        public Level[] levels;
        public int count;
        public LevelSet(Level[] levels,int n)
        {
            this.levels = levels;
            this.count = n;
        }
    }
    /// <summary>
    /// Base level: getIn and getOut set active and call the overridable hooks, and Update runs once
    /// per frame while the level is the active one.
    /// </summary>
    public class Level
    {
        public bool active;

        public void getIn()
        {
            active = true;
            _getIn();
        }

        public void getOut()
        {
            active = false;
            _getOut();
        }

        protected virtual void _getIn()
        {

        }

        protected virtual void _getOut()
        {

        }

        public virtual void Update()
        {

        }
    }
    /// <summary>
    /// Runs several levels as one, forwarding entry, exit and per-frame updates to each in array
    /// order.
    /// </summary>
    public class LevelComposer : Level
    {
        private Level[] levels;

        public LevelComposer(Level[] levels)
        {
            this.levels = levels;
        }

        protected override void _getIn()
        {
            foreach (Level lev in levels)
                lev.getIn();
        }

        protected override void _getOut()
        {
            foreach (Level lev in levels)
                lev.getOut();
        }

        public override void Update()
        {
            foreach(Level lev in levels)
                lev.Update();
        }
    }
    /// <summary>
    /// Fades the camera background toward a target color after entry.
    /// </summary>
    public class ColoredLevel : Level
    {
        public bool setted;
        public Color color;

        public ColoredLevel(Color color)
        {
            this.color = color;
        }

        protected override void _getIn()
        {
            // Re-arms the fade each time the level is entered.
            setted = false;
        }

        protected override void _getOut()
        {

        }

        public override void Update()
        {
            if (!setted)
            {
                // Each frame moves one twentieth of the remaining distance; a channel at 1.0
                // heading to 0.0 reads 0.95, then 0.9025, and so on.
                mainController.cam.backgroundColor -= (mainController.cam.backgroundColor - color)/20;
                // The fade stops once the colors compare equal under Unity's Color equality.
                if (mainController.cam.backgroundColor == color) setted = true;
            }
        }
    }
    /// <summary>
    /// Eases the camera toward fixed Euler angles, then snaps to them.
    /// </summary>
    public class RotatedLevel : Level
    {
        private const int div = 10;
        public Vector3 rotation;
        public bool update = true;

        public RotatedLevel(Vector3 rotation)
        {
            this.rotation = rotation;
        }

        protected override void _getIn()
        {
            update = true;
        }

        protected override void _getOut()
        {

        }

        public override void Update()
        {
            if (update)
            {
                Transform tr = mainController.cam.transform;
                // The remaining angle on each axis is divided by div, so each frame covers a
                // tenth; going from z 180 to 0, the first step is -18 degrees.
                Vector3 diff = new Vector3(rotation.x - tr.eulerAngles.x, rotation.y - tr.rotation.eulerAngles.y, rotation.z - tr.rotation.eulerAngles.z) / div;
                tr.Rotate(diff);
                // Within a squared distance of 15 (under about 3.9 degrees combined), the rest is
                // applied at once and easing stops.
                if ((tr.rotation.eulerAngles - rotation).sqrMagnitude < 15)
                {
                    tr.Rotate(rotation - tr.rotation.eulerAngles);
                    update = false;
                }
            }
        }
    }
    public class FirstLevel : Level
    {
        public FirstLevel() { }

        protected override void _getIn()
        {
            // Quaternion (0,1,0,0) is a 180-degree turn about the y axis, the starting view for
            // each set.
            mainController.cam.transform.rotation = new Quaternion(0, 1, 0, 0);
        }

        protected override void _getOut()
        {
        }

        public override void Update()
        {

        }
    }
    /// <summary>
    /// Spins the camera by the given Euler angles every frame while it is active; 0.5 on z turns it
    /// half a degree per frame.
    /// </summary>
    public class MovingLevel : Level
    {
        private Vector3 rotation;
        public MovingLevel(Vector3 rot)
        {
            rotation = rot;
        }

        protected override void _getIn()
        {
        }

        protected override void _getOut()
        {
        }

        public override void Update()
        {
            mainController.cam.transform.Rotate(rotation);
        }
    }
    /// <summary>
    /// Changes the ball's vertical acceleration while active.
    /// </summary>
    public class GravityJokerLevel : Level
    {
        private float g;
        public GravityJokerLevel(float g)
        {
            this.g = g;
        }

        protected override void _getIn()
        {
        }

        protected override void _getOut()
        {
        }

        public override void Update()
        {
            // This runs before BallPhysics.update, which adds a_y, so the net change to u_y per
            // frame is g instead of a_y.
            mainController.ball_ph.u_y += g;
            mainController.ball_ph.u_y -= mainController.ball_ph.a_y;
        }
    }
    /// <summary>
    /// Picks a new random behavior on each entry and forwards exit and updates to it.
    /// </summary>
    public class RandomLevel : Level
    {
        private Level real;
        public RandomLevel() { }
        protected override void _getIn()
        {
            // n runs from 0 to 99: 30% no effect, 20% turn to y 180, 20% turn to y 0, 10% spin
            // +0.5 on z, 20% spin -0.5 on z.
            int n = Random.Range(0, 100);
            if (n < 30) real = null;
            if (30 <= n && n < 50) real = new RotatedLevel(new Vector3(mainController.cam.transform.rotation.eulerAngles.x, 180, 0));
            if (50 <= n && n < 70) real = new RotatedLevel(new Vector3(mainController.cam.transform.rotation.eulerAngles.x, 0, 0));
            if (70 <= n && n < 80) real = new MovingLevel(new Vector3(0, 0, 0.5f));
            if (80 <= n && n < 100) real = new MovingLevel(new Vector3(0, 0, -0.5f));
            // Any z tilt overrides the roll above with a turn that levels z while keeping the
            // current x and y.
            if (mainController.cam.transform.rotation.eulerAngles.z != 0) real = new RotatedLevel(new Vector3(mainController.cam.transform.rotation.eulerAngles.x, mainController.cam.transform.rotation.eulerAngles.y, 0));
            if (real != null) real.getIn();
        }

        protected override void _getOut()
        {
            if (real != null) real.getOut();
        }

        public override void Update()
        {
            if (real != null) real.Update();
        }
    }
    public Level[] levels;
    public Level active_level;
    public Color[] colors;
    public LevelSet[] levelsets;
    public int level_num=0;
    public bool succes=false;
    
    /// <summary>
    /// The previous level is left before the new one is entered, so passing the same instance
    /// re-enters it and, for RandomLevel, re-rolls it.
    /// </summary>
    public void setActiveLevel(Level newlevel)
    {
        if (active_level != null)
            active_level.getOut();
        active_level = newlevel;
        active_level.getIn();
    }

    /// <summary>
    /// Resets state for a new round of levelsets[level_num]; level_num must be set beforehand.
    /// </summary>
    public void GameStart()
    {
        forbidden = -1;
        // Assigning score runs its setter, which activates levels[0] of the array still held
        // before the next line replaces it.
        score = 0;
        levels = levelsets[level_num].levels;
        setActiveLevel(levels[0]);
        game = true;
        ball_ph.u_x = ball_ph.u_x_initial;
        ball_ph.u_y = ball_ph.u_y_initial;
        ball.GetComponent<Transparenter>().transparency = 1;
        foreach(GameObject destroyed_block in blocks)
        {
            Object.Destroy(destroyed_block);
        }
        blocks.Clear();
        ball.transform.position = new Vector3(1.5f, 0, 0);
        // The starting platform sits below the ball, and the camera is placed 3 units above it
        // before the first new platform is made.
        blocks.Add(Object.Instantiate(block, new Vector3(-0.5f, -5, 0), new Quaternion()));
        cam.transform.position = new Vector3(((GameObject)blocks[blocks.Count - 1]).transform.position.x, ((GameObject)blocks[blocks.Count - 1]).transform.position.y + 3, cam.transform.position.z);
        createBlock();
    }
    public void Play(AudioSource source)
    {
        if (DataSave.sound)
            source.Play();
    }
    int track_counter;
    public AudioSource hit;
    public AudioSource fail;
    public void GameOver()
    {
        // Every round end, win or fall, requests an ad before clearing platforms, unless "no ads"
        // was bought.
        if (DataSave.Ads) AdManager.ad.showAd();
        foreach (GameObject destroyed_block in blocks)
        {
            Object.Destroy(destroyed_block);
        }
        blocks.Clear();
        // Set 11 ends on its own page; other sets go to the game-over page.
        if (level_num != 11)
            UIManager.MenuPage.Go(UIManager.ui_mgr.gameover);
        else UIManager.MenuPage.Go(UIManager.ui_mgr.infoover);
        game = false;
    }
    GameObject activeB;
    public void createBlock()
    {
        // Once the set's platform count is reached (never in set 11), no platform is added and
        // none keeps rising.
        if ((blocks.Count >= levelsets[level_num].count) && level_num != 11)
            activeB = null; else
        {
            // The next platform goes u_x*110 to the right of the last one and upward_speed*100
            // lower; with u_x 0.02 and upward_speed 0.0003, that is 2.2 right and 0.03 down.
            Vector3 vect = new Vector3(((GameObject)blocks[blocks.Count-1]).transform.position.x + ball_ph.u_x*110 - 2*Random.Range(0,1), ((GameObject)blocks[blocks.Count-1]).transform.position.y - upward_speed*100, 0);
            activeB = Instantiate(block, vect, new Quaternion());
            blocks.Add(activeB);
        }
    }
    void Update()
    {
        if (game)
        {
            // Every second frame a copy of the ball is made and becomes the tracked ball, leaving
            // the previous instance in the scene.
            track_counter++;
            if (track_counter > 1)
            {
                track_counter = 0;
                ball = GameObject.Instantiate(ball);
                ball.GetComponent<Transparenter>().transparency = 1;
                ball.name = "Ball";
            }
            if (activeB != null)
            {
                Vector3 vect1 = activeB.transform.position;
                activeB.transform.position = new Vector3(vect1.x, vect1.y + upward_speed, vect1.z);
            }
            // The level runs before the bounce tests and ball motion, so its velocity changes
            // apply this frame.
            active_level.Update();
            for (int i = blocks.Count - 1; i >= 0; i--)
            {
                GameObject bll = (GameObject)blocks[i];
                    // A platform's top is taken as 0.524 above its y, and the vertical window is
                    // delta plus the current u_y, so it changes with the ball's vertical speed.
                    if (Mathf.Abs(bll.transform.position.y + 0.5f + 0.024f - ball.transform.position.y) < delta + ball_ph.u_y)
                        if (Mathf.Abs(bll.transform.position.x - ball.transform.position.x) < delta + 0.2)
                        {
                            ball_ph.Knock_top();
                            // Repeated contacts with the same platform only bounce; scoring moves
                            // forbidden to this index.
                            if (i != forbidden)
                            {
                                score++;
                                if(upward_speed<=0.1)
                                upward_speed += upward_acc;
                                forbidden = i;
                                Play(hit);
                                // A win has ended the round and cleared blocks, so this frame stops here.
                                if (!game) return;
                            }
                        }
            }
            // Motion is applied after the bounce tests, so a bounce reverses u_y before the
            // position step.
            ball_ph.update(ball.transform);

            CameraMove();

            // Each click or tap adds a platform, subject to the cap.
            if (Input.GetMouseButtonDown(0))
                createBlock();

            // Fall test: take a line through the newest platform with the build slope and move it
            // 20 units down; the round ends when the ball falls below it.
            GameObject newest_platform = (GameObject)blocks[blocks.Count-1];
            float k1 = ball_ph.u_x*110;
            float k2 = -upward_speed*100;
            // The slope follows the spacing createBlock uses; with u_x 0.02 and upward_speed
            // 0.0003 it is -0.03 / 2.2, about -0.0136.
            float slope = (k2 / k1);
            float x1 = newest_platform.transform.position.x;
            float y1 = newest_platform.transform.position.y;
            // Intercept of the line through (x1, y1), minus 20: c = y1 - slope*x1 - 20.
            float c = -(slope * x1 - y1)-20;
            float x2 = ball.transform.position.x;
            float y2 = ball.transform.position.y;
            if (y2 < (slope * x2 + c))
            {
                succes = false;
                Play(fail);
                GameOver();
            }

        }
    }

    /// <summary>
    /// Moves the camera one fifteenth of the way toward a point 3 units above the newest platform
    /// each frame; from y 0 toward 3 it steps 0.2.
    /// </summary>
    private void CameraMove()
    {
        GameObject block = (GameObject)blocks[blocks.Count - 1];
        Vector3 blockpos = block.transform.position;
        Vector3 campos = cam.transform.position;
        float div = 15;
        cam.transform.position = new Vector3(campos.x + (blockpos.x - campos.x) / div, campos.y + (blockpos.y + 3 - campos.y) / div, campos.z);
    }
}
