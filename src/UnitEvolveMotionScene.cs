/*
 * Plays the evolution sequence. Inside the SS animation the old unit image fades out and the new
 * one fades in. Then the "Complete" element and the rarity stars appear, and after that a tap
 * opens the detail scene for the evolved unit. In debug-only mode a fixed old id and
 * Factory.dummy() data are used instead of the scene parameters.
 */
using UnityEngine;
using System.Collections;

public class UnitEvolveMotionScene : SceneObject {

    [SerializeField]
    private UnitStars stars;

    private IDictionary after;

    void Awake()
    {
        OnAwake();
    }

	// Use this for initialization
	void Start ()
    {
        this.is_hide_footer = true;
        this.is_hide_header = true;
        this.is_fade = false;
        this.is_end_fade = false;

        string  before;
        if (is_debug_only) {
            before = "000002";
            this.after = Factory.dummy();
            
        } else {
            this.after = getParam<IDictionary>("after");
            before = getParam<string>("before");
        }

        this.stars.SetRhea((int)after["rhea"]);

        this.transform.Find<UnitView>("UnitView").SetImg(before,null);
        this.transform.Find<UnitView>("UnitView2").SetImg(after["master_id"].ToString(),null);

        this.OnStart();

        // The animation starts half a second after setup through Invoke by method name, so this
        // string must match StartAnimation.
        Invoke("StartAnimation",0.5f);
	}

    void StartAnimation()
    {
        SSController cont = this.transform.Find<SSController>("SSView");
        // Both images are attached to the animation at the same offset. The old image's fade
        // starts at 40 and the new image's at 80, so the old image leaves before the new one
        // appears.
        cont.AddParts("Shinka_Control/Shinka/chara/chara_old",this.transform.FindGo("UnitView")
        ,0,-160);
        cont.FadeOutParts(40,"Shinka_Control/Shinka/chara/chara_old",10);


        cont.AddParts("Shinka_Control/Shinka/chara/chara_new",this.transform.FindGo("UnitView2")
            ,0,-160);
        cont.FadeInParts(80,"Shinka_Control/Shinka/chara/chara_new",10);


        cont.Play(-1,1,-1,OnComp);
        SoundManager.Instance.PlaySE(SoundManager.SE_LIST.UNIT_EVOLE,0);


    }

    bool OnComp(GameObject go)
    {
        transform.FindGo("Complete").SetActive(true);

        // Runs in sequence: the "Complete" entrance over 0.2 seconds, a 0.7 second pause, the star
        // animation, and finally the tap handler that leaves the scene.
        GoTweenChain tween = Factory.GoChain();
        tween.append(SGTweener.Admission(transform.FindGo("Complete"),0.2f));
        // 星出現
        tween.appendDelay(0.7f);
        tween.append(stars.Play());

        tween.setOnCompleteHandler(Factory.GoComplete(_FinishAnimation));
        tween.play();
        return true;
    }

    void _FinishAnimation()
    {


        this.GetComponent<SGTap>().Set(_OnComp,true);

    }

	    
    void _OnComp()
    {
        // Passes the evolved unit as "data" and "UnitEvolveScene" as "back_scene" to the detail
        // scene.
        SceneManager.Instance.ChangeFadeScene("UnitDetailScene",1f,SGUtil.Hash("back_scene","UnitEvolveScene","data",after),true);


    }
}
