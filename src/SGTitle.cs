/*
 * A header bar with a title label and an optional back button. setTitle only stores text.
 * moveTitle slides the bar off to the left, shows the stored text, slides it back and then clears
 * is_back_btn. SetBackBtn runs on Start and OnValidate. It shows or hides the button and moves the
 * title 40 units left when the button is hidden.
 */
using UnityEngine;

public class SGTitle : MonoBehaviour
{
	public UILabel title;
	public GameObject backBtn;
	public bool is_back_btn;

	protected Vector3 dv;
	protected string text;
	protected Vector3 title_position = new Vector3(-110,-100,1);

	void Awake()
	{

	}

	// Use this for initialization
	void Start ()
	{
		SetBackBtn();
	}

	public void setTitle( string text )
	{
		this.text = text;
	}

	public void FadeOut(System.Action<AbstractGoTween> callback = null)
	{
		// The bar starts from the origin each time. With a manual width of 640 it ends at (-640,
		// 0, 1).
		transform.localPosition = Vector3.zero;
		Vector3 v = new Vector3(-SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth,0,1);

		if(callback!=null) {
			Go.to(transform, 0.2f, Factory.GoC().localPosition(v, false).setEaseType(GoEaseType.CubicOut).onComplete( callback ));
		} else {
			Go.to(transform, 0.2f, Factory.GoC().localPosition(v, false).setEaseType(GoEaseType.CubicOut));
		}
	}

	public void moveTitle()
	{
		// The finished slide-out tween is destroyed before the text changes and the slide back in
		// starts.
		FadeOut((AbstractGoTween g)=>{
			g.destroy();

			applyTitle();

			Go.to(transform, 0.2f, Factory.GoC().localPosition(Vector3.zero, false).setEaseType(GoEaseType.CubicIn).onComplete((AbstractGoTween gt2)=>{
				// Clearing the flag does not hide the button; that happens only on the next
				// SetBackBtn call.
				is_back_btn = false;
			}));
		});
	}

	public void applyTitle()
	{
		title.text = text;
	}

	public void SetBackBtn()
	{
		if(is_back_btn) {
			activeBackBtn();
		}
		else
		{
			hideBackBtn();
		}
	}

	void hideBackBtn()
	{
		backBtn.SetActive(false);
		// With the button hidden the title sits at (-150, -100, 1) instead of (-110, -100, 1).
		title.transform.localPosition = new Vector3(title_position.x-40,title_position.y,title_position.z);
	}

	void activeBackBtn()
	{
		backBtn.SetActive(true);
		title.transform.localPosition = title_position;
	}

	void OnValidate()
	{
		SetBackBtn();
	}
}
