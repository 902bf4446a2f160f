/*
 * Replays a precomputed baseball game from a log of play entries, animating each play and
 * reporting win, draw or lose when the log ends. Init reads the decks, the log and the per-inning
 * score lists, and the replay then loops. __Play opens a half-inning by picking the attacking and
 * defending decks from the entry's turn, PlayInning animates one entry's setup, and
 * __PlayInningAfter animates its outcome, advances current, and ends with a chain whose completion
 * calls PlayInning again. A change of turn sends control back to __Play, and the end of the log
 * leads to Finish. The fields current, turn, inn, data, at, df, pitcher and batter carry state
 * between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSubScene : MonoBehaviour {
  public delegate void GameFinish(Result result);

  public enum Result {
    WIN,
    DRAW,
    LOSE
  }

  private GameFinish callback;
  private BBRunBase rb;

  private BBDeck deck;

  private BBCutin cutin;
  private BBScoreBoard sb1;
  private BBScoreBoard sb2;
  private BBScoreBoard sb;

  private BBPlayer unit1;
  private BBPlayer unit2;

  private BBCutinS cutins1;
  private BBCutinS cutins2;

  private BBLogMessenger message;
  private BBBall ball;

  private GameObject Attack;
  private GameObject Effect;

  private BBChance Chance;

  private IDictionary deck1;
  private IDictionary deck2;
  private IDictionary p1;
  private IDictionary p2;
  private IList log;
  private IList scores1;
  private IList scores2;
  private int current;
  private int max;
  private Vector3 av;

  private bool turn_first = true;

  private IDictionary data;
  private int pid;
  private IDictionary at;
  private IDictionary df;
  private IDictionary pitcher;
  private IDictionary batter;
  private IDictionary defencer;

  private bool turn;
  private bool is_win;
  private int inn;

  /// <summary>
  /// Entries whose skip value is at most skip_level are passed over without animation; OnSkip
  /// raises the level to 5.
  /// </summary>
  private int skip_level = 2;
  private int sort_num = 1;
  private bool is_first_play = true;

  /// <summary>
  /// Method name that __PlayInning hands to Invoke.
  /// </summary>
  private string PlayInningMethod = "PlayInning";

  void Awake() {

  }

  void Start() {
    if (DataManager.Instance.is_skip) {
      transform.FindGo ("../Skip").SetActive (true);
    }
  }

  /// <summary>
  /// data must hold deck1, deck2, log, sb1 and sb2. When is_auto_play is false, the caller starts
  /// the replay through Play.
  /// </summary>
  public void Init (IDictionary data, GameFinish callback, bool is_auto_play = true) {
    this.callback = callback;
    rb = transform.Find<BBRunBase>("Board/Result/Base");
    cutin = transform.Find<BBCutin>("Cutin");
    deck = transform.Find<BBDeck>("Deck");
    sb1 = transform.Find<BBScoreBoard>("Board/ScoreBoard1");
    sb2 = transform.Find<BBScoreBoard>("Board/ScoreBoard2");
    message = transform.Find<BBLogMessenger>("Message");
    unit1 = transform.Find<BBPlayer>("Unit1");
    unit2 = transform.Find<BBPlayer>("Unit2");
    cutins1 = transform.Find<BBCutinS>("Unit1/CutinS");
    cutins2 = transform.Find<BBCutinS>("Unit2/CutinS");
    ball = transform.Find<BBBall>("Ball");
    Attack = transform.FindGo ("Attack");
    Effect = transform.FindGo ("Effect");
    Chance = transform.Find<BBChance>("Chance");

    unit1.Init (true);
    unit2.Init (false);

    deck1 = (IDictionary)data ["deck1"];
    deck2 = (IDictionary)data ["deck2"];
    log = (IList)data ["log"];
    scores1 = (IList)data ["sb1"];
    scores2 = (IList)data ["sb2"];

    ReadyDeck ();

    sb1.InitScore ();
    sb2.InitScore ();


    // Each side's pitcher is looked up once and reused for every half-inning.
    p1 = GetPitcher (deck1);
    p2 = GetPitcher (deck2);

    max = log.Count;

    deck.SetDeck (deck2);

    if(is_auto_play) {
      Invoke ("StartAnimation",0.5f);
    }
  }

  public void Play() {
    StartAnimation ();
  }

  void StartAnimation () {
    transform.Find<BBResult>("Result").Playball(__Play);
  }

  void __SetScoreBoard () {
    // Before any entry has been played there is no finished half-inning to record.
    if(current == 0) {
      return;
    }
    var prev = GetPrevLog ();
    Debug.Log ("score inn "+inn+"turn"+turn.ToString());
    // __Play calls this before reading turn and inn from the new entry, so it writes the score of
    // the half-inning that just ended; inning 1 is at list position 0.
    if (turn) {
      sb1.SetScore (inn, (int)scores1 [inn - 1]);
    } else {
      sb2.SetScore (inn, (int)scores2 [inn - 1]);
    }

    if (turn) {
      sb1.SetTotalScore ();
    } else {
      sb2.SetTotalScore ();
    }
  }

  void __Play () {
    __SetScoreBoard ();

    data = GetCurrentData ();

    if (data == null) {
      Invoke ("Finish", 1.5f);
      return;
    }

    turn = (bool)data ["turn"];
    inn = (int)data ["inn"];

    deck.Refresh ();

    IList scores = turn ? scores1 : scores2;

    at = turn ? deck1 : deck2;
    df = turn ? deck2 : deck1;

    // The pitcher always comes from the defending side: when turn is true, deck1 bats and p2
    // pitches.
    pitcher = turn ? p2 : p1;
    sb = turn ? sb1 : sb2;

    deck.SetDeck (df);

    HideAttack ();

    // Reset for each half-inning: turn_first makes PlayInning show zero outs, and is_first_play
    // makes it show the chance banner.
    is_first_play = true;
    turn_first = true;

    rb.Refresh ();

    __PlayInning (0.1f);
  }

  void __PlayInning (float time) {
    Invoke (PlayInningMethod, time);
  }

  IDictionary GetPrevLog () {
    return (IDictionary)log [current-1];
  }

  int GetScoreboard(bool turn, int inn) {
    if (turn) {
      return (int)scores1 [inn - 1];
    } else {
      return (int)scores2 [inn - 1];
    }
  }

  void PlayInning () {
    message.Clear ();
    ball.Init ();

    if (log.Count == current) {
      __SetScoreBoard ();
      Invoke ("Finish", 1.5f);
      return;
    }

    data = (IDictionary)log [current];

    pid = (int)data ["pid"];


    deck.RefreshFielding ();
    // The log has switched to the other side; __Play opens the new half-inning and comes back
    // here.
    if (turn != (bool)data ["turn"]) {
      __Play ();
      return;
    }

    // The outs, bases and inning score shown before a play are taken from the previous log entry.
    if (turn_first) {
      SetOut (0);

    } else {
      var prev = GetPrevLog ();
      SetOut ((int)prev ["out"]);
      rb.SetResult (prev);
      var sc = (int)prev ["sc"];
      if(sc > 0) {
        sb.SetScore (inn, sc);
      }
    }

    turn_first = false;

    Debug.Log ("skip=" + data ["skip"]);

    // Skipped entries still update outs and score above, but they move straight on to the next
    // entry.
    if ((int)data ["skip"] <= skip_level) {
      current++;
      __PlayInning (0.1f);
      return;
    }

    batter = (IDictionary)at ["id" + pid.ToString()];

    var c = Factory.GoChain();

    // This local flag hides the field of the same name. It records whether this call handed the
    // chain to Chance.Show; if it did, the chain is not started at the end of the method.
    bool is_first_play = false;

    if (this.is_first_play) {
      is_first_play = true;
      Chance.Show (c, rb, inn, turn, batter, pitcher);
      c.append (ShowAttack (turn));
      this.is_first_play = false;
    }

    // When turn is true, unit1 shows the batter and unit2 the pitcher. The pitcher is only added
    // when isShow reports that it is not already shown.
    if (turn) {
      if (!unit2.isShow (pitcher)) {
        c.append (unit2.ShowPlayer (pitcher, true));
      }

      c.append (unit1.ShowPlayer (batter, true));
    } else {
      if (!unit1.isShow (pitcher)) {
        c.append (unit1.ShowPlayer (pitcher, false));
      }

      c.append (unit2.ShowPlayer (batter, false));
    }

    c.appendDelay (0.4f);

    Invoke("__InitMessage", 0.4f);

    __SetInitSkillTween(c, data);

    c.setOnCompleteHandler (Factory.GoComplete (__PlayInningAfter));

    if (!is_first_play) {
      c.play ();
    }
  }

  void ShowChance (GoTweenChain c) {

  }

  void __InitMessage () {
    message.Set(batter);
  }

  void __PlayInningAfter () {
    GoTweenChain c = Factory.GoChain ();

    // An r1 of 1 plays a 0.5-second effect from (-30, -70) to (0, -60), separately from the main
    // chain.
    if((int)data["r1"] == 1) {
      Effect.SetActive(true);
      Effect.transform.SetLocalXY (-30.0f, -70.0f);
      GoTweenFlow effect_flow = Factory.GoFlow (SGTweener.TweenX(Effect, 0.5f, 0.0f,ease:GoEaseType.QuadIn), SGTweener.TweenY (Effect, 0.5f, -60.0f,ease:GoEaseType.QuadIn));
      effect_flow.setOnCompleteHandler (Factory.GoComplete (() => {
        Effect.SetActive(false);
      }));
      effect_flow.play ();
    }

    // A positive fid names the fielder who handled the ball, and the ball flies to that fielder's
    // deck position.
    if ((int)data ["fid"] > 0) {
      defencer = (IDictionary)df ["id"+data ["fid"].ToString()];

      Vector3 dp = deck.GetPosition ((int)data ["fid"]);

      bool is_middle = (int)data ["r2"] == Config.BB_NSO;

      GoTweenFlow bflow = ball.Play (dp,!is_middle);

      GoTweenFlow fielding = Factory.GoFlow ();

      // When r2 equals Config.BB_NSO, the fielder's own animation starts 0.5 seconds into the
      // ball's flight.
      if(is_middle) {
        fielding.insert (0, GoSE.Go( Factory.GoFlow ().insert (0, bflow)
          .insert (0.5f, deck.SetFielding ((int)data ["fid"])),SoundManager.SE_LIST.GAME_HIT));
      } else {
        fielding.insert (0,  GoSE.Go (bflow, SoundManager.SE_LIST.GAME_HIT));
      }
    
      // When a batter or fielder effect skill is present, this starts a separate flow that pauses
      // this chain while those cut-ins play.
      __SetAfterSkillTween(c, data);

      c.append (fielding);
    }



    if ((int)data ["r2"] == Config.BB_HR) {
      // Directions 7 and 8 send the home run to the left and centre targets; any other value goes
      // right.
      int dir = Config.GetDirectionForHR ((int)data ["d1"]);
        if(dir == 7) {
          c.append (ball.Play(ball.left,true));
        } else if(dir == 8) {
        c.append (ball.Play(ball.center,true));
        } else {
          c.append (ball.Play(ball.right,true));
        }
    }

    c.appendDelay (0.3f);

    c.append (transform.Find<BBResult>("Result").ShowResult(data));

    c.appendDelay (0.3f).append(message.ShowResult(data));

    c.append (transform.Find<BBResult>("Result").HideResult());

    c.setOnCompleteHandler (Factory.GoComplete(PlayInning));
    c.play();

    // Incremented as soon as the chain starts, so when the chain's completion calls PlayInning,
    // GetPrevLog returns this entry.
    current++;
  }

  void __SetInitSkillTween (GoTweenChain c, IDictionary data) {
    List<string> bs = new List<string> ();
    List<string> ps = new List<string> ();


    string pitcher_skill = string.Empty;
    string batter_skill = string.Empty;

    string runner_skill = string.Empty;
    string runner_mid = string.Empty;

    // A runner skill on b2 takes precedence over one on b1; only the first six characters, the
    // skill id, are kept.
    if (data ["rss"].ToString () != string.Empty) {
      runner_skill = data ["rss"].ToString ().Substring (0, 6);
      IDictionary runner = (IDictionary)at ["id"+data["b2"].ToString()];
      runner_mid = runner ["mid"].ToString ();
    } else if (data ["rfs"].ToString () != string.Empty) {
      runner_skill = data ["rfs"].ToString ().Substring (0, 6);
      IDictionary runner = (IDictionary)at ["id"+data["b1"].ToString()];
      runner_mid = runner ["mid"].ToString ();
    }

    if (data ["ps"].ToString () != string.Empty) {
      ps = __GetSkills (0, data ["ps"].ToString ());

      // When pe is positive, one pitcher skill is taken out of the list for a full cut-in, and the
      // remaining skills play together as small cut-ins. Batter skills are handled the same way,
      // limited to those that type 1 keeps.
      if ((int)data ["pe"] > 0) {
        pitcher_skill = __GetEffectSkill (pitcher ["mid"].ToString (), ps);
        ps.Remove (pitcher_skill);
      }
    }

    if (data ["bs"].ToString () != string.Empty) {
      bs = __GetSkills (1, data ["bs"].ToString ());

      if ((int)data ["be"] > 0) {
        batter_skill = __GetEffectSkill (batter ["mid"].ToString (), bs);
        bs.Remove (batter_skill);
      }
    }


    if (ps.Count > 0 || bs.Count > 0) {

      GoTweenFlow flow = Factory.GoFlow ();

      if (ps.Count > 0) {
        flow.insert (0, __CutInS (!turn, ps));
      }
      if (bs.Count > 0) {
        flow.insert (0, __CutInS (turn, bs));
      }
      c.append(flow);
    }

    // After the small cut-ins, full cut-ins play one after another in the order runner, pitcher,
    // batter.
    if (runner_skill != string.Empty) {
      c.append (cutin.Cutin (turn, runner_mid, runner_skill));
    }

    if (pitcher_skill != string.Empty) {
      c.append (cutin.Cutin (!turn, pitcher ["mid"].ToString (), pitcher_skill));
    }

    if (batter_skill != string.Empty) {
      c.append (cutin.Cutin (turn, batter ["mid"].ToString (), batter_skill));
    }
  }

  void __SetAfterSkillTween(GoTweenChain chain,IDictionary data) {

    List<string> bs = new List<string> ();

    List<string> dfs = new List<string> ();

    string batter_skill = string.Empty;
    string fielder_skill = string.Empty;

    if (data ["bs"].ToString () != string.Empty) {
      bs = __GetSkills (2, data ["bs"].ToString ());
      Debug.Log ("after");

      if ((int)data ["be"] > 0) {
        batter_skill = __GetEffectSkill (batter ["mid"].ToString (), bs);
        bs.Remove (batter_skill);
      }
    }


    if (data ["fs"].ToString () != string.Empty) {
      dfs = __GetSkills (2, data ["fs"].ToString ());

      if ((int)data ["fe"] > 0) {
        fielder_skill = __GetEffectSkill (defencer ["mid"].ToString (), dfs);
        dfs.Remove (fielder_skill);
      }
    }

    if (batter_skill != string.Empty || fielder_skill != string.Empty) {
      GoTweenFlow flow0 = Factory.GoFlow ();

      GoTweenChain cut = Factory.GoChain ();

      if (batter_skill != string.Empty) {
        cut.append(cutin.Cutin (turn, batter ["mid"].ToString (), batter_skill));
      }

      if (fielder_skill != string.Empty) {
        cut.append(cutin.Cutin (!turn, defencer ["mid"].ToString(), fielder_skill));
      }

      // The cut chain begins 0.5 seconds after flow0 plays. When it starts it pauses the outer
      // chain, and when it completes it resumes it.
      cut.setOnInitHandler (delegate(AbstractGoTween gt) {
        chain.pause();
      });

      cut.setOnCompleteHandler(Factory.GoComplete(()=> {
        chain.play();
      }));


      flow0.insert (0.5f, cut);

      flow0.play ();
    }
  }

  AbstractGoTween __CutInS (bool turn, List<string> skills) {
    return turn ? cutins1.Activate (skills) : cutins2.Activate (skills);
  }

  /// <summary>
  /// Each '&amp;'-separated part contributes its first six characters as an id, which is looked up
  /// in the active-skill master. Type 1 keeps only skills whose when is 1, type 2 keeps only the
  /// others, and any other type, such as 0 for pitchers, keeps all of them.
  /// </summary>
  List<string> __GetSkills (int type,string skill_str) {
    string[] arr = skill_str.Split ('&');

    List<string> ret = new List<string> ();

    foreach (string sk in arr) {
      string id = sk.Substring (0, 6);

      IDictionary skill_master = (IDictionary)DataManager.Instance.unit_skill_active_master ["id"+id];

      Debug.Log (id);
      int when = (int)skill_master ["when"];

      Debug.Log (type);
      Debug.Log (when);

      if (type == 1) {
        if(when != 1) {
          continue;
        }

      }  else if(type == 2) {
          if(when == 1) {
          continue;
        }
      }

      ret.Add (id);

    }
    return ret;
  }


  /// <summary>
  /// Prefers the unit's own active skill when it is in the list and otherwise returns the first
  /// one; an empty list gives an empty string.
  /// </summary>
  string __GetEffectSkill (string master_id, List<string> skills) {
    if (skills.Count == 0) {
      return string.Empty;
    }

    IDictionary master = Unit.GetMaster (master_id);

    string own_skill = master ["skill_active_master_id"].ToString ();

    if (skills.Contains (own_skill)) {
      return own_skill;
    }

    return skills[0];
  }

  GoTween ShowAttack (bool turn) {
    // The banner goes on the left when turn is true and on the right otherwise, and it opens by
    // scaling Y up from the zero that HideAttack leaves.
    Attack.transform.SetLocalX (turn ? -115f:115f, false);
    return SGTweener.ScaleY (Attack, 0.2f, 1.0f);
  }

  void HideAttack () {
    Attack.transform.SetLocalScaleY (0.0f);
  }

  IDictionary GetCurrentData () {
    if (current >= max) {
      return null;
    }

    return (IDictionary)log [current];
  }

  /// <summary>
  /// Returns the first entry whose p is 1, in the deck's key order, or null if there is none.
  /// </summary>
  IDictionary GetPitcher(IDictionary deck) {
    foreach (string k in deck.Keys) {
      IDictionary d = (IDictionary)deck [k];
      int pos = (int)d ["p"];
      if (pos == 1) {
        return d;
      }
    }
    return null;
  }

  void SetOut (int out_cnt) {
    Debug.Log ("out="+out_cnt.ToString());
    // There are two out lights: with out_cnt 1, O1 is red and O2 grey; with 2 or more, both are
    // red.
    if (out_cnt > 0) {
      transform.FindSprite ("Board/Result/O1").spriteName = "light_red";
    } else {
      transform.FindSprite ("Board/Result/O1").spriteName = "light_glay";
    }
    if (out_cnt > 1) {
      transform.FindSprite ("Board/Result/O2").spriteName = "light_red";
    } else {
      transform.FindSprite ("Board/Result/O2").spriteName = "light_glay";
    }

  }
 

  void Finish () {
    var c = transform.Find<BBResult>("Result").GameSet (sb1.total_score, sb2.total_score);

    c.setOnCompleteHandler(Factory.GoComplete(__Finish));

    c.play();
  }

  void __Finish () {

    // Results are given from deck1's side: sb1 ahead is WIN, a tie is DRAW, and sb2 ahead is LOSE.
    if (sb2.total_score > sb1.total_score) {
      callback(Result.LOSE);
    } else if (sb2.total_score == sb1.total_score) {
      callback(Result.DRAW);
    } else {
      callback (Result.WIN);
    }

  }

  void SkipPlay(bool turn) {
    // current is incremented before the first check, so the current entry is always passed over.
    // The loop stops at the first entry with the other turn or at the end of the log, and the
    // half-inning then restarts through __Play.
    while (true) {
      current++;
      data = GetCurrentData ();
      if(data == null) {
        break;
      }
      if (turn != (bool)data ["turn"]) {
        break;
      }
    }
    Invoke("__Play",0.2f);

  }

  /// <summary>
  /// True when the given side's total is strictly greater than the other side's.
  /// </summary>
  bool isOver(bool turn) {
    if (turn) {
      return sb1.total_score > sb2.total_score;
    } else {
      return sb2.total_score > sb1.total_score;
    }
  }

  /// <summary>
  /// Numbers each entry from 1 in key enumeration order and merges in the unit master data found by
  /// its mid.
  /// </summary>
  void ReadyDeck () {
    int n = 1;
    foreach (string k in deck1.Keys) {
      IDictionary d = (IDictionary)deck1[k];
      d.Add ("n", n);
      Unit.MergeUnitMaster (d, "mid");
      n++;
    }
    n = 1;
    foreach (string k in deck2.Keys) {
      IDictionary d = (IDictionary)deck2[k];
      d.Add ("n", n);
      Unit.MergeUnitMaster (d, "mid");
      n++;
    }
  }

  public void OnSkip () {
    // Raises the threshold so that entries with skip values up to 5 are fast-forwarded.
    skip_level = 5;
    transform.FindGo ("../Skip").SetActive (false);
  }


  public void ShowBlackout () {
    transform.Find<BBResult> ("Result").ShowBlackout ();
  }
}
