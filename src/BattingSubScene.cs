/*
 * Runs a tap-timed batting minigame: each pitch plays a pitcher sprite animation, moves a ball
 * along a damped, gravity-pulled path toward the batter, and a tap while the ball is in flight
 * starts a swing whose timing decides home run, hit or strike. Play arms the button and schedules
 * _Play, which sets the ball's start state and pitch type. Update then advances the pitcher and
 * batter animations and steps the ball for the current Mode until a depth threshold ends the
 * pitch. Each outcome shows a result sprite through Admission, and 1.5 seconds later _PitcherInit
 * schedules the next pitch unless Finish was called, in which case onFinish runs instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattingSubScene : MonoBehaviour {

  enum Mode {
    READY, THROW, HIT, HOMEUN
  }

  private Transform ball;
  private Transform shadow;
  private Transform cursor;

  private StopButtonSSObject btn;
  private UISprite Result;
  private UISprite Batter;
  private UISprite Pitcher;

  enum THROW {
    STRATE,CURVE,CHANGEUP
  }
  enum ANIMATION {
    NONE,
    BATTER,
    PITCHER
  }

  private THROW t = THROW.CURVE;

  /// <summary>
  /// Per-frame physics: velocity components are multiplied by k, k squared or k cubed each frame,
  /// and g is subtracted from the vertical one.
  /// </summary>
  private float g = 0.98f;
  private float k = 0.99f;
  private float dz = 440;
  private float dy = 40;

  private List<string> batter = new List<string>() { "b1", "b2", "b3", "b4", "b5", "b6"};
  private List<string> pitcher = new List<string>() { "p1", "p2", "p3", "p4", "p5"};

  /// <summary>
  /// Animation indices start at 1 because index 0 is the idle pose that _PitcherInit and
  /// _BatterInit restore.
  /// </summary>
  private int pindex = 1;
  private int bindex = 1;
  private bool podd = true;
  private bool bodd = true;

  private Vector3 sv = new Vector3(0, 30, -12);
  private Vector3 cv = new Vector3(-3, 38, -18);
  private Vector3 cuv = new Vector3(0, 32, -18);
  private Vector3 hv = new Vector3(0, 50, 40);
  private Vector3 bv = new Vector3(0, 10, 20);

  private Mode m;

  private bool ba;
  private bool pa;

  private bool finish;
  private bool pause;

  private int _homerun;
  public int homerun {
    get {
      return _homerun;
    }
    set {
      _homerun = value;
    }
  }

  private Vector3 v;
  private float z;
  private float y;
  private float x;
  private int index;
  private float s1;
  private EventDelegate.Callback onResult;
  public EventDelegate.Callback onFinish;

  void Start() {
    Result = transform.FindSprite("Result");
    ball = transform.Find("Ball");
    shadow = transform.Find("Shadow");
    cursor = transform.Find("Cursor");
    Batter = transform.FindSprite("Batter");
    Pitcher = transform.FindSprite("Pitcher");
    btn = transform.Find<StopButtonSSObject>("Btn");
    // Cosine of 56 degrees, which _Update uses to turn depth into screen height for the shadow.
    s1 = Mathf.Cos(Radian(56));
    btn.OnTap = OnTap;
  }

  public void Play(EventDelegate.Callback onResult) {
    this.onResult = onResult;
    btn.gameObject.SetActive(true);
    btn.Play();
    Invoke("_Play", 0.5f);
  }

  public void HideBtn() {
    btn.gameObject.SetActive(false);
  }

  public void Pause(bool pause) {
    this.pause = pause;
  }

  public void Finish() {
    finish = true;
  }
  void _Play() {
    index++;
    pa = true;
    x = 0;
    z = (int)dz;
    y = (int)dy;

    // Pitch order by count: 1 straight, 2 curve, 3 changeup, 4 curve, 5 straight, 6 changeup; on
    // multiples of 6 the modulo-3 test wins.
    if (index % 3 ==0 ) {
      t = THROW.CHANGEUP;
      v = cuv;
    } else if (index % 2 == 0) {
      t = THROW.CURVE;
      v = cv;
    } else {
      t = THROW.STRATE;
      v = sv;
    }
  }

  void Update() {
    if (pause) {
      return;
    }
    if (pa) {
      _Pitcher();
    }
    if (ba) {
      _Batter();
    }

    // In READY the ball is neither moved nor redrawn, so it stays where the last pitch ended.
    if (m == Mode.READY) {
      return;
    } else if (m == Mode.THROW) {
      _Throw();
      if (z < -100 ) {
        SoundManager.Instance.PlaySE(SoundManager.SE_LIST.GAME_STRAKE);
        m = Mode.READY;
        Admission("strake");
        Invoke("_PitcherInit", 1.5f);
      }
    } else if (m == Mode.HOMEUN) {
      _Homerun();
      if (z > 500) {
        SoundManager.Instance.PlaySE(SoundManager.SE_LIST.GAME_HOMERUN);
        m = Mode.READY;
        Invoke("_PitcherInit", 1.5f);
        shadow.gameObject.SetActive(false);
        _homerun++;
        Admission("hr");
        onResult();
      }
    } else if (m == Mode.HIT) {
      _Hit();
      if (z > 400) {
        m = Mode.READY;
        Admission("hit");
        Invoke("_PitcherInit", 1.5f);
      }
    }
    _Update();
  }

  void _Pitcher() {
    // Flipping podd on every call makes the sprite advance only on every second frame.
    podd = !podd;
    if (!podd) {
      return;
    }
    Pitcher.spriteName = pitcher[pindex];
    pindex++;
    if (pindex > 4) {
      pa = false;
      pindex = 1;
      podd = true;
      m = Mode.THROW;
      ball.gameObject.SetActive(true);
      shadow.gameObject.SetActive(true);
    }
  }

  void _Batter() {
    bodd = !bodd;
    if (!bodd) {
      return;
    }
    Batter.spriteName = batter[bindex];
    bindex++;
    // Contact is judged once, on the third swing frame, against z centred on -25. For example, z =
    // -15 is within 25, so it is a home run with v.x = -(10)*2 = -20; z = 5 is 30 away, inside 35,
    // so it is a hit. A wider miss leaves the throw running on to a strike.
    if (bindex == 3) {
      float s = -25;
      Debug.Log ("down=" + z);
      if (isRange(z,s,25)) {
        SoundManager.Instance.PlaySE(SoundManager.SE_LIST.GAME_HIT);
        m = Mode.HOMEUN;
        v = hv;
        v.x = -(z-s)*2;
      } else if (isRange(z, s, 35)) {
        SoundManager.Instance.PlaySE(SoundManager.SE_LIST.GAME_HIT);
        m = Mode.HIT;
        v = bv;
        v.x = -(z-s)*2;
      }
    }

    if (bindex > 5) {
      ba = false;
      bindex = 1;
      bodd = true;
      Invoke("_BatterInit", 0.5f);
    }
  }

  void _PitcherInit () {
    Pitcher.spriteName = pitcher [0];
    if (!finish) {
      Invoke("_Play", 1.0f);
    } else {
      if (onFinish != null) {
        onFinish();
      }
    }
  }

  void _BatterInit () {
    Batter.spriteName = batter [0];
  }

  /// <summary>
  /// Scales the result sprite in from zero, holds it, then fades it out while moving it in Y; the
  /// completion handler restores alpha, position and visibility so the next call starts from the
  /// same state.
  /// </summary>
  void Admission(string name) {
    Result.spriteName = name;
    var go = Result.gameObject;
    go.SetActive(true);
    go.transform.SetLocalScaleXY(0.0f, 0.0f);
    var chain = Factory.GoChain();
    chain.append(SGTweener.Scale(go, 0.15f, 1.0f)).appendDelay(0.5f);
    chain.append(SGTweener.FadeOutY(go, 0.4f, 10.0f));
    chain.setOnCompleteHandler(Factory.GoComplete(() =>
      {
        go.GetComponent<UIWidget>().alpha = 1.0f;
        go.transform.SetLocalXY(0.0f, 0.0f);
        go.SetActive(false);
      })
    );
    chain.play();
  }

  void OnTap() {
    if (m == Mode.THROW) {
      ba = true;
    }
  }

  void _Hit() {
    v.x *= k;
    // Vertical speed is damped twice and then pulled down: starting from hv's 50, the first step
    // gives 50*0.99*0.99 - 0.98 ≈ 48.03.
    v.y = (v.y * k ) * k - g;
    v.z *= k;

    x += v.x;
    z += v.z;
    y += v.y;

  }

  void _Homerun() {
    v.x *= k;
    v.y = (v.y * k ) * k - g;
    v.z *= k;

    x += v.x;
    z += v.z;
    y += v.y;

  }

  void _Throw() {
    if (t == THROW.CURVE) {
      // The curve drifts sideways by 0.1 per frame and loses depth speed by k cubed. The changeup
      // has the same slower approach without the drift, and the straight pitch loses only k per
      // frame.
      v.x += 0.1f;
      v.x *= k;
      v.z = (v.z*k)*k*k;
      v.y = (v.y*k)*k-g;
    } else if (t == THROW.STRATE) {
      v.z *= k;
      v.y = (v.y*k)-g;
    } else if (t == THROW.CHANGEUP) {
      v.z = (v.z*k)*k*k;
      v.y = (v.y*k)-g;
    }

    x += v.x;
    // Height changes by an eighth of v.y, so pitches stay much lower than batted balls.
    y += v.y/8;
    z+= v.z;
  }

  void _Update() {
    var s = shadow.localPosition;
    // Perspective scale s/(s+z). At the start depth z = 440 the scale is 300/740 ≈ 0.41 and the
    // height term is (int)(0.559*440 - 140) = 106, which puts the shadow at about 43; at z = 0 it
    // sits at -140.
    s.x = x * _zScale(300);
    s.y = (int)(s1 * z - 140) * _zScale(300);
    shadow.localPosition = s;

    // The ball is drawn above its shadow by its height y, using a weaker 900-based perspective.
    s.y += y * _zScale(900);
    ball.transform.localPosition = s;
  }

  float _zScale(float s) {
    return s / (s + z);
  }



  bool isRange (float a, float b, float r) {
    // Open interval: true only when a lies strictly between b - r and b + r.
    return a < b + r && a > b - r;
  }

  float Radian (float angle) {
    return angle / 180.0f * Mathf.PI;
  }


}
