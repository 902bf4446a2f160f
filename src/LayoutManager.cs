/*
 * Drives the persistent header and footer of the screen layout. Awake caches the header's
 * experience bar, strength bar and heal label, and the status setters copy values from
 * DataManager's user and currency tables into labels and bar scales. The fade methods tween the
 * header up or the footer down, and is_hide_header and is_hide_footer record whether each one is
 * hidden. The title, notice and foreground texture methods hand their work straight to those
 * components.
 */
using UnityEngine;

public class LayoutManager : SingletonMonoBehaviour<LayoutManager> {

	public SGTitle title;
	public SGNotice notice;
	public GameObject header;
	public GameObject footer;
	public GameObject blackout;
	public bool is_hide_header;
	public bool is_hide_footer;
	
	protected Vector3 header_position;
	protected Vector3 footer_position;
	
	protected GameObject exp_bar;
	protected GameObject strength_bar;
	public UILabel healLabel;
	
	public static float footerHeight = 82;
	public static float headerHeight = -100;

	protected int counter;

	[SerializeField]
	private UITexture BgForward;

	public UILabel Nickname;
	public UILabel Rank;
	public UILabel Strength;
	public UILabel Exp;
	public UILabel Coin;
	public UILabel Premium;

	void Awake()
	{
		
		if(Config.Android())
		{
			transform.FindGo("Root/HAnchor/Bar").SetActive(false);
		}
		
		exp_bar = header.transform.FindGo("ExpBar");
		strength_bar = header.transform.FindGo("StrengthBar");
		healLabel = header.transform.FindLabel("HealLabel");
		// Both positions are saved here, but the fade methods shown tween either relative to the
		// current position or to zero, not to these values.
		footer_position = footer.transform.localPosition;
		header_position = header.transform.localPosition;
		BgForward.transform.SetLocalY(0f, isAdd:false);
		// The heal label starts hidden, and SetHealLabel changes only its text, not its
		// visibility.
		healLabel.gameObject.SetActive (false);
		counter = 5;
	}
	
	void Start()
	{
		if(!SceneManager.is_awake) return;
	}
	
	/// <summary>
	/// Refreshes all six status labels in one pass. Each setter returns without changing anything
	/// while DataManager has no user, so the labels keep their previous text.
	/// </summary>
	public void SetStatus()
	{
		SetName();
		SetRank();
		SetStrength();
		SetExp();
		SetCoin();
		SetPremium();
	}
	
	public void SetName()
	{
		if(DataManager.Instance.user == null) return;

		// The name value is cast directly, so it must hold a string, while the other fields go
		// through ToString.
		Nickname.text = (string)DataManager.Instance.user["name"];
	}
	
	public void SetRank()
	{
		if(DataManager.Instance.user == null) return;
		
		Rank.text = DataManager.Instance.user["level"].ToString();
	}

	public void SetCoin()
	{
		if(DataManager.Instance.user == null) return;

		// The guard tests user, yet the value is read from the currency table.
		Coin.text = DataManager.Instance.currency["coin"].ToString();
	}

	public void SetPremium()
	{
		if(DataManager.Instance.user == null) return;

		Premium.text = DataManager.Instance.currency["premium"].ToString();
	}
	
	public void SetStrength()
	{
		if(DataManager.Instance.user == null) return;

		// The text shows the current value over the maximum, so strength 12 with strength_max 20
		// gives "12/20".
		Strength.text = DataManager.Instance.user["strength"].ToString() + "/" + DataManager.Instance.user["strength_max"].ToString();
		
		// Both values are cast to int, so the table must hold boxed ints under these keys.
		SetBarScale(strength_bar, (int)DataManager.Instance.user["strength"], (int)DataManager.Instance.user["strength_max"]);
	}
	
	public void SetExp()
	{
		if(DataManager.Instance.user == null) return;

		Exp.text = DataManager.Instance.user["exp"].ToString() + "/" + DataManager.Instance.user["need_exp"].ToString();
		
		SetBarScale(exp_bar, (int)DataManager.Instance.user["exp"], (int)DataManager.Instance.user["need_exp"]);
	}
	
	/// <summary>
	/// Scales the bar on x to half the fill ratio, so a full bar gets local x scale 0.5. For
	/// example, exp 30 of need_exp 60 gives a ratio of 0.5 and a scale of 0.25, and only x changes.
	/// </summary>
	protected void SetBarScale(GameObject obj, int val, int max)
	{
		float x = (float)val / (float)max;
		obj.transform.SetLocalScaleX(x / 2f);
	}

