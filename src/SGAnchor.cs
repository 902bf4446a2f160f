/*
 * Pins the object's local y to the top or bottom edge of the UI root, offset inward by y. This
 * happens on Awake or on Start as trigger selects, and on every SetY call. Outside play mode it is
 * reapplied whenever an inspector value changes.
 */
using UnityEngine;

public class SGAnchor : MonoBehaviour {
	public enum Dicrection{
		Top,	// 上
		Bottom	// 下
	}
	public enum Trigger{
		Awake,	// 生成後すぐ
		Start,	// 初起動時
	}

	public Dicrection direction = Dicrection.Bottom;
	[SerializeField]
	private Trigger trigger;
	public float y;
	private bool is_playing;
	private UIRoot mRoot;

	void Awake(){
		is_playing = true;
		mRoot		= SingletonMonoBehaviour<SceneManager>.Instance.GetComponent<UIRoot>();
		if (trigger == Trigger.Awake)
		{
			Commit();
		}
	}

	void Start ()
	{
		if (trigger == Trigger.Start)
		{
			Commit();
		}
	}

	public void SetY(float y){
		this.y = y;
		mRoot		= SingletonMonoBehaviour<SceneManager>.Instance.GetComponent<UIRoot>();
		Commit();
	}

	protected float GetTargetY(Dicrection direction){
		if (mRoot == null)
		{
			mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		}
		if(mRoot == null){
			return 0;
		}

		// For example, activeHeight 1136 gives -568 at the bottom, where Commit adds y, and 568 at
		// the top, where Commit subtracts y. A positive y therefore always moves inward.
		float edge_y = direction == Dicrection.Bottom ? -mRoot.activeHeight / 2 : mRoot.activeHeight / 2;
		if (direction == Dicrection.Top && Config.Android())
		{
			edge_y += 18f;
		}
		return edge_y;
	}

	void OnValidate()
	{
		if (Application.isPlaying)
		{
			return;
		}
		Commit();
	}

	public void Commit()
	{
		if (direction == Dicrection.Bottom)
		{
			transform.SetLocalY(GetTargetY(direction) + y);
		}else{
			transform.SetLocalY(GetTargetY(direction) - y);
		}
	}
}