	public void setBackBtn(bool value)
	{
		// The flag is stored before SetBackBtn runs, so the title reads the new value.
		title.is_back_btn = value;
		title.SetBackBtn();
	}
	
	public void setNotice(string text)
	{
		notice.setNotice(text);
	}
	
	public void moveNotice()
	{
		notice.moveNotice();
	}
	
	public void setTitle(string text)
	{
		title.setTitle(text);
	}
	
	public void moveTitle()
	{
		// While the header is hidden, the title is applied directly through applyTitle instead of
		// being animated with moveTitle.
		if(is_hide_header)
		{
			title.applyTitle();
			return;
		}
		title.moveTitle();
	}
	
	public void hideTitle()
	{
		title.FadeOut();
	}
	
	public void fadeInHeader()
	{
		// Acts only when the header is hidden. The flag returns to false only when the 0.2 second
		// tween completes, not at the start.
		if(!is_hide_header) return;
		
		header.SetActive(true);
		
		Vector3 v = Vector3.zero;
		// The header always slides back to local zero, not to the position saved in header_position.
		Go.to(header.transform, 0.2f, Factory.GoC().localPosition(v, false).setEaseType(GoEaseType.CubicOut).onComplete((tw) =>{
			is_hide_header = false;
		}));
	}
	
	public void fadeOutHeader()
	{
		if(is_hide_header) return;
		
		// The header rises 200 units from wherever it is, for example from y 0 to y 200, and is
		// deactivated once the tween ends. The flag is set at once, so a repeat call during the
		// slide returns early.
		Vector3 v = header.transform.localPosition;
		v.y += 200f;
		Go.to(header.transform, 0.2f, Factory.GoC().localPosition(v, false).setEaseType(GoEaseType.CubicIn).onComplete((tw) =>{
			header.SetActive(false);
		}));
		is_hide_header = true;
	}
	
	public void fadeInFooter()
	{
		// Mirrors fadeInFooter's header counterpart: it acts only while the footer is hidden, and
		// the flag clears when the tween completes.
		if(!is_hide_footer) return;
		
		Vector3 v = Vector3.zero;
		
		footer.SetActive(true);
		
		Go.to(footer.transform, 0.2f, Factory.GoC().localPosition(v, false).setEaseType(GoEaseType.CubicOut).onComplete((tw) =>{
			is_hide_footer = false;
		}));
	}
	
	public void fadeOutFooter()
	{
		if(is_hide_footer) return;
		Vector3 v = footer.transform.localPosition;
		// The footer drops 200 units, for example from y 0 to y -200, and the flag is set before
		// the tween finishes.
		v.y -= 200f;
		Go.to(footer.transform, 0.2f, Factory.GoC().localPosition(v, false).setEaseType(GoEaseType.CubicIn).onComplete((tw) =>{
			footer.SetActive(false);
		}));
		is_hide_footer = true;
	}
	
	public GameObject GetNav(int index)
	{
		// Nav children are numbered from 1, so index 0 finds "Nav1".
		return footer.transform.FindGo("Nav"+(index+1));
	}
	
	public float GetHeaderY()
	{
		// Uses the header's parent, not the header, so the fade offset does not affect the result.
		// A parent y of 480 with headerHeight -100 gives 380.
		return header.transform.parent.localPosition.y + headerHeight;
	}
	
	public float GetFooterY()
	{
		// A parent y of -480 plus footerHeight 82 gives -398.
		return footer.transform.parent.localPosition.y + footerHeight;
	}
	
	public float GetTopY()
	{
		return header.transform.parent.localPosition.y;
	}
	
	public float GetBottomY()
	{
		return footer.transform.parent.localPosition.y;
	}

	public void SetHealLabel(int m, int s)
	{
		// Minutes and seconds are zero-padded to two digits after the text LanguageManager returns
		// for "at", so m 5 and s 7 give "05:07".
		healLabel.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("at") + " " + m.ToString().PadLeft(2,'0') + ":" + s.ToString().PadLeft(2, '0');
	}

	public void ChangeBgForward(Texture2D tex)
	{
		BgForward.mainTexture = tex;
	}

	public void SetBgForwardEnabled(bool enabled)
	{
		BgForward.gameObject.SetActive (enabled);
	}
}
